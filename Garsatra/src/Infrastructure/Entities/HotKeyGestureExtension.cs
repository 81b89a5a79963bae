/*
 * Formats a hotkey gesture for display: the modifiers become a fixed-order prefix, and the key
 * name comes from KeyConverter, with some names swapped for friendlier text or symbols.
 */
using Garsatra.Properties;
using System.Windows.Input;

namespace Garsatra.Infrastructure.Entities
{
    public static class HotKeyGestureExtension
    {
        public static bool IsSigned(this HotKeyGesture hotKeyGesture)
        {
            // A gesture counts as set when it has a key, whatever its modifiers.
            return hotKeyGesture.Key != Key.None;
        }

        public static string GetDisplayName(this HotKeyGesture hotKeyGesture)
        {
            // Only a gesture with neither a key nor modifiers shows the not-set text. Modifiers
            // alone produce text such as "Ctrl + " with nothing after it.
            if (hotKeyGesture.Key == Key.None && hotKeyGesture.Modifiers == ModifierKeys.None)
            {
                return Strings.HotkeyNotSet;
            }

            string modifier = ModifierToString(hotKeyGesture.Modifiers);
            string key = KeyToString(hotKeyGesture.Key);

            return modifier + key;
        }

        private static string KeyToString(Key key)
        {
            if (key == Key.None)
            {
                return string.Empty;
            }

            // KeyConverter supplies the key's name, which KeyNameToString may then replace, for
            // example Snapshot with PrintScreen.
            return KeyNameToString(new KeyConverter().ConvertToString(key));
        }

        internal static string KeyNameToString(string keyToString)
        {
            if (keyToString != null)
            {
                // Arrow keys become arrow symbols, and Tab keeps its name followed by a tab
                // symbol. Names not listed pass through unchanged.
                switch (keyToString)
                {
                    case "Snapshot":
                        keyToString = "PrintScreen";
                        break;
                    case "OemOpenBrackets":
                        keyToString = "[";
                        break;
                    // Oem6 and OemCloseBrackets both map to the closing bracket.
                    case "Oem6":
                    case "OemCloseBrackets":
                        keyToString = "]";
                        break;
                    case "Left":
                        keyToString = char.ConvertFromUtf32(0x21E6);
                        break;
                    case "Up":
                        keyToString = char.ConvertFromUtf32(0x21E7);
                        break;
                    case "Right":
                        keyToString = char.ConvertFromUtf32(0x21E8);
                        break;
                    case "Down":
                        keyToString = char.ConvertFromUtf32(0x21E9);
                        break;
                    case "Divide":
                        keyToString = "/";
                        break;
                    case "Tab":
                        keyToString += " " + char.ConvertFromUtf32(0x21B9);
                        break;
                    case "Return":
                        keyToString = "Enter";
                        break;
                }
            }

            return keyToString;
        }

        private static string ModifierToString(ModifierKeys modifiers)
        {
            if (modifiers == ModifierKeys.None)
            {
                return string.Empty;
            }

            // The order is always Ctrl, Alt, Shift, Win, and each part carries its own trailing
            // separator; for example, Control|Shift with the key S gives "Ctrl + Shift + S".
            string result = (modifiers.HasFlag(ModifierKeys.Control) ? "Ctrl + " : string.Empty) +
                            (modifiers.HasFlag(ModifierKeys.Alt) ? "Alt + " : string.Empty) +
                            (modifiers.HasFlag(ModifierKeys.Shift) ? "Shift + " : string.Empty) +
                            (modifiers.HasFlag(ModifierKeys.Windows) ? "Win + " : string.Empty);

            return result;
        }
    }
}
