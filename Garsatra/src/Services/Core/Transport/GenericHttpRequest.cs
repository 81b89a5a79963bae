/*
 * Wraps one HttpWebRequest round trip for subclasses that supply the method, content type, length,
 * timeout, body writing and response reading. SetupRequest must run first: it creates the request
 * for an address, applies user agent and transport options, copies the abstract settings and any
 * _Headers, then calls the FillExtraRequestInformation hook. PerformRequest then writes the body
 * when WritesParameters is true, hands the response to ProcessResponse, and turns each failure
 * into a TransportException or a more specific subtype, putting the server's error body in the
 * message when there is one.
 */
using Garsatra.Logger;
using Garsatra.Services.Core.Transport.Exceptions;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Garsatra.Services.Core.Transport
{
    public abstract class GenericHttpRequest
    {
        /// <summary>
        /// Format templates for the messages of exceptions raised by PerformRequest and
        /// ReadResponseStream, filled in with String.Format.
        /// </summary>
        private const string PERFORM_REQUEST_PROXY_EXCEPT_MESSAGE = "Received 407. Server answer: {0}";
        private const string PERFORM_REQUEST_TRANSPORT_EXCEPTION_MESSAGE = "Failed to perform request. (Exception type: {0}, message: {1}, server answer: {2})";
        private const string READ_RESPONSE_STREAM_TRANSPORT_EXCEPTION_MESSAGE = "Failed to read response stream: {0}";
        /// <summary>
        /// Created by SetupRequest and used by TryPerformRequest; while SetupRequest has not run it
        /// is null, and PerformRequest then ends in a wrapped TransportException.
        /// </summary>
        private HttpWebRequest httpWebRequest;

        protected WebHeaderCollection _Headers;

        protected abstract string Method { get; }

        protected abstract string ContentType { get; }

        protected abstract long ContentLength { get; }

        protected abstract int Timeout { get; }

        /// <summary>
        /// Gets whether request stream is used.
        /// </summary>
        protected abstract bool WritesParameters { get; }

        /// <summary>
        /// Override this method to write parameters to request stream.
        /// Will not be called if <see cref="WritesParameters"/> is false.
        /// </summary>
        /// <param name="parRequestStream">Request stream.</param>
        protected abstract void ProcessRequestStream(System.IO.Stream parRequestStream);

        /// <summary>
        /// Override this method to obtain information from response.
        /// </summary>
        /// <param name="parResponse">Response.</param>
        protected abstract void ProcessResponse(WebResponse parResponse);

        /// <summary>
        /// Sets request.
        /// </summary>
        /// <param name="parAddress">Address.</param>
        protected void SetupRequest(string parAddress)
        {
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(parAddress);
                httpWebRequest.UserAgent = ServiceConstants.UserAgent;

                // Protocol version and Expect100Continue are best-effort: failures here are
                // swallowed so setup continues, while failures anywhere else in setup are rethrown
                // as TransportException.
                try
                {
                    if (ServiceConstants.IsUseHttp10)
                    {
                        httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                    }

                    httpWebRequest.ServicePoint.Expect100Continue = false;
                }
                catch (Exception)
                {
                }

                InternalSetupRequest();
            }
            catch (Exception e)
            {
                throw new Exceptions.TransportException(e);
            }
        }

        private void InternalSetupRequest()
        {
            httpWebRequest.Method = Method;
            httpWebRequest.ContentType = ContentType;
            httpWebRequest.ContentLength = ContentLength;
            httpWebRequest.Timeout = Timeout;
            httpWebRequest.UserAgent = ServiceConstants.UserAgent;

            if (_Headers != null) httpWebRequest.Headers.Add(_Headers);

            // Runs last, so an override sees and can change every value set above; because the
            // request is passed by ref, an override can also replace the request object.
            FillExtraRequestInformation(ref httpWebRequest);
        }

        protected virtual void FillExtraRequestInformation(ref HttpWebRequest request) { }

        protected async Task PerformRequest()
        {
            try
            {
                await this.TryPerformRequest();
            }
            catch (WebException webE)
            {
                // The error response is disposed when this block ends; exceptions thrown inside
                // this catch skip the catch (Exception) below and reach the caller as they are.
                using (WebResponse resp = webE.Response)
                {
                    if (resp == null)
                    {
                        throw new TransportException(webE);
                    }

                    HttpWebResponse httpResponse = resp as HttpWebResponse;
                    string respString;
                    // An unreadable body becomes an empty string so the status is still reported;
                    // when resp is not an HttpWebResponse, httpResponse is null, the read fails
                    // the same way and the next check throws a plain TransportException.
                    try
                    {
                        respString = ReadResponseStream(httpResponse);
                    }
                    catch (TransportException ex)
                    {
                        respString = string.Empty;
                    }
                    if (httpResponse == null)
                    {
                        throw new TransportException(String.Format(PERFORM_REQUEST_TRANSPORT_EXCEPTION_MESSAGE, webE.GetType(), webE.Message, respString), webE);
                    }
                    if (httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        throw new ProxyException(String.Format(PERFORM_REQUEST_PROXY_EXCEPT_MESSAGE, respString), webE);
                    }

                    // Error responses whose URI contains the fixed API host string become
                    // GarsatraApiException with status and body; all other HTTP errors become
                    // HttpException.
                    if (httpResponse.ResponseUri.AbsoluteUri.Contains("https://api.screenshots.example"))
                    {
                        throw new GarsatraApiException(httpResponse.StatusCode, respString);
                    }

                    throw new HttpException(httpResponse.StatusCode, respString, webE);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a missing SetupRequest or an exception from
                // ProcessRequestStream or ProcessResponse, is wrapped without a response body.
                throw new TransportException(ex);
            }
        }

        private static string ReadResponseStream(WebResponse parResponse)
        {
            // Stays null when the response has no stream, so the caller can get null rather than
            // an empty string.
            string respString = null;
            try
            {
                using (System.IO.Stream respStream = parResponse.GetResponseStream())
                {
                    if (respStream != null)
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(respStream))
                        {
                            respString = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new TransportException(String.Format(READ_RESPONSE_STREAM_TRANSPORT_EXCEPTION_MESSAGE, e.Message), e);
            }

            return respString;
        }

        private async Task TryPerformRequest()
        {
            if (WritesParameters)
            {
                // The request stream is disposed before GetResponseAsync, so the written body is
                // complete before the response is awaited.
                using (System.IO.Stream reqStream = await httpWebRequest.GetRequestStreamAsync())
                {
                    ProcessRequestStream(reqStream);
                }
            }

            // The response is disposed right after ProcessResponse returns, so that method must
            // read everything it needs before returning.
            using (WebResponse response = await httpWebRequest.GetResponseAsync())
            {
                ProcessResponse(response);
            }
        }
    }
}
