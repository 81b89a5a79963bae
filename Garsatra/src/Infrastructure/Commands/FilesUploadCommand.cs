using System.Collections.Generic;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.Storages.Garsatra;

namespace Garsatra.Infrastructure.Commands;

  public class FilesUploadCommand : MainCommand
  {
    private readonly string _folderId;
    private readonly List<string> _paths;
    private readonly SpecialShareTarget? _target;
    private readonly Uploader _uploader;
    private readonly ServiceStorage _service;

    public FilesUploadCommand(List<string> filePaths, Uploader uploader)
    {
      this._paths = filePaths.FindAll(path => path != null);
      this._uploader = uploader;
    }

    public FilesUploadCommand(List<string> filePaths, string folderId)
      : this(filePaths, GarsatraUploader.Instance)
    {
      this._folderId = folderId;
    }

    public FilesUploadCommand(List<string> filePaths, SpecialShareTarget target)
      : this(filePaths, GarsatraUploader.Instance)
    {
      this._target = new SpecialShareTarget?(target);
    }

    public FilesUploadCommand(List<string> filePaths)
      : this(filePaths, UploadManager.GetDefaultUploader())
    {
      this._service = ServiceStorageHelper.GetDefaultService();
    }

    protected override async void ImplementCommand()
    {
      if (this._uploader is GarsatraUploader)
      {
        if (this._target.HasValue)
        {
          foreach (string path in this._paths)
            await UploadManager.UploadToGarsatra(GarsatraUploader.Instance, path, this._target.Value);
        }
        else
        {
          foreach (string path in this._paths)
            await UploadManager.UploadToGarsatra(GarsatraUploader.Instance, path, this._folderId);
        }
      }
      else if (this._uploader != null && this._service != null)
      {
        foreach (string path in this._paths)
          await UploadManager.Upload(this._uploader, path, this._service);
      }
      else
      {
        foreach (string path in this._paths)
          await UploadManager.Upload(path);
      }
      this.RaiseCommandFinished();
    }
  }
