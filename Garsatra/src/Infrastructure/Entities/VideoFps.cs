namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Recording frame rate; each value is the frames per second the recorder gets.</summary>
	public enum VideoFps
	{
		SlideShow = 5,
		Low = 10,
		Medium = 15,
		High = 30,
		Ultra = 60
	}
}
