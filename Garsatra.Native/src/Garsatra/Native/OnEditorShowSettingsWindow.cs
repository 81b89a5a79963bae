/*
 * Callback with no arguments whose bool result marshals across interop as one byte.
 */
using System.Runtime.InteropServices;

namespace Garsatra.Native
{
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OnEditorShowSettingsWindow();
}
