namespace Garsatra.Services.Interfaces
{
	/// <summary>Makes a file name from a template such as "%Y-%m-%d %W".</summary>
	public interface INameGenerator
	{
		string CreateName(string template);
	}

}
