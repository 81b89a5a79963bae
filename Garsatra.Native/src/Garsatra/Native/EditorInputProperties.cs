using System.Windows.Media;

namespace Garsatra.Native
{
    /// <summary>Tool settings and available upload targets handed to the editor.</summary>
    public class EditorInputProperties
    {
        public Color shapeColor;
        public bool hasShadow;
        public int lineWidth;
        public bool wholeImageShadow;
        public int lastUsedTool;
        public bool forceAngle;
        public bool isGarsatraSet;
        public bool isSFTPset;
        public bool isFTPset;
        public bool isFTPSset;
        public bool isWebDAVset;
        public bool isAmazonS3set;
        public bool isAmazonS3Compatibleset;
    }
}
