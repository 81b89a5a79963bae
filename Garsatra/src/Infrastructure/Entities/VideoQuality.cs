namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Recording quality; each value is the video bitrate, in bits per second, the recorder gets.</summary>
	public enum VideoQuality
	{
		Low = 2000 * 1000,
		Medium = 4000 * 1000,
		High = 8000 * 1000
	}
}
