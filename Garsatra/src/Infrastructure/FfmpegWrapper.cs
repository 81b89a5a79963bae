/*
 * Converts a video file to an animated GIF by running a bundled ffmpeg executable with a fixed
 * filter graph, and throws when the process reports a non-zero exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Extensions;

namespace Garsatra.Infrastructure
{
    internal static class FfmpegWrapper
    {
        private static readonly string PathToExe;

        static FfmpegWrapper()
        {
            // Resolved once, relative to the application base folder, so the ffmpeg folder must
            // sit beside the application.
            PathToExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ffmpeg\ffmpeg.exe");
        }

        public static async Task MpegToGif(string inputFile, string outputFile)
        {
            using (var proc = new Process())
            {
                // -y overwrites an existing output; the filter resamples to 30 fps, splits the
                // stream, builds a palette from one copy and applies it to the other; -loop 0
                // makes the GIF repeat endlessly. Paths are quoted so spaces in them survive.
                string arguments = $"-y -i \"{inputFile}\" -vf \"fps = 30, split[s0][s1];[s0]palettegen[p];[s1][p]paletteuse\" -loop 0 \"{outputFile}\"";

                var processInfo = new ProcessStartInfo(PathToExe)
                {
                    Arguments = arguments,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                proc.StartInfo = processInfo;

                // A non-zero exit fails the conversion, so the callers keep the MP4.
                var exitCode = await proc.WaitForExitAsync(null);
                if (exitCode != 0)
                {
                    throw new InvalidOperationException($"ffmpeg exited with code {exitCode}");
                }
            }
        }
    }
}
