namespace Garsatra.Native
{
    /// <summary>The chosen area in screen pixels, and the clicked point for a one-click selection.</summary>
    public class AreaInfo
    {
        public int x;
        public int y;
        public int xMin;
        public int yMin;
        public int xMax;
        public int yMax;
    }
}
