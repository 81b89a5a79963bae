// Stand-in for the native image editor window, which is not in this tree and is not rebuilt.
// It opens no window: each editor "closes" at once and hands its image back through onEditorClose.
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Garsatra.Native
{
    public static class Editor
    {
        private class Session
        {
            public string Title;
            public EditorInputProperties Input;
            public Responders Responders;
            public BitmapSource AdditionalImage;
        }

        private static readonly Dictionary<int, Session> Sessions = new Dictionary<int, Session>();
        private static int _lastIndex;

        public static bool IsGarsatraPublicUploadAllowed { get; private set; } = true;

        public static void SetAllowGarsatraPublicUpload(bool isAllowed)
        {
            IsGarsatraPublicUploadAllowed = isAllowed;
        }

        public static int ShowEditor(BitmapSource image, string externalEditorPath, string title, byte[] font, byte[] fallbackFont,
                                     EditorLanguage language, bool closeOnShareOrSave, bool isPng, EditorInputProperties input,
                                     Responders responders, AreaAdvising advising)
        {
            var index = ++_lastIndex;
            Sessions[index] = new Session { Title = title, Input = input, Responders = responders };
            NativeMain.Logger?.Log(NativeLogLevel.Info, "Editor " + index + " opened: " + title);
            Close(index, image);
            return index;
        }

        public static void SetAdditionalImage(int index, BitmapSource image)
        {
            if (Sessions.TryGetValue(index, out var session))
                session.AdditionalImage = image;
        }

        public static void ShowEditorAfterCrop(int index)
        {
            if (Sessions.TryGetValue(index, out var session) && session.AdditionalImage != null)
                Close(index, session.AdditionalImage);
        }

        private static void Close(int index, BitmapSource image)
        {
            var session = Sessions[index];
            var input = session.Input ?? new EditorInputProperties();
            session.Responders?.onEditorClose?.Invoke(new EditorOutput
            {
                shapeColor = input.shapeColor,
                hasShadow = input.hasShadow,
                lineWidth = input.lineWidth,
                wholeImageShadow = input.wholeImageShadow,
                lastUsedTool = input.lastUsedTool,
                lastImage = image,
                imageTitle = session.Title
            });
        }
    }
}
