/*
 * A top-panel button whose face is a text title, with its width sized to fit the title. The text
 * is drawn twice, giving a dark shadow under light text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Garsatra.Editor.View.Buttons
{
    public class TopTextButton : TopPanelButton
	{
		#region Title property
		/// <summary>
		/// The default title is a single space, so a new button already has text to measure.
		/// </summary>
		public static readonly DependencyProperty TitleDependencyProperty =
			DependencyProperty.Register(
				"Title", 
                typeof(string),
				typeof(TopTextButton),
				new FrameworkPropertyMetadata(" ", FrameworkPropertyMetadataOptions.AffectsMeasure |
													  FrameworkPropertyMetadataOptions.AffectsArrange, 
					Handle_TitleChanged
				));

		public static void Handle_TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var button = d as TopTextButton;
			FormattedText formatedText = button.GetFText();

            // A null title leaves the width and the cache as they are.
            if (formatedText == null)
                return;

            // The width is 20 plus the text width, rounded, so text 60 wide gives a width of 80.
            button.Width = Math.Round(20d + formatedText.Width);

			button.UpdateCache();
			button.Refresh();
		}

		#endregion

		public void Refresh()
		{
			InvalidateVisual();
		}

        public FormattedText GetFText()
        {
            if (Title == null)
                return null;

            return new FormattedText(Title, System.Globalization.CultureInfo.CurrentCulture, 
                                     FlowDirection.LeftToRight, new Typeface("Helvetica"), 12, 
                                     new SolidColorBrush(Color.FromArgb(255, 14, 40, 94)));
        }

        public string Title
		{
			get { return (string)GetValue(TitleDependencyProperty); }
			set { SetValue(TitleDependencyProperty, value); }
		}

		protected override void DrawCache(DrawingContext dc, Rect rect)
		{
			base.DrawCache(dc, rect);

            FormattedText text = GetFText();
            if (text == null) return;

			text.TextAlignment = TextAlignment.Center;

			// With centered alignment the x coordinate marks the middle of the text, so
			// floor(Width / 2) centers it. The y value is floored to stay on whole pixels.
			var pt = new Point(Math.Floor(Width / 2d), Math.Floor((Height - text.Height) / 2d));

			if (ButtonState == MSButtonState.Stroke)
				pt.Y++;

			// The dark blue copy is drawn one pixel higher, then the same text is drawn in
			// GhostWhite at the real position.
			Point pt2 = pt;
			pt2.Y--;

			dc.DrawText(text, pt2);
			text.SetForegroundBrush(Brushes.GhostWhite);
			dc.DrawText(text, pt);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Marking the move as handled stops it from bubbling to parent elements.
			e.Handled = true;
		}
	}
}
