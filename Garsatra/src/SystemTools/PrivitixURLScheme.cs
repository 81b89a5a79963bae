/*
 * Supplies the "privitix" URL protocol to URLschemeManager. Opening such a URL runs the executable
 * with "/msnapscheme" and the URL in place of %1, showing the executable's icon.
 */
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.SystemTools {
  internal class PrivitixURLScheme : URLschemeManager {
    public PrivitixURLScheme(string pathToExe) : base(pathToExe) {
    }

    protected override string ProtocolDescription => "URL:Privitix";

    protected override string Scheme => "privitix";

    protected override string CreateShellOpenLine() {
      return "\"" + PathToExe + "\" \"/msnapscheme\" \"%1\"";
    }

    protected override string CreateIconLine() {
      return $"\"{PathToExe}, {ProgramIconNumber}\"";
    }
  }
}
