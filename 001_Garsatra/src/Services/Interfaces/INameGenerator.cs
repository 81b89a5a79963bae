namespace Garsatra.Services.Interfaces
{
	/// <summary>Makes a file name from a template such as "%Y-%m-%d %W".</summary>
	public interface INameGenerator
	{
		string CreateName(string template);
	}

	/// <summary>Resolves the template specifiers that depend on the capture, such as the window title ("W").</summary>
	public interface IScreenshotInfo
	{
		string ResolveSpecifier(string specifier);
	}

	public interface IDateTimeProvider
	{
		ushort Year { get; }
		byte Month { get; }
		byte Day { get; }
		byte Hour { get; }
		byte Minutes { get; }
		byte Seconds { get; }
		ushort Milliseconds { get; }
	}
}
