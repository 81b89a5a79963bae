/*
 * An editor button that shows an optional 16 by 16 icon followed by a text title, drawn over the
 * base button's background. Changing Title resizes the button to fit the text and rebuilds its
 * cached drawing. DrawCache then centers the icon-and-text block, using the pressed icon when the
 * button is pressed or IsBlue is true.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Editor.View.Buttons
{
    public class MSEditorButtonWithImage : MSEditorButton
    {
        public string NormalImageName { protected get; set; }
        public string PressedImageName { protected get; set; }
        /// <summary>
        /// Extra horizontal gap added between the icon and the title text.
        /// </summary>
        public double ExtraOffset { protected get; set; }

        #region Title property

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                "Title",
                typeof(string),
                typeof(MSEditorButtonWithImage),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                      FrameworkPropertyMetadataOptions.AffectsRender,
                    Handle_TitleChanged
                ));

        /// <summary>
        /// The new width is 36 plus the measured text width, rounded, so a title measuring 50 gives
        /// a width of 86. The cache is then rebuilt and the control redrawn.
        /// </summary>
        public static void Handle_TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as MSEditorButtonWithImage;
            FormattedText formatedText = button.GetFText();

            button.Width = System.Math.Round(36d + formatedText.Width);

            button.UpdateCache();
            button.Refresh();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion

        public void Refresh()
        {
            InvalidateVisual();
        }

        public FormattedText GetFText()
        {
            // A null title is measured as an empty string, in 12-point Helvetica with a white
            // brush.
            return new FormattedText(Title ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Helvetica"), 12, Brushes.White);
        }
        protected override void DrawCache(DrawingContext dc, Rect rect)
        {
            base.DrawCache(dc, rect);
            var desiredImageSize = new Size(16, 16);

            //Draw control
            string imgname;
            if (ButtonState == MSButtonState.Pressed || IsBlue == true)
                imgname = PressedImageName;
            else
                imgname = NormalImageName;

            ImageSource img;

            // With no image name the icon is skipped and only the title, if any, is drawn.
            if (!string.IsNullOrEmpty(imgname))
                img = new BitmapImage(new System.Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/Buttons/Images/Specific/" + imgname + ".png"));
            else
                img = null;

            double posX, posY, inColor;

            if (Title != null)
            {
                //text
                var text = GetFText();
                text.TextAlignment = TextAlignment.Left;
                // The centered block is 20 plus the text width. With Width 86 and a text width of
                // 50, posX is (86 - 70) / 2 = 8, and the text starts at 8 + 16 + ExtraOffset, that
                // is 24 plus the offset.
                inColor = 20d + text.Width;
                posX = (Width - inColor) / 2d;
                posY = posX + desiredImageSize.Width + ExtraOffset;

                // In the stroke state both the icon and the text are pushed down one pixel.
                if (ButtonState == MSButtonState.Stroke)
                {
                    if (img != null)
                        dc.DrawImage(img, new Rect(posX, System.Math.Floor((Height - img.Height) / 2d) + 1, desiredImageSize.Width, desiredImageSize.Height));
                    dc.DrawText(text, new Point(posY, System.Math.Floor((Height - text.Height) / 2d) + 1));
                }
                else
                {
                    if (img != null)
                        dc.DrawImage(img, new Rect(posX, System.Math.Floor((Height - img.Height) / 2d), desiredImageSize.Width, desiredImageSize.Height));
                    dc.DrawText(text, new Point(posY, System.Math.Floor((Height - text.Height) / 2d)));
                }
            }
            else
            {
                // Without a title, the icon alone is centered in the control.
                if (img != null)
                    dc.DrawImage(img, new Rect((Width - desiredImageSize.Width) / 2d,
                                                (Height - desiredImageSize.Height) / 2d,
                                                desiredImageSize.Width,
                                                desiredImageSize.Height));
            }
        }
    }
}
