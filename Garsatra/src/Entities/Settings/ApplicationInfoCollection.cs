/*
 * A settings value, serialized as XML, that pairs a list of applications with the one marked as
 * the default.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Garsatra.Entities.Settings
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ApplicationInfoCollection
    {
        public ApplicationInfo DefaultApp { get; set; }

        public List<ApplicationInfo> AppCollection { get; set; }

        /// <summary>
        /// The empty constructor lets the XML serializer create instances.
        /// </summary>
        public ApplicationInfoCollection()
        {
        }

        public ApplicationInfoCollection(List<ApplicationInfo> appCollection, ApplicationInfo defaultApp)
        {
            AppCollection = appCollection;
            DefaultApp = defaultApp;
        }
    }
}
