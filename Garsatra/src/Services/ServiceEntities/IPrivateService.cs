/*
 * Adds read-only host, port and base URL, plus a settable password, to the service contract.
 */
namespace Garsatra.Services.ServiceEntities
{
    public interface IPrivateService : IService
    {
        string Host { get; }

        string Port { get; }

        string BaseUrl { get; }

        string Password { get; set; }
    }
}
