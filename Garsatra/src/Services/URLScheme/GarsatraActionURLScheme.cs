/*
 * Supplies the registration values for the fixed "GarsatraAction" scheme, whose links start the
 * executable with the "/process" switch and the URI as the next argument.
 */
using System;
using Garsatra.Services.Managers;

namespace Garsatra.Services.URLScheme
{
    /// <summary>
    /// Registers this application to handle URI of form "GarsatraAction://..."
    /// </summary>
    internal class GarsatraActionURLScheme : URLschemeManager
    {
        public GarsatraActionURLScheme(String pathToExe)
            : base(pathToExe)
        {
        }

        protected override String ProtocolDescription => "URL:GarsatraAction";

        protected override String Scheme => "GarsatraAction";

        protected override String CreateShellOpenLine()
        {
            return "\"" + PathToExe + "\" \"/process\" \"%1\"";
        }

        protected override String CreateIconLine()
        {
            // The icon entry joins the executable path and ProgramIconNumber with a comma inside
            // one pair of quotes.
            return String.Format("\"{0}, {1}\"", PathToExe, ProgramIconNumber);
        }
    }
}
