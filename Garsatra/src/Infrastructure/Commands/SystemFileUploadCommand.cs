using System.IO;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Infrastructure.Commands;

public class SystemFileUploadCommand : MainCommand
{
    private readonly string _path;

    public SystemFileUploadCommand(int fileNumber)
    {
        this._path = UploadFileResponseManager.ReadResponse(fileNumber);
    }

    protected override void ImplementCommand()
    {
        if (CheckDelayedImplementation())
        {
            return;
        }

        if (string.IsNullOrEmpty(this._path) || !File.Exists(this._path))
            return;
        UploadManager.Upload(this._path);
    }
}
