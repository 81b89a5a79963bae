/*
 * Holds Content-Type header values for form-encoded and JSON request bodies.
 */
namespace Garsatra.Services.Storages.Core.Transport
{
	public static class RequestContentType
	{
		public const string URL_ENCODED = "application/x-www-form-urlencoded";
		public const string JSON = "application/json";
	}
}
