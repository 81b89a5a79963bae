/*
 * Supplies a custom URL protocol's values to URLschemeManager: its scheme and description, the
 * executable's icon, and an open command. That command passes "/frombrowser" and the URL, given to
 * the shell as %1, to the executable.
 */
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;

namespace Garsatra.SystemTools {
  public class FacebookLoginURLScheme : URLschemeManager {
    public FacebookLoginURLScheme(string pathToExe) : base(pathToExe) {
    }

    protected override string ProtocolDescription => "URL:" + AssemblyHelper.GetAppName + " Facebook Authentication";

    protected override string Scheme => "fbYOUR_FACEBOOK_APP_ID";

    protected override string CreateShellOpenLine() {
      return "\"" + PathToExe + "\" \"/frombrowser\" \"%1\"";
    }

    protected override string CreateIconLine() {
      return $"\"{PathToExe}, {ProgramIconNumber}\"";
    }
  }
}
