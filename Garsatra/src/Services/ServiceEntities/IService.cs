/*
 * Shared service contract: service type, login state, user name and a read-only current folder
 * location.
 */
using Core.Common.Services;

namespace Garsatra.Services.ServiceEntities
{
    public interface IService
    {
        ServiceType ServiceType { get; }

        bool IsLoggedIn { get; set; }


        string UserName { get; set; }

        string CurrentFolderLocation { get; }
    }
}
