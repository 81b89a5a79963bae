/*
 * Draws a blue three-slice button from generic PNG images: a left cap, a stretched center and a
 * right cap. GroupPosition decides the slice rectangles and whether the right cap becomes a
 * one-pixel divider. ButtonState decides which image set is used.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Garsatra.Editor.View.Buttons
{
	public class BlueTopButton : MSEditorButton
	{
		protected override void DrawCache(DrawingContext dc, Rect rect)
		{
			// Widths below 6 would make the center width rect.Width - 6 negative, which Rect
			// rejects, so tiny sizes fall back to a 10 by 25 box.
			if (rect.Width < 6 || rect.Height < 6)
				rect = new Rect(0, 0, 10, 25);

			// Draw ghost geometry
			dc.DrawRectangle(Brushes.Transparent, new Pen(), rect);

			//Define state
			string leftImg = "btnUploadLeft", centerImg = "btnUploadCenter", rightImg = "btnUploadRight";

			Rect leftRect, rightRect, centerRect;

			switch (GroupPosition)
			{
				// With a 40-wide rect this gives a left cap at 0–3, a center at 3–37 and a right
				// cap at 37–40.
				case MSButtonPosInGroup.AllRound:
                    leftRect = new Rect(0, 0, 3, rect.Height);
                    centerRect = new Rect(3, 0, rect.Width - 6, rect.Height);
                    rightRect = new Rect(rect.Width - 3, 0, 3, rect.Height);
                    break;

				// The center runs to the full width. A one-pixel divider, inset one pixel at top
				// and bottom, is drawn over its last column in place of a rounded cap.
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

				default:
					throw new ArgumentOutOfRangeException();
			}

			switch (ButtonState)
			{
                //Draw control
                case MSButtonState.Hovered:
                    // Hover and stroke replace all three image names, including the divider chosen
                    // for Left and Center groups. They then fall through to the shared drawing
                    // code.
                    leftImg = "btnUploadHoverLeft";
                    centerImg = "btnUploadHoverCenter";
                    rightImg = "btnUploadHoverRight";
                    goto case MSButtonState.Inactive;
                case MSButtonState.Stroke:
                    leftImg = "Blue_Left_Stroke";
                    centerImg = "Blue_Center_Stroke";
                    rightImg = "Blue_Right_Stroke";
                    goto case MSButtonState.Inactive;
                case MSButtonState.Inactive:
				case MSButtonState.Active:
				case MSButtonState.Pressed:
					try
					{
						// Any exception while loading or drawing a slice is swallowed by the catch
						// below. Later slices are then skipped, but the transparent rectangle
						// drawn first keeps the button area hit-testable.
						ImageSource leftImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + leftImg + ".png");
						dc.DrawImage(leftImgSrc, leftRect);

						ImageSource centerImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + centerImg + ".png");
						dc.DrawImage(centerImgSrc, centerRect);

						ImageSource rightImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + rightImg + ".png");
						dc.DrawImage(rightImgSrc, rightRect);
					}
					catch { }
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
