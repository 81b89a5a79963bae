/*
 * Uploads one body to an S3 bucket with a signed PUT carrying the public-read ACL. Signing,
 * redirects and error mapping come from GenericAmazonRequest. UploadFile stores the payload
 * settings, builds the address from the bucket address and path, and performs the request. While
 * the body is written, progress events from the settings are forwarded through this object's
 * Percent event.
 */
namespace Garsatra.Transport.S3
{
    using System;
    using System.IO;
    using System.Net;
    using Core.Common.Server;
    using Core.Common.Transport;
    using Garsatra.Settings;

    internal class S3UploadRequest : GenericAmazonRequest
    {
        /// <summary>
        /// Plain concatenation of BucketAddress and PathInBucket, so the slash between them must
        /// come from one of the two.
        /// </summary>
        private const string Address = "{0}{1}";
        private AmazonUploadRequestSettings _uploadSettings;

        public event AmazonUploadRequestSettings.PercentSetter Percent;

        /// <summary>
        /// Applied to the request after signing, inside SetupRequest.
        /// </summary>
        internal HttpSettingsWrapper HttpSettings = new HttpSettingsWrapper();        
       
        protected void OnPercent(Guid key, double value)
        {
            Percent?.Invoke(key, value);
        }

        public void UploadFile(AmazonUploadRequestSettings theUploadSettings)
        {
            try
            {
                _uploadSettings = theUploadSettings;
                SetupRequest(string.Format(Address, theUploadSettings.BucketAddress, theUploadSettings.PathInBucket),
                             theUploadSettings, true, theUploadSettings.PayloadHash, HttpSettings.Value);
                PerformRequest();
            }
            catch (TransportException)
            {
                // TransportException and WebException pass through unchanged; a WebException
                // arrives here for 403 and 503. Anything else is wrapped together with its
                // message.
                throw;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new TransportException(string.Format("Can't upload file to bucket due to {0}", e.Message), e);
            }
        }

        protected override int Timeout
        {
            // 60 seconds, expressed in milliseconds for HttpWebRequest.Timeout.
            get { return 60000; }
        }

        protected override string Method
        {
            get { return "PUT"; }
        }

        protected override bool DoesWriteRequest
        {
            get { return true; }
        }

        protected override void FillExtraRequestInformation(ref HttpWebRequest request)
        {
            // Set after signing. ContentLength must equal exactly the number of bytes WriteData
            // writes, or HttpWebRequest fails the write.
            request.ContentLength = _uploadSettings.ContentLength;
            request.ContentType = _uploadSettings.ContentType;
        }

        protected override void ProcessRequestStream(Stream requestStream)
        {
            // The handler is attached only while WriteData runs and is removed in finally. A
            // retried write therefore does not subscribe twice or leave a stale handler.
            _uploadSettings.UploadedPercent += uploadSettings_UploadedPercent;
            try
            {
                _uploadSettings.WriteData(requestStream);
            }
            finally
            {
                _uploadSettings.UploadedPercent -= uploadSettings_UploadedPercent;                
            }
        }

        private void uploadSettings_UploadedPercent(Guid key, double percent)
        {
            OnPercent(key, percent);
        }

        protected override void ProcessResponse(WebResponse response)
        {
            // Failures while reading the body are ignored. The text is used only in error
            // messages.
            string result = string.Empty;
            try
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            catch { }

            var httpResponse = response as HttpWebResponse;
            if (httpResponse == null)
            {
                throw new TransportException(string.Format("Cant upload file due to {0}", result));
            }
            // Only a status of exactly 200 OK counts as success here.
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new HttpException(string.Format("Status code = {0}. Server answer = {1}", httpResponse.StatusCode,
                                                      result));
            }
        }
    }
}
