using System.Collections.Generic;

namespace Garsatra
{
	/// <summary>
	/// Turns the command line the app writes for itself ("/key value", flags with no value) into the
	/// parameters GarsatraRun.Run reads: keys without the slash and in lower case.
	/// </summary>
	public static class CommandLineArguments
	{
		private static readonly HashSet<string> Flags = new HashSet<string> { "journal", "osrun", "http10", "forceangle", "unforceangle" };

		public static Dictionary<string, string> Parse(string[] args)
		{
			var parameters = new Dictionary<string, string>();
			for (var i = 0; i < args.Length; i++)
			{
				if (!args[i].StartsWith("/"))
					continue;

				var key = args[i].Substring(1).ToLowerInvariant();
				var hasValue = !Flags.Contains(key) && i + 1 < args.Length && !args[i + 1].StartsWith("/");
				parameters[key] = hasValue ? args[++i] : string.Empty;
			}

			return parameters;
		}
	}
}
