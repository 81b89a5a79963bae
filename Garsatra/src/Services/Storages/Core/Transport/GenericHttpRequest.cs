using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Garsatra.Services.Storages.Core.Transport.Exceptions;
using Garsatra.Services.Storages.Garsatra;

namespace Garsatra.Services.Storages.Core.Transport
{
	/// <summary>
	/// Абстрактный класс, отвечающий за выполнение HTTP запросов. Оборачивает эксцепшены
	/// </summary>
	public abstract class GenericHttpRequest
	{
		#region Константы

		/// <summary>
		/// Сообщение для исключения прокси
		/// </summary>
		private const string PERFORM_REQUEST_PROXY_EXCEPT_MESSAGE = "Received 407. Server answer: {0}";
		/// <summary>
		/// Сообщение для исключения транспорта
		/// </summary>
		private const string PERFORM_REQUEST_TRANSPORT_EXCEPTION_MESSAGE = "Failed to perform request. (Exception type: {0}, message: {1}, server answer: {2})";
		/// <summary>
		/// Сообщение для исключения транспорта
		/// </summary>
		private const string READ_RESPONSE_STREAM_TRANSPORT_EXCEPTION_MESSAGE = "Failed to read response stream: {0}";

		#endregion

		#region Переменные

		/// <summary>
		/// Http заголовоки
		/// </summary>
		protected WebHeaderCollection _Headers;

		/// <summary>
		/// Запрос
		/// </summary>
		private HttpWebRequest _HttpRequest;

		#endregion

		#region Методы

		/// <summary>
		/// Метод запроса
		/// </summary>
		protected abstract string Method { get; }

		/// <summary>
		/// Тип контента
		/// </summary>
		protected abstract string ContentType { get; }

		/// <summary>
		/// Длина контента
		/// </summary>
		protected abstract long ContentLength { get; }

		/// <summary>
		/// Таймаут запроса (в мс)
		/// </summary>
		protected abstract int Timeout { get; }

		/// <summary>
		/// Пишет ли данный запрос параметры
		/// </summary>
		protected abstract bool WritesParameters { get; }

		/// <summary>
		/// Обработка потока запроса
		/// </summary>
		/// <param name="parRequestStream">Поток запроса</param>
		protected abstract void ProcessRequestStream(Stream parRequestStream);

		/// <summary>
		/// Обработка ответа
		/// </summary>
		/// <param name="parResponse">Ответ</param>
		protected abstract void ProcessResponse(WebResponse parResponse);

		/// <summary>
		/// Creates the request for the given address and applies the common settings, then the
		/// subclass values; any failure here surfaces as a TransportException.
		/// </summary>
		protected void SetupRequest(string parAddress)
		{
			try
			{
				_HttpRequest = (HttpWebRequest)WebRequest.Create(parAddress);

				_HttpRequest.UserAgent = ServiceConstants.UserAgent;

				#region HTTP 1.0 / 1.1

				// The protocol and 100-continue settings sit in their own try so that a runtime
				// refusing them does not abort the whole setup.
				try
				{
					if (ServiceConstants.IsUseHttp10)
					{
						_HttpRequest.ProtocolVersion = HttpVersion.Version10;
					}
					// Without this the POST body could wait for a 100 Continue reply before being
					// sent.
					_HttpRequest.ServicePoint.Expect100Continue = false;
				}
				catch (Exception)
				{
					//Framework 4.0 может не поддерживать установку ProtocolVersion и ServicePoint.
				}

				#endregion

				InternalSetupRequest();

			}
			catch (Exception ex)
			{
				throw new TransportException(ex);
			}
		}

		/// <summary>
		/// Method, content type and length must be set before the request stream is opened, so this
		/// runs during setup, not during PerformRequest.
		/// </summary>
		private void InternalSetupRequest()
		{
			_HttpRequest.Method = Method;
			_HttpRequest.ContentType = ContentType;
			_HttpRequest.ContentLength = ContentLength;
			_HttpRequest.Timeout = Timeout;
			_HttpRequest.UserAgent = ServiceConstants.UserAgent;

			#region Заполнение заголовков

			// Extra headers are optional; null means only the defaults are sent.
			if (_Headers != null)
			{
				_HttpRequest.Headers.Add(_Headers);
			}

			#endregion

			FillExtraRequestInformation(ref _HttpRequest);
		}

		/// <summary>
		/// Hook for subclasses to adjust the request after the common fields and headers are set.
		/// </summary>
		protected virtual void FillExtraRequestInformation(ref HttpWebRequest request)
		{
		}

		/// <summary>
		/// Выполняет HTTP запрос
		/// </summary>
		protected async Task PerformRequest()
		{
			try
			{
				#region Выполнение запроса				

				await TryPerformRequest();

				#endregion
			}
			catch (WebException ex)
			{
				// A WebException with a response must dispose that response here, since nobody
				// else owns it.
				using (var response = ex.Response)
				{
					#region Нет ответа

					// No response at all, such as DNS failure or timeout, is reported as a plain
					// transport failure.
					if (response == null)
					{
						throw new TransportException(ex);
					}

					#endregion

					var httpResponse = response as HttpWebResponse;
					string serverAnswer;

					// A body that cannot be read must not hide the status code, so the answer
					// falls back to empty.
					try
					{
						serverAnswer = ReadResponseStream(httpResponse);
					}
					catch (TransportException)
					{
						serverAnswer = string.Empty;
					}

					#region Проверка на прокси

					if (httpResponse == null)
					{
						throw new TransportException(
							string.Format(PERFORM_REQUEST_TRANSPORT_EXCEPTION_MESSAGE,
										  ex.GetType(),
										  ex.Message,
										  serverAnswer),
							ex);

					}

					// A 407 gets its own exception type so callers can ask for proxy credentials
					// instead of treating it as a server error.
					if (httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
					{
						throw new ProxyException(string.Format(PERFORM_REQUEST_PROXY_EXCEPT_MESSAGE,
															   serverAnswer),
												 ex);
					}

					#endregion

					// Replies coming from the Garsatra API domain are turned into the API's own
					// exception; any other host gives a generic HttpException.
					if (httpResponse.ResponseUri.AbsoluteUri.Contains(GarsatraConstants.ApiDomain))
					{
						throw new GarsatraApiException(httpResponse.StatusCode, serverAnswer);
					}
					throw new HttpException(httpResponse.StatusCode, serverAnswer, ex);
				}
			}
			catch (Exception ex)
			{
				throw new TransportException(ex);
			}
		}

		/// <summary>
		/// Читает поток ответа
		/// </summary>
		/// <param name="parResponse">Ответ</param>
		/// <returns>Поток ответа</returns>
		private static string ReadResponseStream(WebResponse parResponse)
		{
			// Stays null when the response has no stream.
			string serverAnswer = null;
			try
			{
				using (Stream responseStream = parResponse.GetResponseStream())
				{
					if (responseStream != null)
					{
						using (var reader = new StreamReader(responseStream))
						{
							serverAnswer = reader.ReadToEnd();
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new TransportException(string.Format(READ_RESPONSE_STREAM_TRANSPORT_EXCEPTION_MESSAGE, ex.Message), ex);
			}

			return serverAnswer;
		}

		/// <summary>
		/// The body is written and its stream closed before the response is requested; reversing
		/// this order would send an incomplete request.
		/// </summary>
		private async Task TryPerformRequest()
		{
			if (WritesParameters)
			{
				using (Stream requestStream = await _HttpRequest.GetRequestStreamAsync())
				{
					ProcessRequestStream(requestStream);
				}
			}

			using (WebResponse response = await _HttpRequest.GetResponseAsync())
			{
				ProcessResponse(response);
			}
		}

		#endregion
	}

}
