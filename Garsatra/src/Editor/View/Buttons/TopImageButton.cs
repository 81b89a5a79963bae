/*
 * Draws a 16 by 16 icon centered on top of the top-panel button background, nudged down one pixel
 * in the stroke state.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Editor.View.Buttons
{
    public class TopImageButton : TopPanelButton
    {
        private ImageSource _image;
        public string ImageName { protected get; set; }

        protected override void DrawCache(DrawingContext dc, Rect rect)
        {
            base.DrawCache(dc, rect);

            var desiredImageSize = new Size(16, 16);

            // The image is loaded on the first draw and then cached. ImageName must therefore be
            // set before the first render, because later changes are not picked up.
            if (_image == null)
                _image = new BitmapImage(new Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/Buttons/Images/Specific/" + ImageName + ".png"));

            // For a 30 by 22 button this gives x 6.25 and y 2.95.
            var posX = (Width - desiredImageSize.Width) / 2 - 0.75;
            var posY = (Height - desiredImageSize.Height) / 2 - 0.05;

            Rect inRect;
            if (ButtonState == MSButtonState.Stroke)
            {
                inRect = new Rect(posX, posY + 1, desiredImageSize.Width, desiredImageSize.Height);
            }
            else
            {
                inRect = new Rect(posX, posY, desiredImageSize.Width, desiredImageSize.Height);
            }

            dc.DrawImage(_image, inRect);
        }
    }
}
