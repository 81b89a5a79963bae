using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Garsatra.Properties;

namespace Garsatra.Services.Storages.Core.Transport.GoogleAnalyticsRequest
{
	/// <summary>
	/// Shared form-encoded POST to the collect endpoint; subclasses supply the parameter set via
	/// PrepareParameters before SetupRequest.
	/// </summary>
	public abstract class GoogleAnalyticsBaseRequest : GenericHttpRequest
	{

		#region Constants

		/// <summary>
		/// Address of google analytics server.
		/// https provided to support SSL.
		/// </summary>
		protected const string ADDRESS = "https://ssl.google-analytics.com/collect";
		/// <summary>
		/// ID of the Google Analytics tracker.
		/// </summary>
		protected const string TRACKING_ID = "UA-XXXXXXXX-X";
		/// <summary>
		/// Source name of the exception while sending query to Google Analytics.
		/// </summary>
		protected const string SEND_QUERY_EXCEPTION_SOURCE_NAME = "GA.SendQuery";
		/// <summary>
		/// Name of parameter for any request.
		/// Version of protocol.
		/// </summary>
		protected const string V_PARAMETER_NAME = "v";
		/// <summary>
		/// Value of parameter for any request.
		/// Version of protocol.
		/// </summary>
		protected const string V_PARAMETER_VALUE = "1";
		/// <summary>
		/// Name of parameter for any request.
		/// Tracker ID for request.
		/// </summary>
		protected const string TRACKING_ID_PARAMETER_NAME = "tid";
		/// <summary>
		/// Name of parameter for any request.
		/// Client ID of the request.
		/// </summary>
		protected const string CLIENT_ID_PARAMETER_NAME = "cid";
		/// <summary>
		/// Name of parameter for any request.
		/// Type of the request.
		/// </summary>
		protected const string T_PARAMETER_NAME = "t";

		#endregion

		#region Variables

		/// <summary>
		/// Query parameters
		/// </summary>
		protected byte[] _Parameters;
		/// <summary>
		/// Query execution flag
		/// </summary>
		protected bool _Success;

		#endregion

		#region Properties

		protected override int Timeout { get; } = 10000;
		protected override string Method { get; } = HttpMethods.Post;
		protected override string ContentType { get; } = RequestContentType.URL_ENCODED;
		/// <summary>
		/// Depends on PrepareParameters having run; before that _Parameters is null and setup
		/// fails.
		/// </summary>
		protected override long ContentLength => _Parameters.Length;
		protected override bool WritesParameters { get; } = true;

		#endregion

		#region Methods

		/// <summary>
		/// Prepare query parameters
		/// </summary>
		protected void PrepareParameters(Dictionary<string, string> parParameters)
		{
			// Builds key=value pairs joined by the separator from resources, e.g. {v:1, t:event}
			// gives v=1&t=event if those are "&" and "=".
			StringBuilder sb = new StringBuilder();

			bool firstParameter = true;
			foreach (KeyValuePair<string, string> keyValue in parParameters)
			{
				if (firstParameter)
				{
					firstParameter = false;
				}
				else
				{
					sb.Append(Resources.HttpQueryParametersSeparator);
				}
				sb.Append(keyValue.Key);
				sb.Append(Resources.HttpQueryParameterNameAndValueSeparator);
				sb.Append(keyValue.Value);
			}

			// The byte length, not the character count, becomes Content-Length, so non-ASCII
			// values stay consistent.
			_Parameters = Encoding.UTF8.GetBytes(sb.ToString());
		}

		protected override void ProcessRequestStream(Stream requestStream)
		{
			requestStream.Write(_Parameters, 0, _Parameters.Length);
		}

		protected override void ProcessResponse(WebResponse response)
		{
			if (response is HttpWebResponse httpWebResponse)
			{
				// Only a 200 counts as success; other 2xx codes leave the flag false.
				_Success = httpWebResponse.StatusCode == HttpStatusCode.OK;
			}
		}

		#endregion
	}
}
