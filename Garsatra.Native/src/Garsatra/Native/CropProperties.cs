namespace Garsatra.Native
{
    public class CropProperties
    {
        public bool doHighlightWindows;
        public bool isHintVisible;
        public bool isMagnifierVisible;
    }
}
