using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport.Exceptions;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Storages.Core.Transport.GoogleAnalyticsRequest
{
	/// <summary>
	/// Sends a pageview hit that identifies the application version, used to count activity per
	/// client.
	/// </summary>
	public class GoogleAnalyticsActivityRequest : GoogleAnalyticsBaseRequest
	{
		#region Constants

		/// <summary>
		/// Value of parameter for Application Hit request.
		/// Type of the request.
		/// </summary>
		private const string T_PARAMETER_VALUE = "pageview";
		/// <summary>
		/// Name of parameter for Application Hit request. 
		/// Document Hostname of the request.
		/// </summary>
		private const string DH_PARAMETER_NAME = "dh";
		/// <summary>
		/// Value of parameter for Application Hit request.
		/// Document Hostname of the request.
		/// </summary>
		private const string DH_PARAMETER_VALUE = "app.example";
		/// <summary>
		/// Name of parameter for Application Hit request.
		/// Encoded Document Path of the request.
		/// </summary>
		private const string DP_PARAMETER_NAME = "dp";
		/// <summary>
		/// Name of parameter for Application Hit request. 
		/// Document Title of the request.
		/// </summary>
		private const string DT_PARAMETER_NAME = "dt";
		/// <summary>
		/// Value of parameter for Application Hit request. 
		/// Document Title of the request.
		/// </summary>
		private const string DT_PARAMETER_VALUE = "windows";

		#endregion

		#region Variables

		/// <summary>
		/// Document path of the request.
		/// Built from the version and the build number.
		/// </summary>
		private static readonly string _DpParameterValue =
			$"/{AssemblyHelper.InformationalVersion}.{AssemblyHelper.GetLibraryVersion.Build}";

		#endregion

		#region Methods

		/// <summary>
		/// Query to Google Analytics server
		/// </summary>
		public async Task<bool> SendQuery(string parClientID)
		{
			// Failures never reach the caller: transport errors just give false, anything else is
			// logged first.
			try
			{
				PrepareParameters(parClientID);
				SetupRequest(ADDRESS);
				await PerformRequest();

				// False when the server answered with any status other than 200.
				return _Success;
			}
			catch (TransportException)
			{
				return false;
			}
			catch (Exception ex)
			{
				LogManager.WriteExceptionToLog(SEND_QUERY_EXCEPTION_SOURCE_NAME, ex, "");

				return false;
			}
		}

		/// <summary>
		/// Values are URL-encoded here because PrepareParameters joins them verbatim; the version
		/// and hit type are already safe literals.
		/// </summary>
		private Dictionary<string, string> FillParameters(string parClientID)
		{
			return new Dictionary<string, string>
				   {
					   { V_PARAMETER_NAME,                  V_PARAMETER_VALUE },
					   { TRACKING_ID_PARAMETER_NAME,        UrlHelper.Encode(TRACKING_ID) },
					   { CLIENT_ID_PARAMETER_NAME,          UrlHelper.Encode(parClientID) },
					   { T_PARAMETER_NAME,                  T_PARAMETER_VALUE },
					   { DH_PARAMETER_NAME,                 UrlHelper.Encode(DH_PARAMETER_VALUE) },
					   { DP_PARAMETER_NAME,                 UrlHelper.Encode(_DpParameterValue) },
					   { DT_PARAMETER_NAME,                 UrlHelper.Encode(DT_PARAMETER_VALUE) },
				   };
		}

		/// <summary>
		/// Prepare query parameters
		/// </summary>
		private void PrepareParameters(string parClientID)
		{
			PrepareParameters(FillParameters(parClientID));
		}

		#endregion

	}
}
