/*
 * File-copy writer for FileSaver. It appends .mp4 or .gif according to the Record_MP4 setting, and
 * its PrepareEncoder is empty, which fits the copying Save overload because that overload never
 * uses Encoder.
 */
using Garsatra.Properties;
using System;

namespace Garsatra.Services.Files
{
    public class VideoFileSaver : FileSaver
    {
        protected override string CorrectFilePath(string path)
        {
            var returnValue = path;
            if (!EndsWithRightExtension(path))
            {
                // A name ending in the other extension still gets one appended, so "clip.gif"
                // becomes "clip.gif.mp4" when MP4 is set.
                returnValue += Settings.Default.Record_MP4 ? ".mp4" : ".gif";
            }

            return returnValue;
        }

        private static bool EndsWithRightExtension(string path)
        {
            return path.ToLower().EndsWith(Settings.Default.Record_MP4 ? ".mp4" : ".gif");
        }

        protected override void PrepareEncoder()
        {
        }
    }
}
