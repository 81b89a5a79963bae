/*
 * Preview and print dialog for one bitmap. On load, the preview border is sized to the printer's
 * printable area, scaled down to fit the window inside its margins. A PictureGrid then draws the
 * bitmap with that scale, times an optional fit-to-page factor taken from a setting. Print shows
 * the system print dialog and, when confirmed, prints the bitmap with the same fit factor and
 * closes the window. Settings are saved when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garsatra.Logger;
using NativeHelpers;

namespace Garsatra.Printing {
  public partial class PrintWindow : PerMonitorDPIWindow {
    private const double RectMargins = 30;
    /// <summary>
    /// Created in Window_Loaded; the methods that use it assume that has already run.
    /// </summary>
    private PictureGrid pictureGrid;
    private readonly PrintDialog printDialog;
    /// <summary>
    /// Ratio from printable-area units to on-screen preview units, set by SetRectangleBounds.
    /// </summary>
    private double scale;
    private readonly BitmapSource source;
    private readonly String title;
    private double width;
    private double height;


    public PrintWindow(BitmapSource picture, String theTitle) {
      InitializeComponent();
      source = picture;
      title = theTitle;
      printDialog = new PrintDialog();
    }


    private void SetRectangleBounds() {
      // find scale
      var wwidth = rootGrid.ActualWidth - 2 * RectMargins;
      var wheight = rootGrid.ActualHeight - 2 * RectMargins;
      var wscale = wwidth / printDialog.PrintableAreaWidth;
      var wscaley = wheight / printDialog.PrintableAreaHeight;
      scale = Math.Min(wscale, wscaley);
      width = printDialog.PrintableAreaWidth * scale;
      height = printDialog.PrintableAreaHeight * scale;
      borderPicture.Width = width;
      borderPicture.Height = height;
    }

    private void SetAdditionalScale() {
      // The fit factor is the smaller ratio of printable area to picture size, so the whole
      // picture fits while keeping its proportions. A 1632x1056 picture on 816x1056 gives 0.5.
      // Without fitting, the factor 1 keeps the actual size, and the grid clips any overflow.
      if (Properties.Settings.Default.Print_IsFitPage) {
        var scalx = printDialog.PrintableAreaWidth / source.Width;
        var scaly = printDialog.PrintableAreaHeight / source.Height;
        pictureGrid.SetAdditionalScale(Math.Min(scalx, scaly));
      }
      else {
        pictureGrid.SetAdditionalScale(1d);
      }
      // Redraw is needed because setting the factor alone does not invalidate the grid.
      pictureGrid.InvalidateVisual();
    }


    private void ButtonOk_Click(object sender, RoutedEventArgs e) {
      Print();
    }


    private void Window_Loaded(object sender, RoutedEventArgs e) {
      pictureGrid = new PictureGrid(source);
      borderPicture.Child = pictureGrid;
      // This must run before SetMainScale, which uses the scale it computes. It reads ActualWidth
      // and ActualHeight, which are set only after layout, hence its place in Loaded.
      SetRectangleBounds();
      pictureGrid.SetMainScale(scale);
      SetAdditionalScale();
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
      Close();
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e) {
    }


    private void CheckBox_Click(object sender, RoutedEventArgs e) {
      // Re-reads the fit-to-page setting and redraws the preview.
      SetAdditionalScale();
    }


    private void Print() {
      try {
        if (printDialog.ShowDialog() == true) {
          // overall scale
          var stretch = false;
          var stretchScale = 1d;
          if (Properties.Settings.Default.Print_IsFitPage) {
            var scalx = printDialog.PrintableAreaWidth / source.Width;
            var scaly = printDialog.PrintableAreaHeight / source.Height;
            stretchScale = Math.Min(scalx, scaly);
            stretch = true;
          }
          var visual = new DrawingVisual();
          using (DrawingContext dc = visual.RenderOpen()) {
            if (stretch) {
              dc.PushTransform(new ScaleTransform(stretchScale, stretchScale));
            }
            dc.DrawImage(source, new Rect(0, 0, source.Width, source.Height));
            if (stretch) {
              dc.Pop();
            }
          }
          printDialog.PrintVisual(visual, title);
          // The window closes only after a confirmed print; cancelling the dialog leaves it open.
          Close();
        }
      }
      catch (Exception exception) {
        // Print failures are logged, and the window stays open.
        LogManager.WriteExceptionToLog("PrintWindows.Print", exception);
      }
    }

    private void PrintWindow_OnClosed(object sender, EventArgs e) {
      // Persists the default settings, including Print_IsFitPage.
      Properties.Settings.Default.Save();
    }
  }
}
