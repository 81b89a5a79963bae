/*
 * Carries one upload's inputs: file path, display name, target storage, a fresh progress key and a
 * cancellation source whose token CToken exposes.
 */
using System;
using System.IO;
using System.Threading;

using Garsatra.Infrastructure.Storages;

namespace Garsatra.Services.Storages.Core
{
  public class UploadParameters
  {
    public Guid UploadProgressKey { get; } = Guid.NewGuid();
    public string FilePath { get; }
    public string FileName { get; }
    public CancellationToken CToken { get; }
    public CancellationTokenSource CancelTokenSource { get; } = new CancellationTokenSource();

		public ServiceStorage ServiceStorage { get; }

		public UploadParameters(string filePath, ServiceStorage service, string fileName = null)
    {
      FilePath = filePath;

      // A blank fileName falls back to the path's last segment, so C:\shots\a.png gives a.png.
      if (string.IsNullOrWhiteSpace(fileName) && !string.IsNullOrWhiteSpace(filePath))
        FileName = Path.GetFileName(filePath);
      else
        FileName = fileName;

      CToken = CancelTokenSource.Token;
      ServiceStorage = service;
    }
  }
}
