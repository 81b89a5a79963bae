/*
 * Plain holder for the access token, refresh token and expiry number, stored as XML with Box
 * settings.
 */
using Newtonsoft.Json;
using System.Configuration;
using System.Xml.Serialization;

namespace Garsatra.Infrastructure.Storages
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class BoxToken
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public int ExpiresIn { get; set; }
    }
}
