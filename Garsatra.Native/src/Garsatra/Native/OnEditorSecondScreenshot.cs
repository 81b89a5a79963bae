/*
 * Callback taking an int index; its bool result marshals as a single byte.
 */
using System.Runtime.InteropServices;

namespace Garsatra.Native
{
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnEditorSecondScreenshot(int index);
}
