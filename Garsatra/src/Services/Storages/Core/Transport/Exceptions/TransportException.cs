using System;
using System.Net;

namespace Garsatra.Services.Storages.Core.Transport.Exceptions
{
	/// <summary>
	/// Any failure to perform a request or read its answer.
	/// </summary>
	public class TransportException : Exception
	{
		public TransportException(string message) : base(message)
		{
		}

		public TransportException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		public TransportException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// The proxy asked for credentials (HTTP 407).
	/// </summary>
	public class ProxyException : TransportException
	{
		public ProxyException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// The server answered with an error status; the answer's body is kept.
	/// </summary>
	public class HttpException : TransportException
	{
		public HttpException(HttpStatusCode statusCode, string serverAnswer, Exception innerException = null)
			: base($"Status code = {statusCode}. Server answer = {serverAnswer}", innerException)
		{
			StatusCode = statusCode;
			ServerAnswer = serverAnswer;
		}

		public HttpStatusCode StatusCode { get; }

		public string ServerAnswer { get; }
	}

	/// <summary>
	/// An error status from the Garsatra API.
	/// </summary>
	public class GarsatraApiException : HttpException
	{
		public GarsatraApiException(HttpStatusCode statusCode, string serverAnswer) : base(statusCode, serverAnswer)
		{
		}
	}
}
