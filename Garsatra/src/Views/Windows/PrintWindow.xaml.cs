/* PrintWindow.xaml.cs */

using System;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Garsatra.Printing;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Views.Windows
{
    /// <summary>
    /// Interaction logic for PrintWindow.xaml
    /// </summary>
	public partial class PrintWindow : Window
    {
        #region Constants

        /// <summary>
        /// Space kept free on each side of rootGrid around the page preview.
        /// </summary>
        private const double RectMargins = 30;

        #endregion

        #region Private Fields

        private PictureGrid _pictureGrid;
        private readonly PrintDialog _printDialog;
        /// <summary>
        /// The page-to-screen factor computed by SetRectangleBounds; Window_Loaded must call
        /// SetRectangleBounds before passing this value to SetMainScale.
        /// </summary>
        private double _scale;
        private readonly BitmapSource _source;
        private readonly string _title;
		private double _width;
		private double _height;

		#endregion

		#region Constructor

		public PrintWindow(BitmapSource picture, string theTitle)
        {
            InitializeComponent();

            _source = picture;
            _title = theTitle;
            _printDialog = new PrintDialog();
        }
		#endregion

		#region Private Methods

		private void SetRectangleBounds()
		{
            var maxWidth = rootGrid.ActualWidth - RectMargins * 2;
            var maxHeight = rootGrid.ActualHeight - RectMargins * 2;

            // The printable page is fitted inside the grid, keeping its proportions. For example,
            // a 660x900 grid leaves 600x840; an 816x1056 page gives scaleX 0.735 and scaleY 0.795,
            // so the border becomes 600x776.
            var scaleX = maxWidth / _printDialog.PrintableAreaWidth;
			var scaleY = maxHeight / _printDialog.PrintableAreaHeight;
			_scale = Math.Min(scaleX, scaleY);
			_width = _printDialog.PrintableAreaWidth * _scale;
			_height = _printDialog.PrintableAreaHeight * _scale;

			borderPicture.Width = _width;
			borderPicture.Height = _height;
		}

        /// <summary>
        /// Uses the same fit-page factor that Print applies, so the preview matches the printed
        /// output: the picture is scaled to the printable area, keeping its proportions, or left at
        /// 1:1.
        /// </summary>
        private void SetAdditionalScale()
        {
			if (Garsatra.Properties.Settings.Default.Print_IsFitPage)
            {
				// For example, an 816x1056 printable area and a 1632x1000 image give 0.5 and
				// 1.056, so the picture is shrunk by half.
				var scaleX = _printDialog.PrintableAreaWidth / _source.Width;
				var scaleY = _printDialog.PrintableAreaHeight / _source.Height;
				_pictureGrid.SetAdditionalScale(Math.Min(scaleX, scaleY));
            }
            else
            {
                _pictureGrid.SetAdditionalScale(1);
            }
			_pictureGrid.InvalidateVisual();
        }
        #endregion
		#region Handlers
		private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            Print();
        }

		/// <summary>
		/// Done at Loaded because SetRectangleBounds needs rootGrid.ActualWidth and ActualHeight,
		/// which exist only after layout.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			_pictureGrid = new PictureGrid(_source);
			borderPicture.Child = _pictureGrid;

			SetRectangleBounds();
			_pictureGrid.SetMainScale(_scale);
			SetAdditionalScale();
		}

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Recomputes the preview scale from the Print_IsFitPage setting on each click.
		/// </summary>
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
            SetAdditionalScale();
		}

        private void Print()
        {
            try {
				// ShowDialog returns a nullable bool; printing happens only on an explicit true,
				// and a cancelled dialog leaves this window open.
				var dialogOk = _printDialog.ShowDialog();
				if (dialogOk != null && dialogOk.Value)
				{
					var useScaling = false;
					var scale = 1.0;
					if (Garsatra.Properties.Settings.Default.Print_IsFitPage)
					{
						var scaleX = _printDialog.PrintableAreaWidth / _source.Width;
						var scaleY = _printDialog.PrintableAreaHeight / _source.Height;
						scale = Math.Min(scaleX, scaleY);
						useScaling = true;
					}

					var drawingVisual = new DrawingVisual();
					using (var drawingContext = drawingVisual.RenderOpen())
					{
						if (useScaling)
						{
							// The scale is pushed before the image is drawn at its own size, then
							// popped, so only the image is scaled.
							drawingContext.PushTransform(new ScaleTransform(scale, scale));
						}

						drawingContext.DrawImage(_source, new Rect(0, 0, _source.Width, _source.Height));

						if (useScaling)
						{
							drawingContext.Pop();
						}
					}

					// The window closes only after PrintVisual returns; if anything throws, the
					// exception is logged and the window stays open.
					_printDialog.PrintVisual(drawingVisual, _title);
					Close();
				}
            } catch (Exception ex) {
                LogManager.WriteExceptionToLog("PrintWindows.Print", ex);
            }
        }
        /// <summary>
        /// Saving on close keeps any setting changes made in this window, such as the fit-page
        /// choice, for the next session.
        /// </summary>
        private void PrintWindow_OnClosed(object sender, EventArgs e)
		{
			Garsatra.Properties.Settings.Default.Save();
		}
		#endregion
    }
}
