using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core;
using System;
using System.IO;
using System.Threading;

namespace Garsatra.Infrastructure.Commands;

public class SystemFolderUploadCommand : MainCommand
{
    private readonly string _path;

    public SystemFolderUploadCommand(int fileIndex)
    {
        _path = UploadFolderResponseManager.ReadResponse(fileIndex);
    }

    protected override void ImplementCommand()
    {
        if (CheckDelayedImplementation())
        {
            return;
        }

        ThreadPool.QueueUserWorkItem(async (state) =>
        {
            try
            {
                if (string.IsNullOrEmpty(_path) || !Directory.Exists(_path))
                {
                    return;
                }

                var tempZipFilePath = ZipFileHelper.GetZipPath();
                await ZipFileHelper.CreateZipArchiveAsync(_path, tempZipFilePath);

                var successCallback = new Action<UploadSuccessResult>((_) =>
                {
                    try
                    {
                        if (File.Exists(tempZipFilePath))
                        {
                            File.Delete(tempZipFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteExceptionToLog(nameof(SystemFolderUploadCommand), nameof(ImplementCommand), ex);
                    }
                });

                var service = ServiceStorageHelper.GetDefaultService();
                // The upload runs on the main thread, which copies the link and shows the notices.
                ExecuteInMainThread(() => UploadManager.Upload(service.ServiceUploader, tempZipFilePath, service, successCallback));
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(SystemFolderUploadCommand), nameof(ImplementCommand), ex);
            }
        });
    }
}
