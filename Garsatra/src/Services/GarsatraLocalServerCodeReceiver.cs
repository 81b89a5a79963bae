using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Requests;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Logging;

namespace Garsatra.Services {
	public class GarsatraLocalServerCodeReceiver : ICodeReceiver {
		private static readonly ILogger _Logger = ApplicationContext.Logger.ForType<LocalServerCodeReceiver>();

		public string RedirectUri {
			get {
				if (!string.IsNullOrEmpty(_redirectUri)) {
					return _redirectUri;
				}

				return _redirectUri = string.Format(LoopbackCallback, GetRandomUnusedPort());
			}
		}

		public async Task<AuthorizationCodeResponseUrl> ReceiveCodeAsync(AuthorizationCodeRequestUrl url, CancellationToken taskCancellationToken) {
			var authorizationUrl = url.Build().ToString();

			using (var listener = new HttpListener()) {
				listener.Prefixes.Add(RedirectUri);
				listener.Start();

				_Logger.Debug("Open a browser with \"{0}\" URL", authorizationUrl);
				Process.Start(new ProcessStartInfo(authorizationUrl) { UseShellExecute = true });

				var context = await listener.GetContextAsync().ConfigureAwait(false);
				var coll = context.Request.QueryString;

				using (var output = context.Response.OutputStream)
				using (var writer = new StreamWriter(output)) {
					await writer.WriteLineAsync(ClosePageResponse);
				}

				await Task.Delay(100, taskCancellationToken);

				return new AuthorizationCodeResponseUrl(coll.AllKeys.ToDictionary(k => k, k => coll[k]));
			}
		}

		private static int GetRandomUnusedPort() {
			var listener = new TcpListener(IPAddress.Loopback, 0);
			try {
				listener.Start();
				return ((IPEndPoint)listener.LocalEndpoint).Port;
			}
			finally {
				listener.Stop();
			}
		}

		private const string LoopbackCallback = "http://localhost:{0}/authorize/";
		private const string ClosePageResponse = @"<html>
				<head><title>OAuth 2.0 Authentication Token Received</title></head>
				<body>
					Received verification code. You may now close this window.
				</body>
			</html>";

		private string _redirectUri;
	}
}
