using Garsatra.Infrastructure.Entities;
using Xunit;

namespace Garsatra.Tests.Start
{
	/// <summary>
	/// The key names the hotkey display turns into what the user reads. A whole gesture holds WPF's Key and
	/// ModifierKeys (WindowsBase), which the test host can neither compile against nor load, so the rules are checked
	/// on the key names.
	/// </summary>
	public class HotKeyGestureTests
	{
		[Theory]
		[InlineData("Snapshot", "PrintScreen")]
		[InlineData("Return", "Enter")]
		[InlineData("OemCloseBrackets", "]")]
		[InlineData("Left", "\u21E6")]
		[InlineData("Tab", "Tab \u21B9")]
		[InlineData("F5", "F5")]
		public void KeyNamesReadAsTheUserKnowsThem(string keyName, string shown)
		{
			Assert.Equal(shown, HotKeyGestureExtension.KeyNameToString(keyName));
		}
	}
}
