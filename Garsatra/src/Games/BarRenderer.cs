/*
 * Renders a one-line banner image and writes it to a file as PNG or BMP. The banner shows the
 * application name in orange, then a label in white, on a black rectangle. Layout is measured in
 * device-independent units of 1/96 inch. The drawing is scaled by dpi/96, and the bitmap gets
 * pixel dimensions scaled by the same factor, so the picture fills the bitmap exactly. The label
 * comes from the constructor and defaults to empty; both DPI values default to 96.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Games {
  public class BarRenderer {
    private const double YOffset = 10;
    private const double XOffset = 15;
    private const double SpaceAfterLabel = 10;
    private readonly double dpiX = 96.0;
    private readonly double dpiY = 96.0;
    private readonly string text = string.Empty;

    public BarRenderer() {
    }

    public BarRenderer(string theText) {
      text = theText;
    }

    public BarRenderer(double theDpiX, double theDpiY) {
      dpiX = theDpiX;
      dpiY = theDpiY;
    }

    public BarRenderer(double theDpiX, double theDpiY, string theText) {
      dpiX = theDpiX;
      dpiY = theDpiY;
      text = theText;
    }

    public void RenderMessage(string path, BarRendererFormat format) {
      RenderPicture(text, path, format);
    }

    private void RenderPicture(string label, string path, BarRendererFormat format) {
      var txtApp = FormatText(AssemblyHelper.GetAppName, Color.FromArgb(255, 255, 144, 0));
      var txtLabel = FormatText(label, Colors.White);
      // rect params
      var width = 2 * XOffset + txtApp.Width + SpaceAfterLabel + txtLabel.Width;
      // Height depends only on the app-name text. For example, an app name 100 wide and 27 high
      // with a 60-wide label gives a width of 2*15+100+10+60 = 200 and a height of 2*10+27 = 47.
      var height = 2 * YOffset + txtApp.Height;
      // drawing
      var visual = new DrawingVisual();
      using (DrawingContext dc = visual.RenderOpen()) {
        // At 144 DPI the factor is 1.5, so the 200-unit-wide layout is drawn 300 units wide.
        dc.PushTransform(new ScaleTransform(dpiX / 96, dpiY / 96));
        // background
        dc.DrawRectangle(Brushes.Black, null, new Rect(new Size(width, height)));
        // draw text
        dc.DrawText(txtApp, new Point(XOffset, YOffset));
        // The label's top is set to YOffset plus the app-name height minus the label height, so
        // the bottom edges of both texts line up.
        dc.DrawText(txtLabel, new Point(XOffset + txtApp.Width + SpaceAfterLabel, YOffset + txtApp.Height - txtLabel.Height));
      }

      // The cast truncates: 200.7 units at 144 DPI gives 301.05, which becomes 301 pixels.
      int pixelWidth = (int)(width * dpiX / 96);
      int pixelHeight = (int)(height * dpiY / 96);
      SaveVisualToPath(visual, pixelWidth, pixelHeight, path, format);
    }

    private static void SaveVisualToPath(DrawingVisual visual, int pixelWidth, int pixelHeight, string path, BarRendererFormat format) {
      // Rendering at 96 DPI; RenderPicture has already scaled the drawing to fill the pixel size.
      var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32);
      // The visual's scaled drawing lands on the bitmap's pixel grid one to one.
      bitmap.Render(visual);

      BitmapEncoder encoder;

      // The PNG path converts the premultiplied 32-bit bitmap to Rgb24, which drops alpha. The BMP
      // path encodes the 32-bit bitmap unchanged.
      if (format == BarRendererFormat.FormatPNG) {
        encoder = new PngBitmapEncoder();

        FormatConvertedBitmap fcbmp = new FormatConvertedBitmap();
        fcbmp.BeginInit();
        fcbmp.Source = bitmap;
        fcbmp.DestinationFormat = PixelFormats.Rgb24;
        fcbmp.EndInit();

        encoder.Frames.Add(BitmapFrame.Create(fcbmp));
      }
      else {
        encoder = new BmpBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(bitmap));
      }
      // FileMode.Create overwrites any existing file at the path.
      using (var fs = new FileStream(path, FileMode.Create)) {
        encoder.Save(fs);
      }
    }


    /// <summary>
    /// Both texts use Calibri SemiBold at 20 units, so their heights match for the same characters.
    /// A new brush is made on each call.
    /// </summary>
    private static FormattedText FormatText(string text, Color color) {
      var typeface = new Typeface(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.SemiBold, FontStretches.Normal);
      return new FormattedText(text, CultureInfo.CurrentCulture,
                               FlowDirection.LeftToRight,
                               typeface,
                               20,
                               new SolidColorBrush(color));
    }
  }
}
