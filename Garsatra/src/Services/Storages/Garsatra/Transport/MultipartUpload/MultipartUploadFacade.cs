/*
 * Uploads one file in portions of up to 32 MiB. Upload asks the create endpoint for per-chunk URLs
 * and an upload key, then reads the file in order into pooled buffers and PUTs each portion on its
 * own task. A semaphore limits the portions in flight to the processor count. The etag from each
 * task is collected in URL order into the key, and the key is then confirmed, with retries. The
 * caller's token controls cancellation, and this class also triggers that token after a read or
 * chunk failure; in both cases CancelUpload tells the server to drop the upload. Progress is the
 * sum of the finished portions' fractions, pushed to ProgressBarManager.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Core.Transport;
using Garsatra.Services.Storages.Core.Transport.Exceptions;
using Garsatra.Services.Storages.Garsatra.API;
using Garsatra.Services.Storages.Garsatra.API.File.MultipartUpload;

namespace Garsatra.Services.Storages.Garsatra.Transport.MultipartUpload
{
    internal sealed class MultipartUploadFacade
    {
        /// <summary>
        /// 32 MiB, which is 33,554,432 bytes; every rented buffer has at least this size.
        /// </summary>
        private const int MaxPortionSize = 32 * 1024 * 1024;
        private readonly Guid _key;
        private readonly CancellationToken _token;
        private readonly CancellationTokenSource _tokenSource;
        /// <summary>
        /// Shared by all instances. The static constructor creates it with arrays of up to
        /// MaxPortionSize and at most ProcessorCount arrays per bucket.
        /// </summary>
        private static readonly ArrayPool<byte> ArrayPool;
        private readonly GarsatraUploadParameters _args;
        private double _uploadPercent;
        /// <summary>
        /// Set only by a chunk task whose three attempts all failed, so that CancelUpload can tell
        /// that case apart from a user cancel.
        /// </summary>
        private bool _chunkFailed;

        static MultipartUploadFacade()
        {
            ArrayPool = ArrayPool<byte>.Create(MaxPortionSize, Environment.ProcessorCount);
        }

        /// <summary>
        /// Casts to GarsatraUploadParameters, so any other UploadParameters subtype throws
        /// InvalidCastException here.
        /// </summary>
        internal MultipartUploadFacade(UploadParameters args)
        {
            this._args = (GarsatraUploadParameters)args;
            this._key = args.UploadProgressKey;
            this._token = args.CToken;
            this._tokenSource = args.CancelTokenSource;
            // Paired with HttpRequests.FreeAwsClient in the finally block of Upload.
            HttpRequests.CreateAwsClient();
        }

        private void RefreshUploadPercent()
        {
            ProgressBarManager.SetProgress(this._key, this._uploadPercent, null);
        }

        /// <summary>
        /// Returns the confirm reply on success, the cancel reply on a user cancel, or an
        /// ErrorResponse when a chunk failed or the first confirm returned null. IOException and
        /// TransportException pass through unchanged; any other exception is wrapped in a
        /// TransportException.
        /// </summary>
        public async Task<Response> Upload(string filePath, string folderId)
        {
            long fileLength;

            try
            {
                using var stream = new FileStream(filePath, FileMode.Open,
                    FileAccess.Read,
                    FileShare.ReadWrite);
                fileLength = new FileInfo(filePath).Length;
                stream.Seek(0, SeekOrigin.Begin);
                var restBytes = fileLength;
                // Example: a 70 MiB file gives chunksCount 3 and lastChunkSize 6 MiB. A 10 MiB
                // file gives 1 and 10 MiB, and chunkSize is then that size. A 0-byte file gives
                // chunksCount 0 and lastChunkSize 32 MiB.
                var chunksCount = (int)Math.Ceiling((double)fileLength / MaxPortionSize);
                // Computed in long arithmetic; the result never exceeds one portion, so it fits
                // an int.
                var lastChunkSize = (int)(fileLength - ((long)MaxPortionSize * (chunksCount - 1)));
                var chunkSize = chunksCount > 1 ? MaxPortionSize : lastChunkSize;

                var uploadResponse = await ObtainFirstStepParameters(filePath, folderId, (width: 0, height: 0), chunksCount, chunkSize, lastChunkSize);
                // A blank CommonId sets ProcOnUploadActionsBeforeUpload to false on the caller's
                // parameters. Otherwise, when the flag is set, ProcessLinkFunc runs with the
                // CommonId before any data is sent.
                if (!string.IsNullOrWhiteSpace(uploadResponse.Key.CommonId))
                {
                    if (this._args.ProcOnUploadActionsBeforeUpload)
                        await _args.ProcessLinkFunc.Invoke(uploadResponse.Key.CommonId, filePath);
                }
                else
                {
                    this._args.ProcOnUploadActionsBeforeUpload = false;
                }
                this.RefreshUploadPercent();
                var tasks = new List<Task<string>>();
                // Each permit is released inside its chunk task only after a PUT that was not
                // cancelled, so no more than ProcessorCount portions wait or run at once.
                using var semaphore = new SemaphoreSlim(Environment.ProcessorCount);
                foreach (var url in uploadResponse.Urls)
                {
                    try
                    {
                        // A cancel while waiting for a permit stops the reading and cancels the
                        // upload on the server, without waiting for the tasks already started.
                        await semaphore.WaitAsync(this._token);
                    }
                    catch (OperationCanceledException)
                    {
                        return await CancelUpload(uploadResponse);
                    }

                    byte[] buffer;
                    // Retries every two seconds, blocking the thread, until the pool supplies a
                    // buffer.
                    while (true)
                        try
                        {
                            buffer = ArrayPool.Rent(MaxPortionSize);
                            break;
                        }
                        catch (OutOfMemoryException)
                        {
                            Thread.Sleep(2000);
                        }

                    // For the 70 MiB example, this gives 32, 32 and 6 MiB across the three URLs.
                    var currentPortion = restBytes > MaxPortionSize ? MaxPortionSize : (int)restBytes;
                    var bytesRead = await stream.ReadAsync(buffer, 0, currentPortion, this._token);
                    // A zero-byte read means the file ended before the expected portion.
                    // Cancelling the shared source stops the running chunk tasks before the
                    // exception leaves.
                    if (bytesRead == 0)
                    {
                        this._tokenSource.Cancel();
                        throw new TransportException("Upload. Can't read data from stream");
                    }

                    restBytes -= bytesRead;
                    // The lambda captures this iteration's buffer, portion size and URL. The task
                    // starts with the token, so a cancel before it runs leaves the task cancelled
                    // and makes WhenAll throw.
                    var task = Task.Run(async () =>
                    {
                        var result = await PutDataPortion(buffer, currentPortion, url);
                        // The buffer goes back to the pool whether or not the PUT succeeded.
                        ArrayPool.Return(buffer);
                        // A null etag means all three attempts failed; cancelling makes every
                        // other chunk and WhenAll stop, and the upload then ends as an error.
                        if (result == null)
                        {
                            if (!this._token.IsCancellationRequested)
                            {
                                this._chunkFailed = true;
                                this._tokenSource.Cancel();
                            }
                        }

                        // After a cancel, this throws before the progress update and the semaphore
                        // release, so the task ends as cancelled.
                        this._token.ThrowIfCancellationRequested();
                        this.AddPercent((double)bytesRead / fileLength);
                        semaphore.Release();
                        return result;
                    }, this._token);
                    tasks.Add(task);
                }

                try
                {
                    // Cancelled tasks make WhenAll throw an OperationCanceledException, and the
                    // upload then goes to CancelUpload.
                    await Task.WhenAll(tasks.ToArray());
                }
                catch (OperationCanceledException)
                {
                    return await CancelUpload(uploadResponse);
                }

                // Every task has completed by this point, so Result does not block, and the etag
                // list keeps the order of Urls.
                var etags = tasks.Select(x => x.Result).ToList();
                uploadResponse.Key.Etags = etags;

                // Set to exactly 1 to clear any rounding left over from adding up the fractions.
                this._uploadPercent = 1;
                this.RefreshUploadPercent();
                var confirmResponse = await FinalConfirm(uploadResponse);
                // A null first reply is reported as an error without any retry.
                if (confirmResponse == null)
                {
                    return new ErrorResponse() { Result = false };
                }

                if (confirmResponse.Result)
                {
                    return confirmResponse;
                }

                // After a failed first confirm, tries up to five more times, two seconds apart;
                // confirmResponse from the last try is returned.
                for (var i = 0; i < 5; i++)
                {
                    confirmResponse = await FinalConfirm(uploadResponse);
                    if (!confirmResponse.Result)
                    {
                        // The delay uses the cancel token, so a cancel during the pause throws a
                        // TaskCanceledException, which the outer catch wraps in a
                        // TransportException.
                        await Task.Delay(2000, this._token);
                    }
                    else
                    {
                        return confirmResponse;
                    }
                }

                if (!confirmResponse.Result)
                {
                    LogManager.WriteExceptionToLog("FinalConfirm", new Exception(confirmResponse.ToString()));
                }

                return confirmResponse;
            }
            catch (IOException)
            {
                throw;
            }
            catch (TransportException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TransportException(ex);
            }
            finally
            {
                // Runs on every exit, including the returns after a cancel, and frees the client
                // that the constructor created.
                GC.Collect();
                HttpRequests.FreeAwsClient();
            }
        }

        /// <summary>
        /// Errors from the server-side cancel are logged and rethrown, and Upload then wraps them
        /// in a TransportException.
        /// </summary>
        private async Task<Response> CancelUpload(UploadResponse response)
        {
            try
            {
                var cancelResponse = await UploadCancel(response.Key);
                // Only the user's cancel is a cancel; a failed chunk makes the upload an error.
                return this._chunkFailed ? new ErrorResponse() { Result = false } : cancelResponse;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(nameof(CancelUpload), e);
                throw;
            }
        }

        /// <summary>
        /// The facade always passes 0 for the width and height, so CreateRequest leaves out both
        /// fields.
        /// </summary>
        private static async Task<UploadResponse> ObtainFirstStepParameters(string filePath, string folderId, (int width, int height) imageSize, int chunks, int maxChunk,
            int lastChunk)
        {
            return await CreateRequest.Send(filePath, folderId, imageSize.width, imageSize.height, chunks, maxChunk, lastChunk);
        }

        /// <summary>
        /// Makes up to three attempts. Each exception is logged with its attempt number and
        /// swallowed, so the caller sees only an etag or null. If the token is already cancelled,
        /// it returns null without trying.
        /// </summary>
        private async Task<string> PutDataPortion(byte[] dataBuffer, int bytesCount, string url)
        {
            string eTag = null;
            var tryCount = 0;
            while (eTag == null && tryCount < 3 && !this._token.IsCancellationRequested)
            {
                try
                {
                    eTag = await TryPutDataPortion(dataBuffer, bytesCount, url, this._token);
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog($"{nameof(PutDataPortion)} Try #{tryCount + 1}", e);
                }

                tryCount++;
            }

            return eTag;
        }

        /// <summary>
        /// Called from concurrent chunk tasks, each adding its bytesRead over fileLength; for
        /// example, 32 MiB of a 70 MiB file adds about 0.457.
        /// </summary>
        private void AddPercent(double value)
        {
            this._uploadPercent += value;
            this.RefreshUploadPercent();
        }

        private static async Task<string> TryPutDataPortion(byte[] dataBuffer, int bytesCount, string url, CancellationToken token)
        {
            return await S3PutRequest.Send(url, dataBuffer, bytesCount, token);
        }

        private static async Task<ConfirmResponse> FinalConfirm(UploadResponse sp)
        {
            return await ConfirmRequest.Send(sp.Key);
        }

        private static async Task<CancelResponse> UploadCancel(Key uploadKey)
        {
            return await Garsatra.API.File.MultipartUpload.CancelRequest.Send(uploadKey);
        }
    }
}
