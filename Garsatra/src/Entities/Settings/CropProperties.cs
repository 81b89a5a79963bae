/*
 * A settings value, serialized as XML, holding three on/off flags for cropping: window
 * highlighting, tooltip and magnifier.
 */
using System.Configuration;

namespace Garsatra.Entities.Settings
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class CropProperties
    {
        /// <summary>
        /// Needed so the XML serializer can create the object before it fills the properties.
        /// </summary>
        public CropProperties()
        {
        }

        public CropProperties(bool isHighlightWindow, bool isShowTooltip, bool isShowMagnifier)
        {
            IsHighlightWindow = isHighlightWindow;
            IsShowTooltip = isShowTooltip;
            IsShowMagnifier = isShowMagnifier;
        }

        public bool IsHighlightWindow { get; set; }

        public bool IsShowTooltip { get; set; }

        public bool IsShowMagnifier { get; set; }
    }
}
