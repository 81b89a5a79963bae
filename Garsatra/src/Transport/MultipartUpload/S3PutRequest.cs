using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Core.Common.Server;
using Core.Common.Transport;

namespace Garsatra.Transport.MultipartUpload {
	internal class S3PutRequest {
		public delegate void PercentSetter(double percentToAdd);

		private IHttpSettings __httpSettings;
		private HttpWebRequest request;

		public IHttpSettings HttpSettings {
			get {
				if (__httpSettings == null) {
					__httpSettings = new StandardHttpSettings();
				}
				return __httpSettings;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (__httpSettings != null) {
					throw new InvalidOperationException();
				}
				__httpSettings = value;
			}
		}

		public string Send(string address, IEnumerable<Header> headers, byte[] buffer, int bytesCount, double percentFraction, PercentSetter setter) {
			string result = null;
			try {
				SetupRequest(address, headers, bytesCount);
				WriteBuffer(buffer, bytesCount, percentFraction, setter);
				result = GetAnswer();
			} catch (TransportException) {
				throw;
			} catch (Exception ex) {
				throw new TransportException(ex);
			}
			return result;
		}

		private void SetupRequest(string address, IEnumerable<Header> headers, int contentLength) {
			request = (HttpWebRequest)WebRequest.Create(address);
			HttpSettings.ApplySettings(address, ref request);
			request.Method = "PUT";
			request.KeepAlive = false;
			request.Timeout = 60000;
			request.ContentLength = contentLength;
			request.UserAgent = ServerConstants.UserAgent;
			foreach (var header in headers) {
				if (header.name.ToLower() == "content-type") {
					request.ContentType = header.value;
				} else {
					request.Headers.Set(header.name, header.value);
				}
			}
		}

		private void WriteBuffer(byte[] buffer, int bytesCount, double percentFraction, PercentSetter setter) {
			double currentPercentFraction = percentFraction / 10;
			int bytesRest = bytesCount;
			int streamPosition = 0;
			int portion = (bytesCount / 10);
			if (portion == 0) {
				portion = 1;
			}

			using (Stream requestStream = request.GetRequestStream()) {
				while (bytesRest > 0) {
					int portionSize = (bytesRest > portion) ? portion : bytesRest;
					requestStream.Write(buffer, streamPosition, portionSize);
					setter(currentPercentFraction);
					streamPosition += portionSize;
					bytesRest -= portionSize;
				}
			}
		}

		private string GetAnswer() {
			var response = request.GetResponse();
			string result = null;
			try {
				result = response.Headers.Get("Etag");
			} finally {
				response.Close();
			}
			return result;
		}
	}
}
