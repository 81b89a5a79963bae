using System;
using System.IO;
using System.Net;
using Core.Common.Entities.Settings;
using Core.Common.GoogleAnalytics;
using Core.Common.Helpers;
using Core.Common.Server;
using Core.Data.Helpers;
using Core.Data.Logger;
using Garsatra.Settings;

namespace Garsatra.Server
{
    public class FTPUploader : IUploader
    {
        /// <summary>
        /// Returns Error and logs instead of throwing; url stays "" unless the upload completes.
        /// </summary>
        public ImplementResult SendFile(string filePath, string fileName, string folderId, out string url)
        {
            url = "";
            ImplementResult result;
            string fileSaveName = UploaderHelper.PrepareFileName(fileName);
            try
            {
                // The "as" cast yields null for a non-FTP URI, and the next line then throws,
                // which the general catch handles.
                var query = WebRequest.Create(UploadFormatter.FormatFTPГriWithPath(SettingsManager.Instance.FTPService.Host, SettingsManager.Instance.FTPService.Port, SettingsManager.Instance.FTPService.CurrentFolderLocation, fileSaveName)) as FtpWebRequest;
                query.Credentials = new NetworkCredential(
                    SettingsManager.Instance.FTPService.UserName,
                    CryptoHelper.Decrypt(SettingsManager.Instance.FTPService.Password));
                // A new connection is opened for each upload and not reused.
                query.KeepAlive = false;
                query.UsePassive = SettingsManager.Instance.FTPService.IsPassiveMode;
                query.Method = WebRequestMethods.Ftp.UploadFile;
                query.UseBinary = true;
                var file = new FileInfo(filePath);
                query.ContentLength = file.Length;
                // 20 s timeout on the request.
                query.Timeout = UploadTimeout;
                byte[] buffer = new byte[1024];
                using (Stream requestStream = query.GetRequestStream())
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
                    {
                        int packet;
                        // The file is copied in 1024-byte blocks.
                        while ((packet = fileStream.Read(buffer, 0, 1024)) > 0)
                        {
                            requestStream.Write(buffer, 0, packet);
                        }
                    }
                }

                url = UploadFormatter.FormatBaseUrl(SettingsManager.Instance.FTPService.BaseUrl, fileSaveName);
                result = ImplementResult.Success;
                LogManager.WriteMessageToLog("FTPUploader.SendFile", "FTP uploader: upload success");

                // The upload is recorded in history only after it succeeds.
                UploadItemHelper.AddItemToCollection(filePath, url);
            }
            catch (WebException ex)
            {
                result = ImplementResult.Error;
                string mes;
                try
                {
                    // Response is null when the request never connected; the inner catch then logs
                    // an empty message.
                    using (Stream stream = ex.Response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            mes = reader.ReadToEnd();
                        }
                    }
                }
                catch
                {
                    mes = "";
                }
                LogManager.WriteExceptionToLog(ex, mes);
            }
            catch (Exception exc)
            {
                result = ImplementResult.Error;
                LogManager.WriteExceptionToLog(exc, "");
            }

            return result;
        }

        private const int CheckTimeout = 3000;
        private const int UploadTimeout = 20000;

        /// <summary>
        /// Checks login and folder access with a PWD command and a 3 s timeout; every failure gives
        /// false, and the result is sent to analytics.
        /// </summary>
        internal static bool CheckConnection()
        {
            bool isChecked;
            WebResponse responce = null;
            try
            {
                var request = WebRequest.Create(UploadFormatter.FormatFTPUri(SettingsManager.Instance.FTPService.Host, SettingsManager.Instance.FTPService.Port, SettingsManager.Instance.FTPService.CurrentFolderLocation)) as FtpWebRequest;
                request.Credentials = new NetworkCredential(SettingsManager.Instance.FTPService.UserName, CryptoHelper.Decrypt(SettingsManager.Instance.FTPService.Password));
                request.KeepAlive = false;
                request.UsePassive = SettingsManager.Instance.FTPService.IsPassiveMode;
                request.UseBinary = true;
                request.Method = WebRequestMethods.Ftp.PrintWorkingDirectory;
                request.ContentLength = 0;
                request.Timeout = CheckTimeout;
                responce = request.GetResponse();
                isChecked = true;
            }
            catch
            {
                isChecked = false;
            }
            finally
            {
                // Errors while closing are ignored so they cannot hide the check result.
                if (responce != null)
                {
                    try
                    {
                        responce.Close();
                    }
                    catch { }
                }
            }
            GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_account", "FTP", isChecked ? "test_connection_successful" : "test_connection_fail");
            return isChecked;
        }
    }
}
