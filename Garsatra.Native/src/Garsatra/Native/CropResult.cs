using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    public enum CropResultType
    {
        CropReultCancel,
        AreaSelection,
        SelectItem
    }

    public class CropResult
    {
        public CropResultType result;
        public AreaInfo areaInfo;
        public BitmapSource bitmap;
    }

    public delegate void CropResultReceiver(CropResult result);
}
