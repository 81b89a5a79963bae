/*
 * Grid that clips to its bounds and draws one bitmap at its unit size, scaled by the product of a
 * main and an additional factor, each 1 by default. With main 0.5 and additional 2, the bitmap is
 * drawn at its own size. The setters do not redraw; callers must invalidate.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Printing {
  public class PictureGrid : System.Windows.Controls.Grid {
    private readonly BitmapSource pic;
    private readonly Rect rect;
    private double addScale = 1d;
    private double mainScale = 1d;

    public PictureGrid(BitmapSource picture) {
      ClipToBounds = true;
      pic = picture;
      rect = new Rect(0, 0, picture.Width, picture.Height);
    }

    protected override void OnRender(DrawingContext dc) {
      dc.PushTransform(new ScaleTransform(mainScale, mainScale));
      dc.PushTransform(new ScaleTransform(addScale, addScale));

      dc.DrawImage(pic, rect);

      dc.Pop();
      dc.Pop();
    }

    public void SetMainScale(double scale) {
      mainScale = scale;
    }

    public void SetAdditionalScale(double addscale) {
      addScale = addscale;
    }
  }
}
