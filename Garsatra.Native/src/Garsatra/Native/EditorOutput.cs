using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    /// <summary>What the editor hands back when it closes: the tool settings and the last image.</summary>
    public class EditorOutput
    {
        public Color shapeColor;
        public bool hasShadow;
        public int lineWidth;
        public bool wholeImageShadow;
        public int lastUsedTool;
        public BitmapSource lastImage;
        public string imageTitle;
    }
}
