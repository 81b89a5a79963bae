/*
 * Callback for saving a titled bitmap; its bool result marshals as one byte.
 */
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnEditorSaveImage(BitmapSource bitmap, string title);
}
