/*
 * Keeps app-wide flags for the open menus, the editor, video preview and recording, sign-in and
 * update readiness. From these it derives three flags: idle, features available and need to login.
 * Setting an input flag raises ConditionChanged, whose handlers are wired in the static
 * constructor and recompute the derived flags, and the derived flags raise GarsatraStateChanged. A
 * change to any setting re-runs the features and login checks. Uploads and snips force idle to
 * false before it is recomputed, and subscribers get a null sender, so they must read the static
 * properties.
 */
using System;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.RecordVideo;
using Garsatra.Services.Storages.Core;
using Garsatra.Services.SnippingTool;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Static state holder for UI activity, recording, sign-in and server state. It raises
    /// GarsatraStateChanged when the derived flags change and ConditionChanged when an input flag
    /// changes.
    /// </summary>
    public class TriggersHelper
    {
        /// <summary>
        /// Starts as true in the static constructor, where it is written directly so that no event
        /// fires.
        /// </summary>
        private static bool _isGarsatraIdle;
        private static bool _isSettingsMenuActive;
        private static bool _isContextMenuActive;
        private static bool _isVideoPreviewActive;
        private static bool _isVideoRecordActive;
        private static bool _isEditorActive;
        private static bool _isVideoRecording;
        private static bool _isFeaturesAvailable;
        private static bool _isUserLoggedIn;
        private static bool _isUpdateReady;
        private static bool _isNeedToLogin;

        public static event EventHandler GarsatraStateChanged;

        /// <summary>
        /// Композиция для нескольких условий.
        /// </summary>
        public static event Action ConditionChanged;

        /// <summary>
        /// Cовмещенное условие для активности приложения.
        /// </summary>
        public static bool IsGarsatraIdle
        {
            get { return _isGarsatraIdle; }
            // The setter fires only on an actual change, and it re-runs CheckGarsatraState so
            // idleness is recomputed right after being forced false by an upload or snip.
            private set
            {
                if (_isGarsatraIdle != value)
                {
                    _isGarsatraIdle = value;
                    GarsatraStateChanged?.Invoke(null, EventArgs.Empty);
                    CheckGarsatraState();
                }
            }
        }
        
        /// <summary>
        /// Все фичи доступны
        /// </summary>
        public static bool IsFeaturesAvailable
        {
            get => _isFeaturesAvailable;
            // Unlike IsGarsatraIdle, this raises GarsatraStateChanged on every assignment, even
            // when the value does not change, so each settings change notifies subscribers.
            private set
            {
                _isFeaturesAvailable = value;
                GarsatraStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Нужно залогиниться
        /// </summary>
        public static bool IsNeedToLogin
        {
            get => _isNeedToLogin;
            set
            {
                _isNeedToLogin = value;
                GarsatraStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Залогинен.
        /// </summary>
        public static bool IsUserLoggedIn
        {
            get { return _isUserLoggedIn; }
            // Input flags raise ConditionChanged on every assignment, which re-runs the idle,
            // features and login checks in the order they were subscribed.
            set
            {
                _isUserLoggedIn = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Обновление готово, но не установлено.
        /// </summary>
        public static bool IsUpdateReady
        {
            get { return _isUpdateReady; }
            set
            {
                _isUpdateReady = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Меню настроек.
        /// </summary>
        public static bool IsSettingsMenuActive
        {
            get { return _isSettingsMenuActive; }
            set
            {
                _isSettingsMenuActive = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Контекстное меню приложения.
        /// </summary>
        public static bool IsContextMenuActive
        {
            get { return _isContextMenuActive; }
            set
            {
                _isContextMenuActive = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Превью видео.
        /// </summary>
        public static bool IsVideoPreviewActive
        {
            get { return _isVideoPreviewActive; }
            set
            {
                _isVideoPreviewActive = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Запись видео.
        /// </summary>
        public static bool IsVideoRecordActive
        {
            get { return _isVideoRecordActive; }
            set
            {
                _isVideoRecordActive = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Редактор.
        /// </summary>
        public static bool IsEditorActive
        {
            get { return _isEditorActive; }
            set
            {
                _isEditorActive = value;
                ConditionChanged?.Invoke();
            }
        }

        /// <summary>
        /// Идет запись видео.
        /// </summary>
        public static bool IsVideoRecording
        {
            get { return _isVideoRecording; }
            set
            {
                _isVideoRecording = value;
                ConditionChanged?.Invoke();
            }
        }

        static TriggersHelper()
        {
            _isGarsatraIdle = true;

            // Композиция условий public bool IsActive
            ConditionChanged += CheckGarsatraState;
            ConditionChanged += CheckFeaturesAvailability;
            ConditionChanged += CheckNeedToLogin;
            // Any settings property change, not only SgsState, re-evaluates feature availability
            // and the need to log in.
            Settings.Default.PropertyChanged += (sender, args) => CheckFeaturesAvailability();
            Settings.Default.PropertyChanged += (sender, args) => CheckNeedToLogin();
            // Регистрация отслеживаемых событий
            // Авторизация
            IsUserLoggedIn = !string.IsNullOrWhiteSpace(Properties.Garsatra.Default.Token);
            LoginManager.OnLoggedIn += (sender, args) => IsUserLoggedIn = true;
            LoginManager.OnLoggedOut += (sender, args) => IsUserLoggedIn = false;

            // Recording starts and stops on the shared RecordVideo instance flow into
            // IsVideoRecording through this handler.
            RecordVideo.GetInstance().PropertyChanged += OnRecordVideoPropChanged;

            // Загрузка скриншота
            UploadManager.OnUploading += () => IsGarsatraIdle = false;

            // Создание скриншота
            SnippingTool.OnSnipped += () => IsGarsatraIdle = false;
        }

        private static void OnRecordVideoPropChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsRecording changes are forwarded; the sender is cast to RecordVideo to read
            // the new value.
            if (e.PropertyName == nameof(RecordVideo.IsRecording))
            {
                IsVideoRecording = (sender as RecordVideo).IsRecording;
            }
        }

        private static void CheckGarsatraState()
        {
            // Idle needs every menu, the editor and the preview to be closed, and an open
            // recording window counts as busy only until recording starts. For example,
            // IsVideoRecordActive true with IsVideoRecording false gives false, and once
            // IsVideoRecording becomes true the result is true again.
            IsGarsatraIdle = !IsContextMenuActive && !IsEditorActive && !IsSettingsMenuActive && !IsVideoPreviewActive
                            && (!IsVideoRecordActive || IsVideoRecording);
        }
        private static void CheckFeaturesAvailability()
        {
            // Banned always disables features, LoginRequired disables them only while signed out,
            // and any other state enables them.
            IsFeaturesAvailable = Settings.Default.SgsState != SgsState.Banned
                                  && (Settings.Default.SgsState != SgsState.LoginRequired || IsUserLoggedIn);
        }
        private static void CheckNeedToLogin()
        {
            // True only when the server state is LoginRequired and no user is signed in, which in
            // that state is exactly the opposite of IsFeaturesAvailable.
            IsNeedToLogin = Settings.Default.SgsState == SgsState.LoginRequired && !IsUserLoggedIn;
        }
    }
}
