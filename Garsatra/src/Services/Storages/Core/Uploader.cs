/*
 * Abstract base for storage uploaders. UploadManager checks IsRestricted, awaits CheckConnection,
 * then UploadFile, and passes the same parameters object to CancelUploadFile when cancelling.
 */
using System.Threading.Tasks;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core.Interfaces;
using Garsatra.ViewModels.Base;

namespace Garsatra.Services.Storages.Core
{
    public abstract class Uploader : DefaultPropertyChanged, IUploader<UploadParameters>, ICheckableConnection
    {
        public abstract Task<UploadResult> UploadFile(UploadParameters args);
        public abstract bool IsRestricted { get; }
        public abstract Task<bool> CheckConnection(ServiceStorage service);
        public abstract void CancelUploadFile(UploadParameters args);
    }
}
