using System.Configuration;
using System.Windows.Input;

namespace Garsatra.Infrastructure.Entities
{
	/// <summary>
	/// A key with its modifiers, as kept in the Hotkey_ settings. Key.None means no hotkey is set.
	/// Marked for XML so ResetToDefault builds its default through XmlToObject.
	/// </summary>
	[SettingsSerializeAs(SettingsSerializeAs.Xml)]
	public class HotKeyGesture
	{
		/// <summary>
		/// Needed by XmlSerializer; gives a gesture with no key.
		/// </summary>
		public HotKeyGesture()
		{
		}

		public HotKeyGesture(Key key, ModifierKeys modifiers)
		{
			Key = key;
			Modifiers = modifiers;
		}

		public Key Key { get; set; }

		public ModifierKeys Modifiers { get; set; }

		/// <summary>
		/// Gestures are equal when key and modifiers are: the hotkey control refuses a gesture another setting holds.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is HotKeyGesture other && other.Key == Key && other.Modifiers == Modifiers;
		}

		public override int GetHashCode()
		{
			return ((int)Key << 8) ^ (int)Modifiers;
		}

		public static bool operator ==(HotKeyGesture left, HotKeyGesture right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(HotKeyGesture left, HotKeyGesture right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// The text shown to the user (the hotkey box, the start hint), e.g. "Ctrl + Shift + S".
		/// </summary>
		public override string ToString()
		{
			return this.GetDisplayName();
		}
	}
}
