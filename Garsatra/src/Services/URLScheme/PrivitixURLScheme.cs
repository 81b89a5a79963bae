using System;
using Garsatra.Services.Managers;

namespace Garsatra.Services.URLScheme
{
    /// <summary>
    /// Registers this application to handle URI of form "privitix://..."
    /// </summary>
    internal class PrivitixURLScheme : URLschemeManager
    {
        public PrivitixURLScheme(String pathToExe)
            : base(pathToExe)
        {
        }

        protected override String ProtocolDescription => "URL:Privitix";

        protected override String Scheme => "privitix";

        protected override String CreateShellOpenLine()
        {
            // The "/msnapscheme" switch separates privitix launches from the other schemes; "%1"
            // receives the full URI.
            return "\"" + PathToExe + "\" \"/msnapscheme\" \"%1\"";
        }

        protected override String CreateIconLine()
        {
            // Icon comes from the executable itself, picked by ProgramIconNumber.
            return String.Format("\"{0}, {1}\"", PathToExe, ProgramIconNumber);
        }
    }
}
