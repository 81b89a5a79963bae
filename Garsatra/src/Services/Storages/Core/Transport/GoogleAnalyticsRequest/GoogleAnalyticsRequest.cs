using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Core.Transport.Exceptions;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Storages.Core.Transport.GoogleAnalyticsRequest
{
	/// <summary>
	/// Sends an event hit with category, action and label for one client.
	/// </summary>
	public class GoogleAnalyticsRequest : GoogleAnalyticsBaseRequest
	{
		#region Constants

		/// <summary>
		/// Value of parameter for Event request.
		/// Type of the request.
		/// </summary>
		private const string T_PARAMETER_VALUE = "event";
		/// <summary>
		/// Name of parameter for Event request.
		/// Category of event.
		/// </summary>
		private const string CATEGORY_PARAMETER_NAME = "ec";
		/// <summary>
		/// Name of parameter for Event request.
		/// Action of event.
		/// </summary>
		private const string ACTION_PARAMETER_NAME = "ea";
		/// <summary>
		/// Name of parameter for Event request.
		/// Label of event.
		/// </summary>
		private const string LABEL_PARAMETER_NAME = "el";

		#endregion

		#region Methods

		/// <summary>
		/// Query to Google Analytics server
		/// </summary>
		public async Task<bool> SendQuery(string parClientID, 
										  string parCategory,
										  string parAction,
										  string parLabel)
		{
			// Never throws: transport failures return false quietly, other errors are logged and
			// return false.
			try
			{
				PrepareParameters(parClientID, parCategory, parAction, parLabel);
				SetupRequest(ADDRESS);
				await PerformRequest();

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

		private Dictionary<string, string> FillParameters(string parClientID,
														  string parCategory,
														  string parAction,
														  string parLabel)
		{
			// Every caller-supplied value is URL-encoded because the builder appends values as
			// they are.
			return new Dictionary<string, string>
			{
				{V_PARAMETER_NAME,V_PARAMETER_VALUE},
				{TRACKING_ID_PARAMETER_NAME,UrlHelper.Encode(TRACKING_ID)},
				{CLIENT_ID_PARAMETER_NAME, UrlHelper.Encode(parClientID)},
				{T_PARAMETER_NAME,T_PARAMETER_VALUE},
				{CATEGORY_PARAMETER_NAME,UrlHelper.Encode(parCategory)},
				{ACTION_PARAMETER_NAME,UrlHelper.Encode(parAction)},
				{LABEL_PARAMETER_NAME,UrlHelper.Encode(parLabel)}
			};
		}

		/// <summary>
		/// Prepare query parameters
		/// </summary>
		private void PrepareParameters(string parClientID,
									   string parCategory,
									   string parAction,
									   string parLabel)
		{
			PrepareParameters(FillParameters(parClientID, parCategory, parAction, parLabel));
		}

		#endregion

	}
}
