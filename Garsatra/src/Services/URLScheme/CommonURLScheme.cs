/*
 * Supplies the registration values for a URL scheme named after the application, whose links
 * launch its executable with the "/resnap" switch.
 */
using System;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;

namespace Garsatra.Services.URLScheme
{
    /// <summary>
    /// Registers this application to handle URI of form "Garsatra://..."
    /// </summary>
    public class CommonURLScheme : URLschemeManager
    {
        public CommonURLScheme(String pathToExe)
            : base(pathToExe)
        {
        }

        protected override String ProtocolDescription => "URL:" + AssemblyHelper.GetAppName;

        protected override String Scheme => AssemblyHelper.GetAppName;

        protected override String CreateShellOpenLine()
        {
            // Each part is quoted so paths with spaces stay whole. For an executable at
            // C:\App\a.exe this yields "C:\App\a.exe" "/resnap" "%1", where %1 receives the opened
            // URI.
            return "\"" + PathToExe + "\" \"/resnap\" \"%1\"";
        }

        protected override String CreateIconLine()
        {
            return String.Format("\"{0}, {1}\"", PathToExe, ProgramIconNumber);
        }
    }
}
