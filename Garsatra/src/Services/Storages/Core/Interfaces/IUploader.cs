using System.Threading.Tasks;

namespace Garsatra.Services.Storages.Core.Interfaces
{
    public interface IUploader<in T>
    {
        Task<UploadResult> UploadFile(T args);
        void CancelUploadFile(T args);
    }
}
