/*
 * Draws the top-panel button background from three image slices. The image set comes from
 * ButtonState and the slice rectangles from GroupPosition. Unlike the blue button it never throws:
 * unknown states keep the default images, and unknown positions keep the all-round rectangles set
 * up front.
 */
using System.Windows;
using System.Windows.Media;

namespace Garsatra.Editor.View.Buttons
{
	public class TopPanelButton : MSEditorButton
	{
		protected override void DrawCache(DrawingContext dc, Rect rect)
		{
			// Sizes under 6 fall back to 10 by 22, so that rect.Width - 6 cannot go negative.
			if (rect.Width < 6 || rect.Height < 6)
				rect = new Rect(0, 0, 10, 22);

			// Draw ghost geometry
			dc.DrawRectangle(Brushes.Transparent, new Pen(), rect);

			//Define state
			string leftImg = "btnTopLeft", centerImg = "btnTopCenter", rightImg = "btnTopRight";

            Rect leftRect = Rect.Empty,
                 rightRect = Rect.Empty,
                 centerRect = Rect.Empty;

            // These rectangles are the fallback when GroupPosition matches none of the cases
            // below.
            leftRect = new Rect(0, 0, 3, rect.Height);
            centerRect = new Rect(3, 0, rect.Width - 6, rect.Height);
            rightRect = new Rect(rect.Width - 3, 0, 3, rect.Height);


            // Images are picked by state first, so the group switch below can still swap the right
            // cap for the divider in any state.
            if (ButtonState == MSButtonState.Hovered)
			{
				leftImg = "btnTopHoverLeft";
				centerImg = "btnTopHoverCenter";
				rightImg = "btnTopHoverRight";
			}
			else if (ButtonState == MSButtonState.Stroke)
			{
                leftImg = "Top_Left_Stroke";
                centerImg = "Top_Center_Stroke";
                rightImg = "Top_Right_Stroke";
            }
            else if (ButtonState == MSButtonState.Pressed)
            {
                leftImg = "btnEditor_leftPressed";
                centerImg = "btnEditor_centerPressed";
                rightImg = "btnEditor_rightPressed";
            }

			switch (GroupPosition)
			{
				case MSButtonPosInGroup.AllRound:
                    leftRect = new Rect(0, 0, 3, rect.Height);
                    centerRect = new Rect(3, 0, rect.Width - 6, rect.Height);
                    rightRect = new Rect(rect.Width - 3, 0, 3, rect.Height);
                    break;

				// The center reaches the full width, and the one-pixel divider is drawn over its
				// last column, inset one pixel at top and bottom.
				case MSButtonPosInGroup.Left:
                    leftRect = new Rect(0, 0, 3, rect.Height);
                    centerRect = new Rect(3, 0, rect.Width - 3, rect.Height);
                    rightRect = new Rect(rect.Width - 1, 1, 1, rect.Height - 2);
					rightImg = "btnEditor_border";
                    break;

				case MSButtonPosInGroup.Center:
                    leftRect = Rect.Empty;
                    centerRect = new Rect(0, 0, rect.Width, rect.Height);
                    rightRect = new Rect(rect.Width - 1, 1, 1, rect.Height - 2);
					rightImg = "btnEditor_border";
                    break;

				case MSButtonPosInGroup.Right:
                    leftRect = Rect.Empty;
                    centerRect = new Rect(0, 0, rect.Width - 3, rect.Size.Height);
                    rightRect = new Rect(rect.Width - 3, 0, 3, rect.Height);
					break;
			}

			//Draw control
			try
			{
				// An exception while loading or drawing a slice is swallowed by the catch below.
				// Later slices are then skipped, but the transparent rectangle drawn first still
				// gives the button a hit-testable area.
				ImageSource leftImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + leftImg + ".png");
				dc.DrawImage(leftImgSrc, leftRect);

				ImageSource centerImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + centerImg + ".png");
				dc.DrawImage(centerImgSrc, centerRect);

				ImageSource rightImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + rightImg + ".png");
				dc.DrawImage(rightImgSrc, rightRect);
			}
			catch { }
		}
	}
}
