namespace Garsatra.Services.Files.Templates
{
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
