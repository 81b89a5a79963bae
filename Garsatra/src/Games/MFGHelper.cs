/*
 * Builds paths to an executable in an "mfg" subfolder and to an icon in the directory of the DLL
 * path from AssemblyHelper. Each path is returned only if the file exists, otherwise an empty
 * string. Exceptions while building the path are logged, and an empty string is returned.
 */
using System;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Games {
  internal static class MFGHelper {
    public static string GetMFGExePath() {
      try {
        var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(AssemblyHelper.GetPathToDll), "mfg", "msnapgames.exe");
        if (System.IO.File.Exists(path)) {
          return path;
        }
      }
      catch (Exception ex) {
        LogManager.WriteExceptionToLog("MFGHelper", "GetMFGExePath", ex);
      }
      return string.Empty;
    }

    public static string GetMFGIconPath() {
      try {
        var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(AssemblyHelper.GetPathToDll), "msnapgames.ico");
        if (System.IO.File.Exists(path)) {
          return path;
        }
      }
      catch (Exception ex) {
        LogManager.WriteExceptionToLog("MFGHelper", "GetMFGIconPath", ex);
      }
      return string.Empty;
    }
  }
}
