/*
 * Builds, signs and sends one HttpWebRequest to S3 with Signature Version 4, leaving the method,
 * timeout, body writing and response handling to subclasses. SetupRequest must run before
 * PerformRequest. It fixes the request time, creates the request, adds the x-amz headers, signs
 * them into the Authorization header and then applies the HTTP settings. PerformRequest maps error
 * responses to typed exceptions. On a 301, 307 or 400 it rebuilds and re-sends the request, and it
 * may save a new bucket address or region to the shared settings.
 */
namespace Garsatra.Transport.S3
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using Core.Common.Server;
    using Core.Common.Transport;
    using Garsatra.Settings;
    using Core.Data.Logger;

    internal abstract class GenericAmazonRequest
    {
        private bool _addPublicRead;
        /// <summary>
        /// Retry budget shared by every FixRequest call on this instance. Nothing shown resets it,
        /// so the third 301, 307 or 400 retry on one instance throws.
        /// </summary>
        private int _numOfFixes = 2;
        private AmazonRequestSettings _amazonSettings;
        private HttpWebRequest _httpRequest;
        private IHttpSettings _httpSettings;
        /// <summary>
        /// Kept, along with the other setup inputs, so that FixRequest can rebuild the request
        /// identically.
        /// </summary>
        private string _payloadHash;
        /// <summary>
        /// One timestamp feeds x-amz-date, the credential scope and the signing key. All three must
        /// agree or S3 rejects the signature.
        /// </summary>
        private DateTime _requestDateTime;

        /// <summary>
        /// Method is part of the canonical request. DoesWriteRequest decides whether
        /// ProcessRequestStream runs before the response is read.
        /// </summary>
        protected abstract string Method { get; }
        protected abstract int Timeout { get; }
        protected abstract bool DoesWriteRequest { get; }

        protected abstract void ProcessRequestStream(Stream requestStream);
        protected abstract void ProcessResponse(WebResponse response);

        protected void SetupRequest(string address, AmazonRequestSettings theAmazonSettings, bool theAddPublicRead,
                                    string thePayloadHash, IHttpSettings requestSettings)
        {
            try
            {
                _addPublicRead = theAddPublicRead;
                _payloadHash = thePayloadHash;
                // Takes a fresh UTC timestamp on every setup, including each re-setup after a
                // redirect, so the signature is recomputed.
                _requestDateTime = DateTime.UtcNow;
                _amazonSettings = theAmazonSettings;

                _httpSettings = requestSettings;

                // WebRequest.Create gives an HttpWebRequest for http and https addresses. Any
                // other scheme makes the cast throw, which becomes a TransportException.
                _httpRequest = (HttpWebRequest)WebRequest.Create(address);

                // Signing happens before ApplySettings, so anything ApplySettings adds is not
                // covered by the signature.
                InternalSetupRequest(_addPublicRead, _payloadHash);

                requestSettings.ApplySettings(address, ref _httpRequest);
            }
            catch (Exception e)
            {
                throw new TransportException(e);
            }
        }

        private void InternalSetupRequest(bool addPublicRead, string payloadHash)
        {
            _httpRequest.Method = Method;
            _httpRequest.Timeout = Timeout;
            _httpRequest.UserAgent = ServerConstants.UserAgent;
            // Added before signing so that the date is among the canonical headers.
            _httpRequest.Headers.Add("x-amz-date", GetTimestampIso());
            if (addPublicRead)
            {
                _httpRequest.Headers.Add("x-amz-acl", "public-read");
            }
            // Also signed. Its value must be the hash of the body the subclass will write.
            _httpRequest.Headers.Add("x-amz-content-sha256", payloadHash);
            // Computed from the headers present at this point. FillExtraRequestInformation runs
            // afterwards, so a content type set there is not among the signed headers.
            string autorizationHeader = FormatAutorizationHeader(addPublicRead, payloadHash);
            _httpRequest.Headers.Add(HttpRequestHeader.Authorization, autorizationHeader);
            FillExtraRequestInformation(ref _httpRequest);
        }

        /// <summary>
        /// Runs after signing. Subclasses set things such as length and content type here.
        /// </summary>
        protected virtual void FillExtraRequestInformation(ref HttpWebRequest request) { }

        protected void PerformRequest()
        {
            try
            {
                TryPerformRequest();
            }
            catch (WebException e)
            {
                // Only a WebException is examined here. The response it carries is disposed when
                // this block ends.
                using (WebResponse response = e.Response)
                {
                    if (response != null)
                    {
                        var httpResponse = response as HttpWebResponse;

                        string serverAnswer;
                        try
                        {
                            // Reading the error body can fail. An empty answer is used then, so
                            // the status checks still run.
                            serverAnswer = ReadResponseStream(httpResponse);
                        }
                        catch (TransportException)
                        {
                            serverAnswer = string.Empty;
                        }

                        if (httpResponse != null)
                        {
                            if (httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            {
                                throw new ProxyException(string.Format("Received 407. Server answer: {0}", serverAnswer), e);
                            }
                            else if (httpResponse.StatusCode == HttpStatusCode.Forbidden || 
                                httpResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                // 403 and 503 rethrow the original WebException unchanged. The
                                // sibling catch below does not see exceptions thrown from this
                                // handler, so it does not wrap this one.
                                throw;
                            }
                            else if (httpResponse.StatusCode == HttpStatusCode.MovedPermanently)
                            {
                                // On a 301, S3's body may name the right host in <Endpoint>. That
                                // host is saved as the bucket address for later requests, and any
                                // parse or save failure is only logged.
                                LogManager.WriteMessageToLog("GenericAmazonRequest.PerformRequest[MovedPermanently]",
                                    "Permanent redirect");

                                string endpoint = null;
                                try
                                {
                                    var regEx = new Regex(@"<Endpoint>(?<ep>.*)</Endpoint>");
                                    Match match = regEx.Match(serverAnswer);
                                    if (match.Success)
                                    {
                                        var address = match.Groups["ep"].Value;
                                        endpoint = address;
                                        SettingsManager.Instance.AmazonS3Service.BucketAddress = "https://" + address;
                                        SettingsManager.Instance.Save();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteExceptionToLog("GenericAmzonRequest.PerformRequest[ParsePermanentRedicrect]", ex, "");
                                }

                                string redirectAddress;
                                // The Location header is preferred. Without it, the endpoint from
                                // the body is used, and failing that the request is re-sent to
                                // the URI that answered.
                                if (Array.IndexOf(httpResponse.Headers.AllKeys, "Location") >= 0)
                                {
                                    redirectAddress = httpResponse.Headers["Location"];
                                }
                                else if (!string.IsNullOrEmpty(endpoint))
                                {
                                    // Keeps the path of the answering URI but switches to the
                                    // endpoint host over https. Port -1 drops any explicit port.
                                    var builder = new UriBuilder(httpResponse.ResponseUri) { Scheme = "https", Host = endpoint, Port = -1 };
                                    redirectAddress = builder.Uri.ToString();
                                }
                                else
                                {
                                    redirectAddress = httpResponse.ResponseUri.ToString();
                                }
                                // Re-sends to the chosen address, which uses up one unit of
                                // _numOfFixes.
                                FixRequest(redirectAddress);
                            }
                            else if (httpResponse.StatusCode == HttpStatusCode.TemporaryRedirect)
                            {
                                try
                                {
                                    // A 307 relies on the Location header alone and saves nothing.
                                    // Any failure of the retry, including a missing Location, is
                                    // logged and reported as an HttpException for the 307.
                                    string redirectAddress = httpResponse.Headers[HttpResponseHeader.Location];
                                    LogManager.WriteMessageToLog("GenericAmazonRequest.PerformRequest[TemporaryRedirect]",
                                        "TemporaryRedirect");
                                    FixRequest(redirectAddress);
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteExceptionToLog("GenericAmazonRequest.PerformRequest[TemporaryRedirect]",
                                        ex, "");
                                    throw new HttpException(httpResponse.StatusCode, serverAnswer, e);
                                }
                            }
                            else if (httpResponse.StatusCode == HttpStatusCode.BadRequest)
                            {
                                try
                                {
                                    // A 400 body containing <Region> names the bucket's actual
                                    // region. It is saved, and _amazonSettings is replaced so the
                                    // re-sent request is signed for that region. The retry to the
                                    // same URI happens even if no region was found.
                                    var regEx = new Regex(@"<Region>(?<ep>.*)</Region>");
                                    Match match = regEx.Match(serverAnswer);
                                    if (match.Success)
                                    {
                                        var region = match.Groups["ep"].Value;
                                        SettingsManager.Instance.AmazonS3Service.Region = region;
                                        SettingsManager.Instance.Save();
                                        _amazonSettings = new AmazonRequestSettings(_amazonSettings.UserId, _amazonSettings.SecretKey, 
                                            _amazonSettings.PathInBucket, region);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteExceptionToLog("GenericAmzonRequest.PerformRequest[400]", ex, "");
                                }
                                string redirectAddress = httpResponse.ResponseUri.ToString();
                                FixRequest(redirectAddress);
                            }
                            else
                            {
                                // Any other status becomes an HttpException that carries the
                                // response body.
                                throw new HttpException(httpResponse.StatusCode, serverAnswer, e);
                            }
                        }
                        else
                        {
                            throw new TransportException("Failed to perform request. " +
                                                         string.Format(
                                                         "(Exception type: {0}, message: {1}, server answer: {2})",
                                                         e.GetType(), e.Message, serverAnswer), e);
                        }
                    }
                    else
                    {
                        // With no response at all, only the exception's message is kept.
                        throw new TransportException(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                // Wraps non-web failures from writing or reading, including failures in subclass
                // hooks. Exceptions thrown by the WebException handler above do not reach this
                // catch.
                throw new TransportException(e);
            }
        }

        /// <summary>
        /// Post-decrement: starting from 2, the first call proceeds (2→1), the second proceeds
        /// (1→0) and the third sees 0 and throws. Each retry re-signs through SetupRequest and
        /// calls PerformRequest again, which writes the body again, so nested redirects recurse.
        /// </summary>
        private void FixRequest(string address)
        {
            if (_numOfFixes-- > 0)
            {
                SetupRequest(address, _amazonSettings, _addPublicRead, _payloadHash, _httpSettings);
                PerformRequest();
            }
            else
            {
                throw new TransportException("Too many permanent redirects");
            }
        }

        /// <summary>
        /// Reads the whole body as text with StreamReader's default UTF-8 decoding. Any failure
        /// becomes a TransportException, which PerformRequest replaces with an empty answer.
        /// </summary>
        private static string ReadResponseStream(WebResponse response)
        {
            string serverAnswer;
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        serverAnswer = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                throw new TransportException(string.Format("Failed to read response stream: {0}", e.Message), e);
            }
            return serverAnswer;
        }

        /// <summary>
        /// The body stream is closed before GetResponse is called. GetResponse throws a
        /// WebException for error statuses, which PerformRequest then handles.
        /// </summary>
        private void TryPerformRequest()
        {
            if (DoesWriteRequest)
            {
                using (Stream stream = _httpRequest.GetRequestStream())
                {
                    ProcessRequestStream(stream);
                }
            }

            using (WebResponse response = _httpRequest.GetResponse())
            {
                ProcessResponse(response);
            }
        }

        /// <summary>
        /// Builds the SigV4 header: the Credential as key/date/region/s3/aws4_request, the
        /// semicolon-separated signed header names, and the lowercase hex signature.
        /// </summary>
        private string FormatAutorizationHeader(bool addPublicRead, string payloadHash)
        {
            string region = _amazonSettings.Region;
            string credential = FormatCreadential(region);

            string signedHeaders;
            string signature;
            GetAuthorizationSignature(region, addPublicRead, payloadHash, out signedHeaders, out signature);

            return string.Format("AWS4-HMAC-SHA256 Credential={0},SignedHeaders={1},Signature={2}", credential,
                                 signedHeaders, signature);
        }

        private string FormatCreadential(string region)
        {
            string userId = _amazonSettings.UserId;
            // Date only, as eight digits taken from the UTC request time.
            string dateString = string.Format("{0:yyyyMMdd}", _requestDateTime);
            return string.Format("{0}/{1}/{2}/s3/aws4_request", userId, dateString, region);
        }

        /// <summary>
        /// Follows the SigV4 chain. The canonical request is hashed into the string to sign, which
        /// is then signed with HMAC using the date- and region-derived key.
        /// </summary>
        private void GetAuthorizationSignature(string region, bool addPublicRead, string hashedPayload, out string signedHeaders,
                                               out string signature)
        {
            var canonicalRequest = GetCanonicalRequest(hashedPayload, addPublicRead, out signedHeaders);
            string timestampIso = GetTimestampIso();
            string scope = GetScope(region);
            string stringToSign = GetStringToSign(timestampIso, scope, canonicalRequest);
            byte[] signingKey = GetSigningKey(region);

            signature = MakeSignature(signingKey, stringToSign);
        }

        /// <summary>
        /// Six parts joined by "\n": method, path, query (always empty), canonical headers, signed
        /// header names and payload hash. The canonical headers end with their own "\n", which
        /// leaves the blank line SigV4 expects.
        /// </summary>
        private string GetCanonicalRequest(string hashedPayload, bool addPublicRead, out string signedHeaders)
        {
            string canonicalUri = GetCanonicalUri();
            string canonicalQueryString = GetCanonicalQueryString();
            string canonicalHeaders = GetCanonicalHeaders(out signedHeaders);
            var sb = new StringBuilder();
            sb.Append(Method)
                .Append('\n')
                .Append(canonicalUri)
                .Append('\n')
                .Append(canonicalQueryString)
                .Append('\n')
                .Append(canonicalHeaders)
                .Append('\n')
                .Append(signedHeaders)
                .Append('\n')
                .Append(hashedPayload);
            return sb.ToString();
        }

        private string GetCanonicalUri()
        {
            // The request path as Uri escapes it, used unchanged.
            return _httpRequest.Address.AbsolutePath;
        }

        private static string GetCanonicalQueryString()
        {
            // Query parameters are never signed, so an address with a query string would not match
            // the signature S3 computes.
            return string.Empty;
        }

        private string GetCanonicalHeaders(out string signedHeaders)
        {
            // Header names are kept sorted, as SigV4 requires, and host is always present. Add
            // throws on a duplicate name.
            var headers = new SortedDictionary<string, string>
                                            {
                                                {"host", _httpRequest.Host}
                                            };
            if (_httpRequest.ContentType != null)
            {
                headers.Add("content-type", _httpRequest.ContentType);
            }
            foreach (string key in _httpRequest.Headers.AllKeys)
            {
                // Besides host and content-type, only headers beginning with "x-amz" are signed,
                // e.g. x-amz-date, x-amz-acl and x-amz-content-sha256. The match is
                // case-sensitive.
                if (key.StartsWith("x-amz"))
                {
                    headers.Add(key, _httpRequest.Headers[key]);
                }
            }
           
            var sb = new StringBuilder();
            foreach (var header in headers)
            {
                // Each header becomes "name:value\n", with the name lowercased and the value
                // trimmed of surrounding whitespace.
                sb.Append(header.Key.ToLowerInvariant()).Append(':').Append(header.Value.Trim()).Append('\n');
            }

            // Uses the same sorted order, e.g. host;x-amz-acl;x-amz-content-sha256;x-amz-date when
            // public-read is added.
            signedHeaders = string.Join(";", headers.Keys);

            return sb.ToString();
        }

        private string GetTimestampIso()
        {
            // Basic ISO 8601 form yyyyMMddTHHmmssZ. The trailing Z is written literally, which is
            // correct because _requestDateTime comes from UtcNow.
            return string.Format("{0:yyyyMMdd}T{1:HHmmss}Z", _requestDateTime, _requestDateTime);
        }

        private string GetScope(string region)
        {
            // Must match the Credential value after the access key: date/region/s3/aws4_request.
            return string.Format("{0:yyyyMMdd}/{1}/s3/aws4_request", _requestDateTime, region);
        }

        /// <summary>
        /// The canonical request is included as its lowercase hex SHA-256.
        /// </summary>
        private static string GetStringToSign(string timeIso, string scope, string canonicalRequest)
        {
            string hash = Sha256(canonicalRequest);

            var sb = new StringBuilder();
            sb.Append("AWS4-HMAC-SHA256\n").Append(timeIso).Append("\n").Append(scope).Append("\n").Append(hash);

            return sb.ToString();
        }

        /// <summary>
        /// Four chained HMACs: "AWS4" plus the secret keys the date, and each result keys the next
        /// step over the region, "s3" and "aws4_request".
        /// </summary>
        private byte[] GetSigningKey(string region)
        {
            byte[] dateKey = HmacSha256Generic(Encoding.UTF8.GetBytes("AWS4" + _amazonSettings.SecretKey),
                                            string.Format("{0:yyyyMMdd}", _requestDateTime));
            byte[] dateRegionKey = HmacSha256Generic(dateKey, region);
            byte[] dateRegionServiceKey = HmacSha256Generic(dateRegionKey, "s3");
            byte[] signingKey = HmacSha256Generic(dateRegionServiceKey, "aws4_request");
            return signingKey;
        }

        private static string MakeSignature(byte[] key, string stringToSign)
        {
            return HmacSha256String(key, stringToSign);
        }

        /// <summary>
        /// BitConverter output such as "AB-CD" becomes "abcd", i.e. lowercase hex with no dashes.
        /// </summary>
        private static string Sha256(string line)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(line))).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        private static byte[] HmacSha256Generic(byte[] key, string stringToSign)
        {
            var hmacsha256 = new HMACSHA256(key);
            return hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(stringToSign));
        }

        private static string HmacSha256String(byte[] key, string stringToSign)
        {
            // Same hex formatting as Sha256, applied to the HMAC bytes.
            return BitConverter.ToString(HmacSha256Generic(key, stringToSign)).Replace("-", String.Empty).ToLowerInvariant();
        }
    }
}
