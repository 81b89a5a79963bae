using System.Collections.Generic;
using System.Windows;

namespace Garsatra.Native
{
    /// <summary>Areas the crop overlay may offer when a second screenshot is added to the editor.</summary>
    public class AreaAdvising
    {
        public List<Int32Rect> Areas { get; } = new List<Int32Rect>();
    }
}
