/*
 * Uploads a stream in parts of at most 5 MiB. A create call opens a session, each part is PUT to
 * the URL the server handed out and then confirmed, and a final confirm closes the session. Every
 * part confirmation returns the key, URL and headers for the next part, so StepParameters is
 * rewritten after each part and parts must go in order. Progress builds up in uploadPercent as a
 * fraction from 0 to 1 and is pushed to UploadPercent subscribers. Callers see failures as
 * TransportException, or as ArgumentException for invalid parameters.
 */
namespace Garsatra.Transport.MultipartUpload
{
    using System;
    using System.Collections.Generic;
    using Core.Common.Server;
    using Core.Common.Transport;
    using Core.Data.Logger;

    internal class MultipartUploadFacade
    {
        /// <summary>
        /// 5242880 = 5 * 1024 * 1024 bytes. One buffer of this size is reused for every part.
        /// </summary>
        private const int MaxPortionSize = 5242880;
        private Guid key = Guid.NewGuid();
        /// <summary>
        /// Running progress fraction. AddPercent adds to it, and DoSend sets it to 1 once all parts
        /// are sent.
        /// </summary>
        private double uploadPercent;

        /// <summary>
        /// Subscribers receive the cumulative fraction, not the increment.
        /// </summary>
        public event UploadPercentDelegate UploadPercent;

        protected virtual void RefreshUploadPercent()
        {       
            if (UploadPercent != null)
            {
                UploadPercent(uploadPercent);
            }
        }

        public ServerStandardAnswer Upload(UploadParameters parameters)
        {
            // Rejects invalid parameters before any network call is made.
            if (!parameters.AreValid())
            {
                throw new ArgumentException();
            }
            try
            {
                return DoSend(parameters);
            }
            catch (TransportException)
            {
                // A TransportException passes through unchanged. Any other exception is wrapped,
                // so callers need to catch only TransportException.
                throw;
            }
            catch (Exception e)
            {
                throw new TransportException(e);
            }
        }

        private ServerStandardAnswer DoSend(UploadParameters parameters)
        {
            // Counts the bytes still expected. The loop stops on bytesCount, not on the end of the
            // stream.
            long left = parameters.bytesCount;
            var dataBuffer = new byte[MaxPortionSize];

            StepParameters sp = ObtainFirstStepParameters(parameters.token, parameters.title, parameters.mime, parameters.folderId);

            AddPercent(0);
            
            while (left > 0)
            {
                // For 12582912 bytes the portions are 5242880, 5242880 and then 2097152. The cast
                // is safe because the value never exceeds MaxPortionSize here.
                int currentPortionSize = left > MaxPortionSize ? MaxPortionSize : (int)left;

                // Read may return fewer bytes than requested. That shorter portion is then sent as
                // its own part. A return of 0 means the stream ended before bytesCount bytes,
                // which aborts the upload.
                int bufferCount = parameters.dataStream.Read(dataBuffer, 0, currentPortionSize);
                if (bufferCount == 0)
                {
                    throw new TransportException("MultipartUpload.DoSend. Can't read data from stream");
                }

                // The share of the total this part represents, e.g. 5242880 / 12582912 ≈ 0.417. It
                // is handed to the part PUT together with AddPercent.
                double percentFraction = (double)bufferCount / (double)parameters.bytesCount;
                if (!PutDataPortion(ref sp, dataBuffer, bufferCount, percentFraction))
                {
                    throw new TransportException("MultipartUpload.DoSend. Can't send data");
                }

                left -= bufferCount;                
            }    

            // Forces progress to exactly 1 before the final confirm, whatever the per-part
            // callbacks added up to.
            uploadPercent = 1;
            RefreshUploadPercent();

            ServerStandardAnswer answer = FinalConfirm(sp.uploadKey);
            // A failed final confirm is retried once only. The second answer is returned whether
            // or not it succeeded.
            if (!answer.IsSucceded)
            {
                answer = FinalConfirm(sp.uploadKey);
            }
            return answer;
        }

        /// <summary>
        /// Sends the create request and fills the first step's key, URL and headers from the
        /// answer. An unsuccessful answer becomes a TransportException carrying the server's code
        /// and description.
        /// </summary>
        private StepParameters ObtainFirstStepParameters(string token, string title, string mime, string folderId)
        {
            var createRequest = new CreateRequest();
            ServerStandardAnswer answer = createRequest.Send(token, title, mime, folderId);
            if (answer.IsSucceded)
            {
                var info = new StepParameters
                {
                    uploadKey = answer.GetItem<string>("upload_key"),
                    uploadUrl = answer.GetItem<string>("upload_url"),
                    headers = answer.GetItemWithParsing<Header[]>("headers")
                };
                return info;
            }
            throw new TransportException(string.Format("Cant create multipart upload. Code: {0}. Description: {1}",
                                                       answer.ErrorCode, answer.ErrorDescription));
        }

        /// <summary>
        /// Tries one part up to 3 times. error holds TryPutDataPortion's result, which is true once
        /// the part is confirmed, so the loop stops on the first success and the method returns
        /// true. An exception is logged and counts as a failed try. A retry resends the same
        /// buffer, with sp unchanged.
        /// </summary>
        private bool PutDataPortion(ref StepParameters sp, byte[] dataBuffer, int bufferCount, double percentFraction)
        {
            bool error = false;
            for (int i = 0; !error && i < 3; i++)
            {
                try
                {
                    error = TryPutDataPortion(ref sp, dataBuffer, bufferCount, percentFraction);
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog(
                        String.Format("MultipartUpload.PutDataPortion() Try #{0}", i + 1), e, "");
                }
            }
            return error;
        }

        private void AddPercent(double value)
        {
            uploadPercent += value;           
            RefreshUploadPercent();
        }

        /// <summary>
        /// Uploads the buffer to the current URL with the current headers, then confirms the part
        /// with the returned etag. On success, the answer's key, URL and headers replace those in
        /// sp, so the next part goes where the server directs. On failure sp keeps its old values
        /// for the retry.
        /// </summary>
        private bool TryPutDataPortion(ref StepParameters sp, byte[] dataBuffer, int bufferCount, double percentFraction)
        {
            var s3put = new S3PutRequest();
            string etag = s3put.Send(sp.uploadUrl, sp.headers, dataBuffer, bufferCount, percentFraction, AddPercent);

            var confirmPart = new ConfirmPartRequest();
            ServerStandardAnswer answer = confirmPart.Send(sp.uploadKey, etag);
            if (answer.IsSucceded)
            {
                string uploadKey = answer.GetItem<string>("upload_key");
                string uploadUrl = answer.GetItem<string>("upload_url");
                IEnumerable<Header> headers = answer.GetItemWithParsing<Header[]>("headers");
                sp.uploadKey = uploadKey;
                sp.uploadUrl = uploadUrl;
                sp.headers = headers;
            }
            return answer.IsSucceded;
        }

        private ServerStandardAnswer FinalConfirm(string uploadKey)
        {
            var confirm = new ConfirmRequest();
            return confirm.Send(uploadKey);
        }

        /// <summary>
        /// Per-step state shared by DoSend and the part methods. It is overwritten field by field
        /// after each confirmed part.
        /// </summary>
        private class StepParameters
        {
            public IEnumerable<Header> headers;
            public string uploadKey;
            public string uploadUrl;
        }
    }
}
