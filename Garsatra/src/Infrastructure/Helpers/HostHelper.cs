/*
 * Holds a single process-wide generic host in a settable static property.
 */
using Microsoft.Extensions.Hosting;

namespace Garsatra.Infrastructure.Helpers
{
    public static class HostHelper
    {
        public static IHost Host { get; set; }
    }
}
