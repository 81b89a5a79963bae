using Newtonsoft.Json;

namespace Garsatra.Services.Storages.Core.Transport
{
	/// <summary>
	/// Answer of the Garsatra API; the requests deserialize their own subclasses of it.
	/// </summary>
	public class Response
	{
		[JsonProperty("result")]
		public bool Result { get; set; }
	}

	/// <summary>
	/// A failed answer with the API's error code and text.
	/// </summary>
	public class ErrorResponse : Response
	{
		[JsonProperty("code")]
		public int Code { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }
	}
}
