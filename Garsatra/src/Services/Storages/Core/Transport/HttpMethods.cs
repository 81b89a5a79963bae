/*
 * Names the HTTP verb strings used when configuring outgoing requests.
 */
namespace Garsatra.Services.Storages.Core.Transport
{
	public static class HttpMethods
	{
		public const string Get = "GET";
		public const string Post = "POST";
	}
}
