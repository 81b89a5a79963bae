namespace Garsatra.Properties {
    using global::Garsatra.Infrastructure.Extensions;
    
    
    /// <summary>
    /// WebDAV account of the older settings window. Password is stored encrypted (CryptoHelper).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class WebDAV : global::System.Configuration.ApplicationSettingsBase {
        
        private static WebDAV defaultInstance = ((WebDAV)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new WebDAV())));
        
        static WebDAV() {
            ApplicationSettingsBaseExtension.GetInstance += () => Default;
            ApplicationSettingsBaseExtension.ResetInstanceToDefault += () => Default.ResetToDefault();
        }
        
        public static WebDAV Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get {
                return ((string)(this["Password"]));
            }
            set {
                this["Password"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
            set {
                this["UserName"] = value;
            }
        }
    }
}
