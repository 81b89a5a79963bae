namespace Garsatra.Properties {
    using global::Garsatra.Infrastructure.Entities;
    using global::Garsatra.Infrastructure.Extensions;
    using global::Garsatra.Infrastructure.Helpers;
    using System.Collections.ObjectModel;
    using Newtonsoft.Json;
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        private ObservableCollection<UploadItem> _lastUploadItemsCollection;
        
        static Settings() {
            // Init is the extension in SettingsExtension.
            Default.Init();

            ApplicationSettingsBaseExtension.GetInstance += () => Default;
            ApplicationSettingsBaseExtension.ResetInstanceToDefault += () => Default.ResetToDefault(Default.Init);
        }

        public override void Upgrade()
        {
            base.Upgrade();
            this.Init();
        }

        /// <summary>
        /// Resets every settings class, through the handlers each one registered in its static
        /// constructor.
        /// </summary>
        public void OnResetInstanceToDefault()
        {
            ApplicationSettingsBaseExtension.OnResetInstanceToDefault();
        }

        /// <summary>
        /// Not a stored setting: the items of the LastUploadItems JSON, refilled each time that
        /// setting changes. Having no setter, it is skipped by ResetToDefault.
        /// </summary>
        public ObservableCollection<UploadItem> LastUploadItemsCollection {
            get {
                if (_lastUploadItemsCollection == null) {
                    _lastUploadItemsCollection = new ObservableCollection<UploadItem>();
                    FillLastUploadItemsCollection();
                    PropertyChanged += (sender, args) => {
                        if (args.PropertyName == nameof(LastUploadItems)) {
                            FillLastUploadItemsCollection();
                        }
                    };
                }
                return _lastUploadItemsCollection;
            }
        }

        /// <summary>
        /// Empty or invalid JSON leaves the collection empty.
        /// </summary>
        private void FillLastUploadItemsCollection()
        {
            _lastUploadItemsCollection.Clear();
            if (string.IsNullOrEmpty(LastUploadItems) || !SerializationHelper.IsValidJson(LastUploadItems)) {
                return;
            }
            foreach (var item in JsonConvert.DeserializeObject<UploadItemCollection>(LastUploadItems)) {
                _lastUploadItemsCollection.Add(item);
            }
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AIAPIKey {
            get {
                return ((string)(this["AIAPIKey"]));
            }
            set {
                this["AIAPIKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CopyUrlPage")]
        public global::Garsatra.Infrastructure.Entities.ActionAfterUpload ActionAfterUpload {
            get {
                return ((global::Garsatra.Infrastructure.Entities.ActionAfterUpload)(this["ActionAfterUpload"]));
            }
            set {
                this["ActionAfterUpload"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Upload")]
        public global::Garsatra.Infrastructure.Entities.ActionOnDropZone ActionOnDropzone {
            get {
                return ((global::Garsatra.Infrastructure.Entities.ActionOnDropZone)(this["ActionOnDropzone"]));
            }
            set {
                this["ActionOnDropzone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OpenGarsatraEditor")]
        public global::Garsatra.Infrastructure.Entities.ActionAfterScreenShot ActionOnScreenshot {
            get {
                return ((global::Garsatra.Infrastructure.Entities.ActionAfterScreenShot)(this["ActionOnScreenshot"]));
            }
            set {
                this["ActionOnScreenshot"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ShowNotification")]
        public global::Garsatra.Infrastructure.Entities.ActionOnSecondLaunch ActionOnSecondLaunch {
            get {
                return ((global::Garsatra.Infrastructure.Entities.ActionOnSecondLaunch)(this["ActionOnSecondLaunch"]));
            }
            set {
                this["ActionOnSecondLaunch"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ArchiveMultipleFiles {
            get {
                return ((bool)(this["ArchiveMultipleFiles"]));
            }
            set {
                this["ArchiveMultipleFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AskAI {
            get {
                return ((bool)(this["AskAI"]));
            }
            set {
                this["AskAI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AutosaveEditorOutputFolderPath {
            get {
                return ((string)(this["AutosaveEditorOutputFolderPath"]));
            }
            set {
                this["AutosaveEditorOutputFolderPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AutosaveOutputFolderPath {
            get {
                return ((string)(this["AutosaveOutputFolderPath"]));
            }
            set {
                this["AutosaveOutputFolderPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::Garsatra.Infrastructure.Entities.AutosaveChoice AutosaveState {
            get {
                return ((global::Garsatra.Infrastructure.Entities.AutosaveChoice)(this["AutosaveState"]));
            }
            set {
                this["AutosaveState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CanShortLink {
            get {
                return ((bool)(this["CanShortLink"]));
            }
            set {
                this["CanShortLink"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public ushort CountdownTimer_Seconds {
            get {
                return ((ushort)(this["CountdownTimer_Seconds"]));
            }
            set {
                this["CountdownTimer_Seconds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<CropProperties xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <IsHighlightWindow>true</IsHighlightWindow>\r\n  <IsShowTooltip>true</IsShowTooltip>\r\n  <IsShowMagnifier>true</IsShowMagnifier>\r\n</CropProperties>")]
        public global::Garsatra.Entities.Settings.CropProperties CropProperties {
            get {
                return ((global::Garsatra.Entities.Settings.CropProperties)(this["CropProperties"]));
            }
            set {
                this["CropProperties"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid DefaultService {
            get {
                return ((global::System.Guid)(this["DefaultService"]));
            }
            set {
                this["DefaultService"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Windows.Point DropZonePosition {
            get {
                return ((global::System.Windows.Point)(this["DropZonePosition"]));
            }
            set {
                this["DropZonePosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        public global::System.Windows.Media.Color Editor_Color {
            get {
                return ((global::System.Windows.Media.Color)(this["Editor_Color"]));
            }
            set {
                this["Editor_Color"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Editor_IsAddShadowToPicture {
            get {
                return ((bool)(this["Editor_IsAddShadowToPicture"]));
            }
            set {
                this["Editor_IsAddShadowToPicture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Editor_IsAutosaveToOutputFolder {
            get {
                return ((bool)(this["Editor_IsAutosaveToOutputFolder"]));
            }
            set {
                this["Editor_IsAutosaveToOutputFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Editor_IsCloseOnShareOrSave {
            get {
                return ((bool)(this["Editor_IsCloseOnShareOrSave"]));
            }
            set {
                this["Editor_IsCloseOnShareOrSave"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Editor_IsForceAngle {
            get {
                return ((bool)(this["Editor_IsForceAngle"]));
            }
            set {
                this["Editor_IsForceAngle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Editor_IsHasShadow {
            get {
                return ((bool)(this["Editor_IsHasShadow"]));
            }
            set {
                this["Editor_IsHasShadow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Editor_LastUsedTool {
            get {
                return ((int)(this["Editor_LastUsedTool"]));
            }
            set {
                this["Editor_LastUsedTool"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Solid")]
        public global::Garsatra.Infrastructure.Entities.LineStyle Editor_LineStyle {
            get {
                return ((global::Garsatra.Infrastructure.Entities.LineStyle)(this["Editor_LineStyle"]));
            }
            set {
                this["Editor_LineStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int Editor_LineWidth {
            get {
                return ((int)(this["Editor_LineWidth"]));
            }
            set {
                this["Editor_LineWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("01/01/0001 00:00:00")]
        public global::System.DateTime EventlogMergingDate {
            get {
                return ((global::System.DateTime)(this["EventlogMergingDate"]));
            }
            set {
                this["EventlogMergingDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid ExternalEditor {
            get {
                return ((global::System.Guid)(this["ExternalEditor"]));
            }
            set {
                this["ExternalEditor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfApplicationInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.ObjectModel.ObservableCollection<global::Garsatra.Infrastructure.Entities.ApplicationInfo> ExternalEditorCollection {
            get {
                return ((global::System.Collections.ObjectModel.ObservableCollection<global::Garsatra.Infrastructure.Entities.ApplicationInfo>)(this["ExternalEditorCollection"]));
            }
            set {
                this["ExternalEditorCollection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Feedback_IsAttachLogs {
            get {
                return ((bool)(this["Feedback_IsAttachLogs"]));
            }
            set {
                this["Feedback_IsAttachLogs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Png")]
        public global::Garsatra.Infrastructure.Entities.FileFormatExtension FileFormatExtension {
            get {
                return ((global::Garsatra.Infrastructure.Entities.FileFormatExtension)(this["FileFormatExtension"]));
            }
            set {
                this["FileFormatExtension"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropArea {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropArea"]));
            }
            set {
                this["Hotkey_CropArea"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropAreaAndUpload {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropAreaAndUpload"]));
            }
            set {
                this["Hotkey_CropAreaAndUpload"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropFrozenArea {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropFrozenArea"]));
            }
            set {
                this["Hotkey_CropFrozenArea"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropFullscreen {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropFullscreen"]));
            }
            set {
                this["Hotkey_CropFullscreen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropFullscreen10sec {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropFullscreen10sec"]));
            }
            set {
                this["Hotkey_CropFullscreen10sec"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_CropLastArea {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_CropLastArea"]));
            }
            set {
                this["Hotkey_CropLastArea"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_MFG {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_MFG"]));
            }
            set {
                this["Hotkey_MFG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_OpenEditor {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_OpenEditor"]));
            }
            set {
                this["Hotkey_OpenEditor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_OpenFromClipboard {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_OpenFromClipboard"]));
            }
            set {
                this["Hotkey_OpenFromClipboard"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<HotKeyGesture xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <Key>None</Key>\r\n  <Modifiers>None</Modifiers>\r\n</HotKeyGesture>")]
        public global::Garsatra.Infrastructure.Entities.HotKeyGesture Hotkey_ShowHideDropZone {
            get {
                return ((global::Garsatra.Infrastructure.Entities.HotKeyGesture)(this["Hotkey_ShowHideDropZone"]));
            }
            set {
                this["Hotkey_ShowHideDropZone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("11/11/1111 00:00:00")]
        public global::System.DateTime InstallDate {
            get {
                return ((global::System.DateTime)(this["InstallDate"]));
            }
            set {
                this["InstallDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAutoCopy {
            get {
                return ((bool)(this["IsAutoCopy"]));
            }
            set {
                this["IsAutoCopy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::System.Windows.MessageBoxResult IsDoNotShowAgain_MFG {
            get {
                return ((global::System.Windows.MessageBoxResult)(this["IsDoNotShowAgain_MFG"]));
            }
            set {
                this["IsDoNotShowAgain_MFG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsHideSuccessNotifications {
            get {
                return ((bool)(this["IsHideSuccessNotifications"]));
            }
            set {
                this["IsHideSuccessNotifications"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsOpenInBrowser {
            get {
                return ((bool)(this["IsOpenInBrowser"]));
            }
            set {
                this["IsOpenInBrowser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsRunAtStartup {
            get {
                return ((bool)(this["IsRunAtStartup"]));
            }
            set {
                this["IsRunAtStartup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsShortLinks {
            get {
                return ((bool)(this["IsShortLinks"]));
            }
            set {
                this["IsShortLinks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsShowDropzone {
            get {
                return ((bool)(this["IsShowDropzone"]));
            }
            set {
                this["IsShowDropzone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsShowHintOnAppStart {
            get {
                return ((bool)(this["IsShowHintOnAppStart"]));
            }
            set {
                this["IsShowHintOnAppStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsShowInContextMenu {
            get {
                return ((bool)(this["IsShowInContextMenu"]));
            }
            set {
                this["IsShowInContextMenu"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTLE {
            get {
                return ((bool)(this["IsTLE"]));
            }
            set {
                this["IsTLE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsUpgradeRequired {
            get {
                return ((bool)(this["IsUpgradeRequired"]));
            }
            set {
                this["IsUpgradeRequired"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("75")]
        public int JpegQuality {
            get {
                return ((int)(this["JpegQuality"]));
            }
            set {
                this["JpegQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[]")]
        public string LastUploadItems {
            get {
                return ((string)(this["LastUploadItems"]));
            }
            set {
                this["LastUploadItems"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MFG_OutputFolderPath {
            get {
                return ((string)(this["MFG_OutputFolderPath"]));
            }
            set {
                this["MFG_OutputFolderPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MaxLastUploadItemsCount {
            get {
                return ((int)(this["MaxLastUploadItemsCount"]));
            }
            set {
                this["MaxLastUploadItemsCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int MaxLoggerEntries {
            get {
                return ((int)(this["MaxLoggerEntries"]));
            }
            set {
                this["MaxLoggerEntries"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NotifCenterUuid {
            get {
                return ((string)(this["NotifCenterUuid"]));
            }
            set {
                this["NotifCenterUuid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("01/01/0001 00:00:00")]
        public global::System.DateTime NotifLastUpdate {
            get {
                return ((global::System.DateTime)(this["NotifLastUpdate"]));
            }
            set {
                this["NotifLastUpdate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[]")]
        public string NotificationsCollection {
            get {
                return ((string)(this["NotificationsCollection"]));
            }
            set {
                this["NotificationsCollection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NumberOfStarts {
            get {
                return ((int)(this["NumberOfStarts"]));
            }
            set {
                this["NumberOfStarts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Okta_AccessToken {
            get {
                return ((string)(this["Okta_AccessToken"]));
            }
            set {
                this["Okta_AccessToken"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Okta_RefreshToken {
            get {
                return ((string)(this["Okta_RefreshToken"]));
            }
            set {
                this["Okta_RefreshToken"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Print_IsFitPage {
            get {
                return ((bool)(this["Print_IsFitPage"]));
            }
            set {
                this["Print_IsFitPage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_Audio {
            get {
                return ((bool)(this["Record_Audio"]));
            }
            set {
                this["Record_Audio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_DoNotShowAudioAlert {
            get {
                return ((bool)(this["Record_DoNotShowAudioAlert"]));
            }
            set {
                this["Record_DoNotShowAudioAlert"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Empty")]
        public global::System.Windows.Rect Record_FramePos {
            get {
                return ((global::System.Windows.Rect)(this["Record_FramePos"]));
            }
            set {
                this["Record_FramePos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_Fullscreen {
            get {
                return ((bool)(this["Record_Fullscreen"]));
            }
            set {
                this["Record_Fullscreen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Record_HardwareEncodingEnabled {
            get {
                return ((bool)(this["Record_HardwareEncodingEnabled"]));
            }
            set {
                this["Record_HardwareEncodingEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_IsMp4FastStart {
            get {
                return ((bool)(this["Record_IsMp4FastStart"]));
            }
            set {
                this["Record_IsMp4FastStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_IsRecording {
            get {
                return ((bool)(this["Record_IsRecording"]));
            }
            set {
                this["Record_IsRecording"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Record_MP4 {
            get {
                return ((bool)(this["Record_MP4"]));
            }
            set {
                this["Record_MP4"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Record_NumberOfStarts {
            get {
                return ((int)(this["Record_NumberOfStarts"]));
            }
            set {
                this["Record_NumberOfStarts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Record_SelectedMonitor {
            get {
                return ((string)(this["Record_SelectedMonitor"]));
            }
            set {
                this["Record_SelectedMonitor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Record_SettingsAudioInput {
            get {
                return ((string)(this["Record_SettingsAudioInput"]));
            }
            set {
                this["Record_SettingsAudioInput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Record_SettingsAudioOutput {
            get {
                return ((string)(this["Record_SettingsAudioOutput"]));
            }
            set {
                this["Record_SettingsAudioOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_SettingsCaptureClicks {
            get {
                return ((bool)(this["Record_SettingsCaptureClicks"]));
            }
            set {
                this["Record_SettingsCaptureClicks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Record_SettingsCaptureCursor {
            get {
                return ((bool)(this["Record_SettingsCaptureCursor"]));
            }
            set {
                this["Record_SettingsCaptureCursor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Right")]
        public global::Garsatra.Infrastructure.Entities.SideBarPositions Record_SettingsDashPos {
            get {
                return ((global::Garsatra.Infrastructure.Entities.SideBarPositions)(this["Record_SettingsDashPos"]));
            }
            set {
                this["Record_SettingsDashPos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("High")]
        public global::Garsatra.Infrastructure.Entities.VideoFps Record_SettingsFPS {
            get {
                return ((global::Garsatra.Infrastructure.Entities.VideoFps)(this["Record_SettingsFPS"]));
            }
            set {
                this["Record_SettingsFPS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Record_SettingsMonitor {
            get {
                return ((int)(this["Record_SettingsMonitor"]));
            }
            set {
                this["Record_SettingsMonitor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Medium")]
        public global::Garsatra.Infrastructure.Entities.VideoQuality Record_SettingsQuality {
            get {
                return ((global::Garsatra.Infrastructure.Entities.VideoQuality)(this["Record_SettingsQuality"]));
            }
            set {
                this["Record_SettingsQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Pinned")]
        public global::Garsatra.Infrastructure.Entities.SideBarStates Record_SettingsToolPanelState {
            get {
                return ((global::Garsatra.Infrastructure.Entities.SideBarStates)(this["Record_SettingsToolPanelState"]));
            }
            set {
                this["Record_SettingsToolPanelState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Record_SettingsWebcam {
            get {
                return ((string)(this["Record_SettingsWebcam"]));
            }
            set {
                this["Record_SettingsWebcam"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Record_Webcam {
            get {
                return ((bool)(this["Record_Webcam"]));
            }
            set {
                this["Record_Webcam"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Empty")]
        public global::System.Windows.Rect Record_WebcamPos {
            get {
                return ((global::System.Windows.Rect)(this["Record_WebcamPos"]));
            }
            set {
                this["Record_WebcamPos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0,0,0,0")]
        public global::System.Windows.Int32Rect Screenshot_LastArea {
            get {
                return ((global::System.Windows.Int32Rect)(this["Screenshot_LastArea"]));
            }
            set {
                this["Screenshot_LastArea"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.ObjectModel.ObservableCollection<global::Garsatra.Infrastructure.Storages.ServiceStorage> ServicesCollection {
            get {
                return ((global::System.Collections.ObjectModel.ObservableCollection<global::Garsatra.Infrastructure.Storages.ServiceStorage>)(this["ServicesCollection"]));
            }
            set {
                this["ServicesCollection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Generic.List<string> SgsData {
            get {
                return ((global::System.Collections.Generic.List<string>)(this["SgsData"]));
            }
            set {
                this["SgsData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("06/20/1991 00:00:00")]
        public global::System.DateTime SgsDate {
            get {
                return ((global::System.DateTime)(this["SgsDate"]));
            }
            set {
                this["SgsDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::Garsatra.Infrastructure.Entities.SgsState SgsState {
            get {
                return ((global::Garsatra.Infrastructure.Entities.SgsState)(this["SgsState"]));
            }
            set {
                this["SgsState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("[]")]
        public string ShowedOtn {
            get {
                return ((string)(this["ShowedOtn"]));
            }
            set {
                this["ShowedOtn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Full")]
        public global::Garsatra.Infrastructure.Entities.SnippingToolMode SnippingToolMode {
            get {
                return ((global::Garsatra.Infrastructure.Entities.SnippingToolMode)(this["SnippingToolMode"]));
            }
            set {
                this["SnippingToolMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SoundNotificationAfterUpload {
            get {
                return ((bool)(this["SoundNotificationAfterUpload"]));
            }
            set {
                this["SoundNotificationAfterUpload"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VideoPreview_DontShowRerecordAlert {
            get {
                return ((bool)(this["VideoPreview_DontShowRerecordAlert"]));
            }
            set {
                this["VideoPreview_DontShowRerecordAlert"] = value;
            }
        }
    }
}
