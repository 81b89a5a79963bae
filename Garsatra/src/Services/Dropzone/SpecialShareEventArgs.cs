/*
 * Carries a chosen share target in an event argument and maps a target to the address prefix used
 * to share a link with it. Both extension methods end in the same switch, so an argument object
 * resolves exactly as its Target would.
 */
using System;

namespace Garsatra.Services.Dropzone
{
    public class SpecialShareEventArgs : EventArgs
    {
        public SpecialShareEventArgs(SpecialShareTarget shareTarget)
        {
            Target = shareTarget;
        }

        public SpecialShareTarget Target { get; }
    }

    public static class SpecialShareTargetHelper
    {
        public static string GetShareUrl(this SpecialShareTarget target)
        {
            switch (target)
            {
                case SpecialShareTarget.Facebook:
                    return "https://www.facebook.com/sharer/sharer.php?u=";
                case SpecialShareTarget.Twitter:
                    return "http://twitter.com/share?url=";
                default:
                    // A target without a case here throws instead of returning an empty prefix.
                    throw new ArgumentException(nameof(target));
            }
        }

        public static string GetShareUrl(this SpecialShareEventArgs arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            return GetShareUrl(arg.Target);
        }
    }
}
