using System.Globalization;
using Garsatra.Properties;
using Xunit;

namespace Garsatra.Tests.Foundation
{
	public class InterfaceLanguageTests
	{
		[Fact]
		public void AKeyReadsInEnglishAndInRussian()
		{
			Assert.Equal("Cancel", Strings.ResourceManager.GetString(nameof(Strings.Button_Cancel), new CultureInfo("en")));
			Assert.Equal("Отмена", Strings.ResourceManager.GetString(nameof(Strings.Button_Cancel), new CultureInfo("ru")));
			// A key with no Russian text falls back to English.
			Assert.Equal(Strings.ResourceManager.GetString(nameof(Strings.Settings_Continue), new CultureInfo("en")),
				Strings.ResourceManager.GetString(nameof(Strings.Settings_Continue), new CultureInfo("ru")));
		}
	}
}
