using System;

namespace Garsatra.Native
{
    /// <summary>The app's handlers for the editor's actions.</summary>
    public class Responders
    {
        public Action<EditorOutput> onEditorClose;
        public OnEditorPrintImage onPrintImage;
        public Func<string, bool> onOpenInExternalEditor;
        public OnEditorSaveImage onSaveImage;
        public OnEditorUploadImage onUploadImage;
        public OnEditorSecondScreenshot onEditorSecondScreenshot;
        public OnEditorShowSettingsWindow onShowSettingsWindow;
    }
}
