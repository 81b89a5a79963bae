namespace Garsatra.Infrastructure.Helpers
{
    public static class AppIconFinderHelper
    {
        /// <summary>
        /// The icon for shell entries such as the Explorer context menu: the running executable,
        /// whose first icon resource the shell shows.
        /// </summary>
        public static string GetAppIconPath()
        {
            return AssemblyHelper.GetPathToExe;
        }
    }
}
