/*
 * Draws a fixed 25 by 25 upload-style button with a burger icon. A stretched center slice and a
 * right cap come from the generic images, then a cached 16 by 16 icon from the library resources
 * is drawn on top. The listed states all draw the same way apart from the image set and a
 * one-pixel drop in the stroke state; any other state throws.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Editor.View.Buttons
{
    public class UploadBurgerButton : MSEditorImageButton
    {
        private BitmapImage _image;

        protected override void DrawCache(DrawingContext dc, Rect rect)
        {
            // The passed rectangle is ignored, and the layout is always 25 by 25.
            rect = new Rect(0, 0, 25, 25);

            // Draw ghost geometry
            dc.DrawRectangle(Brushes.Transparent, new Pen(), rect);

            string leftImg = "btnUploadLeft", centerImg = "btnUploadCenter", rightImg = "btnUploadRight";

            // No left cap is drawn: the center covers 0–22 and the right cap 22–25.
            Rect leftRect = Rect.Empty,
                 centerRect = new Rect(0, 0, rect.Width - 3, rect.Size.Height),
                 rightRect = new Rect(rect.Width - 3, 0, 3, rect.Height);

            switch (ButtonState)
            {
                //Draw control
                case MSButtonState.Hovered:
                    // Hover and stroke swap all three image names, then jump to the shared drawing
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
                        ImageSource leftImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + leftImg + ".png");
                        dc.DrawImage(leftImgSrc, leftRect);

                        ImageSource centerImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + centerImg + ".png");
                        dc.DrawImage(centerImgSrc, centerRect);

                        ImageSource rightImgSrc = MSImageFixer.imageNamed("Buttons/Images/Generic/" + rightImg + ".png");
                        dc.DrawImage(rightImgSrc, rightRect);
                    }
                    catch { }

                    // The icon is drawn after the try block, so it still appears when a background
                    // slice fails to load.
                    var desiredImageSize = new Size(16, 16);
                    if (_image == null)
                        _image = new BitmapImage(new System.Uri("pack://application:,,,/Garsatra.Library;component/Resources/burger.png"));
                    if (_image != null)
                    {
                        // Math.Round(4.5) rounds to even and gives 4, so posX is 4 - 1 = 3 and
                        // posY is 4.
                        double posX = Math.Round((rect.Width - desiredImageSize.Width) / 2d) - 1;
                        double posY = Math.Round((rect.Height - desiredImageSize.Height) / 2d);

                        Rect r = ButtonState == MSButtonState.Stroke ? new Rect(posX, posY + 1, desiredImageSize.Width, desiredImageSize.Height) :
                                                                       new Rect(posX, posY, desiredImageSize.Width, desiredImageSize.Height);

                        dc.DrawImage(_image, r);
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
