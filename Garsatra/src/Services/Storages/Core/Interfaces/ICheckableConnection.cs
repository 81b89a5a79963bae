using System.Threading.Tasks;
using Garsatra.Infrastructure.Storages;

namespace Garsatra.Services.Storages.Core.Interfaces
{
    public interface ICheckableConnection
    {
        Task<bool> CheckConnection(ServiceStorage service);
    }
}
