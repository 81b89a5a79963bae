/*
 * Supplies the "GarsatraAction" URL protocol to URLschemeManager. Opening such a URL runs the
 * executable with "/process" and the URL in place of %1, using the executable's icon.
 */
using Garsatra.Viewmodel.SystemTools;

namespace Garsatra.SystemTools {
  internal class GarsatraActionURLScheme : URLschemeManager {
    public GarsatraActionURLScheme(string pathToExe) : base(pathToExe) {
    }

    protected override string ProtocolDescription => "URL:GarsatraAction";

    protected override string Scheme => "GarsatraAction";

    protected override string CreateShellOpenLine() {
      return "\"" + PathToExe + "\" \"/process\" \"%1\"";
    }

    protected override string CreateIconLine() {
      return $"\"{PathToExe}, {ProgramIconNumber}\"";
    }
  }
}
