/*
 * Uploads files to an FTP server and tests the connection, through one shared instance built on
 * FtpWebRequest. UploadFile prepares the file name and, when overwriting is off, renames it
 * against a directory listing. It then streams the file in 1 KB chunks, checking the cancellation
 * token between them. It returns a success result with the public link, a canceled result or a
 * fail result. CancelUploadFile cancels through the token source. Every request comes from
 * CreateRequest, which decrypts the stored password and applies passive mode plus the SSL switch a
 * derived class can turn on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.FTP
{
    public class FTPUploader : Uploader
    {
        /// <summary>
        /// The protected constructor allows a derived uploader that overrides EnableSsl.
        /// </summary>
        public static readonly FTPUploader Instance = new FTPUploader();

        protected FTPUploader()
        {
        }

        /// <summary>
        /// FTP uploads are restricted when the license lacks FTP storage.
        /// </summary>
        public override bool IsRestricted => !LicenseManager.StorageFtp;

        /// <summary>
        /// FTPS turns this on: the control and data connections are switched to TLS (AUTH TLS).
        /// </summary>
        protected virtual bool EnableSsl => false;

        /// <summary>
        /// Returns a fail result and logs instead of throwing; the link is built only once the upload
        /// completes.
        /// </summary>
        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            var service = parameters.ServiceStorage;
            string fileSaveName = UploaderHelper.PrepareFileName(parameters.FileName);
            FtpWebRequest query = null;
            try
            {
                // The folder is listed before the upload request. A listing error therefore lands
                // in the catch blocks below and fails the whole upload.
                if (!service.IsOverwriteFiles)
                    fileSaveName = UploaderHelper.GetNewFileName(fileSaveName, await GetExistingFileNames(service));

                query = CreateRequest(service, UploaderHelper.FormatPath(service.Path, fileSaveName), WebRequestMethods.Ftp.UploadFile);
                query.UseBinary = true;
                var file = new FileInfo(parameters.FilePath);
                // ContentLength is the file's size, and the loop below writes exactly that many
                // bytes.
                query.ContentLength = file.Length;
                query.Timeout = UploadTimeout;
                byte[] buffer = new byte[1024];
                // The asynchronous calls only: over TLS the synchronous ones lose the data.
                using (Stream requestStream = await query.GetRequestStreamAsync())
                {
                    using (FileStream fileStream = new FileStream(parameters.FilePath, FileMode.Open, FileAccess.Read))
                    {
                        int packet;
                        // For example, a 2500-byte file is read as 1024, 1024 and 452 bytes, and
                        // the next read returns 0, which ends the loop.
                        while ((packet = await fileStream.ReadAsync(buffer, 0, 1024)) > 0)
                        {
                            // A chunk read after cancellation is not written. The exception goes
                            // to the OperationCanceledException branch, which aborts the request.
                            parameters.CToken.ThrowIfCancellationRequested();
                            await requestStream.WriteAsync(buffer, 0, packet);
                        }
                    }
                }
                (await query.GetResponseAsync()).Close();

                // The link uses the saved name, so a renamed file gets its new name in the URL.
                var url = UploaderHelper.FormatBaseUrl(service.BaseUrl, fileSaveName);
                LogManager.WriteMessageToLog("FTPUploader.UploadFile", "FTP uploader: upload success");
                return new UploadSuccessResult(url);
            }
            catch (OperationCanceledException)
            {
                // Abort drops the partly written transfer. The ?. covers a request that was never
                // created.
                query?.Abort();
                return new UploadCanceledResult();
            }
            catch (WebException ex)
            {
                // Response is null when the request never connected; its status text is logged when
                // there is one.
                LogManager.WriteExceptionToLog(ex, (ex.Response as FtpWebResponse)?.StatusDescription ?? "");
                return new UploadFailResult();
            }
            catch (Exception exc)
            {
                LogManager.WriteExceptionToLog(exc, "");
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters parameters)
        {
            // This only signals the token source. UploadFile checks parameters.CToken between
            // chunks.
            parameters.CancelTokenSource.Cancel();
        }

        private const int CheckTimeout = 3000;
        private const int UploadTimeout = 20000;

        /// <summary>
        /// Checks login and folder access with a PWD command and a 3 s timeout; every failure gives
        /// false.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            bool isChecked;
            WebResponse responce = null;
            try
            {
                // Passing an empty name gives just the folder's path.
                var request = CreateRequest(service, UploaderHelper.FormatPath(service.Path, ""), WebRequestMethods.Ftp.PrintWorkingDirectory);
                // The request has no body.
                request.ContentLength = 0;
                request.Timeout = CheckTimeout;
                responce = await request.GetResponseAsync();
                isChecked = true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                isChecked = false;
            }
            finally
            {
                // Errors while closing are swallowed, so they cannot change the result that was
                // already decided.
                if (responce != null)
                {
                    try
                    {
                        responce.Close();
                    }
                    catch { }
                }
            }
            return isChecked;
        }

        /// <summary>
        /// Names in the upload folder (NLST), for UploaderHelper.GetNewFileName to avoid.
        /// </summary>
        private async Task<IEnumerable<string>> GetExistingFileNames(ServiceStorage service)
        {
            var names = new List<string>();
            var request = CreateRequest(service, UploaderHelper.FormatPath(service.Path, ""), WebRequestMethods.Ftp.ListDirectory);
            request.Timeout = UploadTimeout;
            using (var response = await request.GetResponseAsync())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                    names.Add(Path.GetFileName(line.TrimEnd('/')));
            }
            return names;
        }

        /// <summary>
        /// "ftp://host:port/folder/name" with the storage's credentials; a new connection is opened for
        /// each request and not reused.
        /// </summary>
        private FtpWebRequest CreateRequest(ServiceStorage service, string path, string method)
        {
            var query = (FtpWebRequest)WebRequest.Create($"{UploaderHelper.FormatHostWithScheme("ftp", service.Host)}:{service.Port}{path}");
            // The stored password is decrypted through CryptoHelper on each request.
            query.Credentials = new NetworkCredential(service.Login, CryptoHelper.Decrypt(service.Password, method));
            // With KeepAlive off, the control connection is closed after each request.
            query.KeepAlive = false;
            // The cast throws for storages that are not FtpStorage. UploadFile then gives a fail
            // result, and CheckConnection gives false.
            query.UsePassive = ((FtpStorage)service).IsPassiveMode;
            query.EnableSsl = EnableSsl;
            query.Method = method;
            return query;
        }
    }
}
