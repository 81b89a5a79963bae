using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Garsatra.Services.Storages.SFTP
{
    public sealed class SFTPUploader : Uploader
    {
        public static readonly SFTPUploader Instance = new SFTPUploader();

        private SFTPUploader()
        {
        }

        public override bool IsRestricted => !LicenseManager.StorageSftp;

        public override async Task<UploadResult> UploadFile(UploadParameters parameters)
        {
            var service = parameters.ServiceStorage;
            var fileName = UploaderHelper.PrepareFileName(parameters.FileName);
            try
            {
                using (var client = await ConnectAsync((SFtpStorage)service, parameters.CToken))
                {
                    if (!service.IsOverwriteFiles)
                    {
                        var names = new List<string>();
                        await foreach (var file in client.ListDirectoryAsync(client.WorkingDirectory, parameters.CToken))
                            names.Add(file.Name);
                        fileName = UploaderHelper.GetNewFileName(fileName, names);
                    }

                    using (var fileStream = File.OpenRead(parameters.FilePath))
                        await client.UploadFileAsync(fileStream, fileName, parameters.CToken);
                }

                return new UploadSuccessResult(UploaderHelper.FormatBaseUrl(service.BaseUrl, fileName));
            }
            catch (OperationCanceledException)
            {
                return new UploadCanceledResult();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return new UploadFailResult();
            }
        }

        public override void CancelUploadFile(UploadParameters parameters)
        {
            parameters.CancelTokenSource.Cancel();
        }

        /// <summary>
        /// Logs in and opens the upload folder; every failure gives false.
        /// </summary>
        public override async Task<bool> CheckConnection(ServiceStorage service)
        {
            try
            {
                using (await ConnectAsync((SFtpStorage)service, default))
                    return true;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Tries to read the private key with the password. A wrong password fails differently for
        /// each key format, so a failing key counts as WrongPassword when it asks for a password at all.
        /// </summary>
        public static SFTPKeyResponses CheckKeyFile(string path, string password)
        {
            if (!File.Exists(path))
                return SFTPKeyResponses.WrongPath;

            try
            {
                new PrivateKeyFile(path, password).Dispose();
                return SFTPKeyResponses.Accepted;
            }
            catch (SshPassPhraseNullOrEmptyException)
            {
                return SFTPKeyResponses.NeedPassword;
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return !string.IsNullOrEmpty(password) && CheckKeyFile(path, null) == SFTPKeyResponses.NeedPassword
                    ? SFTPKeyResponses.WrongPassword
                    : SFTPKeyResponses.WrongFormat;
            }
        }

        /// <summary>
        /// Logs in with the key file and/or the password, whichever the storage has, and changes to
        /// the storage's folder (relative to the home folder unless it starts with '/').
        /// </summary>
        private static async Task<SftpClient> ConnectAsync(SFtpStorage service, CancellationToken token)
        {
            var methods = new List<AuthenticationMethod>();
            if (!string.IsNullOrEmpty(service.RsaKeyPath))
                methods.Add(new PrivateKeyAuthenticationMethod(service.Login, new PrivateKeyFile(service.RsaKeyPath, service.RsaKeyPassword)));
            var password = CryptoHelper.Decrypt(service.Password, nameof(ConnectAsync));
            if (!string.IsNullOrEmpty(password))
                methods.Add(new PasswordAuthenticationMethod(service.Login, password));

            var host = new Uri(UploaderHelper.FormatHostWithScheme("sftp", service.Host)).Host;
            var client = new SftpClient(new ConnectionInfo(host, Convert.ToInt32(service.Port), service.Login, methods.ToArray()));
            try
            {
                await client.ConnectAsync(token);
                if (!string.IsNullOrWhiteSpace(service.Path))
                    await client.ChangeDirectoryAsync(service.Path.Trim(), token);
                return client;
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }
    }
}
