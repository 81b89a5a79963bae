using System.Reflection;
using Garsatra.Infrastructure.Commands;
using Garsatra.Services.AppDataExchange;
using Xunit;

namespace Garsatra.Tests.Exchange
{
	public class PrivitixLinkTests
	{
		[Fact]
		public void APrivitixLinkIsParsedIntoItsActionAndValues()
		{
			// An action the command does not know, so parsing runs without starting a login or the editor.
			var command = new PrivitixSchemeCommand(PrivitixResponseManager.SaveResponse("privitix://share/?code=a%2Fb&state=x/y"));

			command.Execute();

			Assert.Equal("share", Field(command, "_action"));
			Assert.Equal("?code=a%2Fb&state=x/y", Field(command, "_parameters"));
		}

		private static object Field(PrivitixSchemeCommand command, string name)
		{
			return typeof(PrivitixSchemeCommand).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
		}
	}
}
