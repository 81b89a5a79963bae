/*
 * Callback for uploading a titled bitmap with UploadInfo; its bool result marshals as one byte.
 */
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnEditorUploadImage(BitmapSource bitmap, string title, UploadInfo info);
}
