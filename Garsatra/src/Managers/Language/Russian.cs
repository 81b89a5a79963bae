/*
 * Builds a lookup table from each Phrases key to its Russian user-interface text, covering menus,
 * editor tools and hints, settings pages, notifications, login, upload limits, video recording and
 * message-box buttons. A single static method creates a fresh dictionary on every call, fills it
 * from one collection initializer, then adds one more entry whose text depends on a user setting
 * read at that moment. The finished dictionary goes back to the caller, which looks up strings by
 * key. Several values are format templates, markup fragments or tab-aligned menu labels, so the
 * code that shows them has to supply arguments or render markup.
 */
using System.Collections.Generic;
using Garsatra.Properties;
using System.Resources;

namespace Garsatra.Managers.Language
{
    /// <summary>
    /// Static holder with no fields and no shared state, so every call to its single method works
    /// alone and needs no setup or call order.
    /// </summary>
    public static class Russian
    {
        /// <summary>
        /// Returns a new dictionary on every call, so a caller can change or keep its copy without
        /// affecting any other call. How the result gets its entries: the collection initializer
        /// adds the fixed Russian strings one by one, then the method reads the dropzone setting
        /// and adds the combined show/hide label. Because that last entry is worked out when the
        /// method runs, the dictionary holds whatever the setting was at that moment. Calling the
        /// method again is the only way this code refreshes that label.
        /// </summary>
        public static Dictionary<Phrases, string> GetDictionary()
        {
            // The collection initializer calls Add once per entry, so a repeated Phrases key
            // throws ArgumentException when the method runs, not at compile time. Every key must
            // appear only once, including the key added after this block. Values are not plain
            // labels throughout. Some carry {0}/{1} placeholders for string.Format, and one
            // template uses {1} before {0}. Others use \n or \r\n line breaks, \t padding before a
            // shortcut in menu text, or <b> and <a href> markup. The ApiErrorCodeLanguage value is
            // a short language code rather than a sentence.
            Dictionary<Phrases, string> phrases = new Dictionary<Phrases, string>
            {

                { Phrases.MenuShowEditorFromClipboard, "Открыть из буфера обмена" },
                { Phrases.MenuShowEditorFromClipboardError, "Изображение не найдено" },
                { Phrases.ApiErrorCodeLanguage, "ru" },
                { Phrases.ApiError, "Ошибка API: " },

                { Phrases.Menu_KeyboardShortcuts, "Горячие клавиши" },

                { Phrases.Editor_LineType, "Тип линии" },
                { Phrases.Editor_Dashed, "Пунктирная" },
                { Phrases.Editor_Solid, "Сплошная" },
                { Phrases.Editor_AddShadowStroke, "Добавить тень и обводку" },
                { Phrases.Editor_Undo, "Отменить" },
                { Phrases.Editor_UndoAll, "Очистить" },                              
                { Phrases.Editor_Save, "Сохранить" },
                { Phrases.Editor_Upload, "Загрузить" },
                { Phrases.Editor_DragMe, "Потяни меня" },
                { Phrases.Editor_ImageCopiedToClipboard, "Изображение скопировано в буфер" },
                { Phrases.Editor_Print, "Печать" },
                { Phrases.Editor_CopyToClipboard, "Копировать рисунок в буфер\tCtrl+C" },
                { Phrases.Editor_AddShadowToImage, "Добавить тень к рисунку\t\tCtrl+T" },
                { Phrases.Editor_RemoveShadowFromImage, "Убрать тень у рисунка\t\tCtrl+T" },
                { Phrases.Editor_Crop_Square, "Квадрат" },
                
                { Phrases.Editor_Hint_Arrow_Title, "Стрелка" },
                { Phrases.Editor_Hint_Arrow_Text, "Зажмите Shift и рисуйте под углом 45°\nЗажмите Alt и рисуйте от головы к хвосту" },                
                { Phrases.Editor_Hint_Rect_Title, "Прямоугольник" },
                { Phrases.Editor_Hint_Rect_Text, "Зажмите Shift и рисуйте квадрат\nЗажмите Alt и рисуйте закрашенный прямоугольник" },
                { Phrases.Editor_Hint_Line_Title, "Отрезок" },
                { Phrases.Editor_Hint_Line_Text, "Зажмите Shift и рисуйте под углом 45°" },
                { Phrases.Editor_Hint_Oval_Title, "Эллипс" },
                { Phrases.Editor_Hint_Oval_Text, "Зажмите Shift и рисуйте круг\nЗажмите Alt и рисуйте закрашенный эллипс" },
                { Phrases.Editor_Hint_FreePen_Title, "Кисть" },
                { Phrases.Editor_Hint_FreePen_Text, "Зажмите Alt и рисуйте маркером-выделителем" },
                { Phrases.Editor_Hint_Text_Title, "Текст" },
                { Phrases.Editor_Hint_Text_Text, "" },
                { Phrases.Editor_Hint_Bubble_Title, "Стрелка с текстом" },
                { Phrases.Editor_Hint_Bubble_Text, "Зажмите Shift и рисуйте под углом 45°\nЗажмите Alt и рисуйте от головы к хвосту" },
                { Phrases.Editor_Hint_Blur_Title, "Размытие" },
                { Phrases.Editor_Hint_Blur_Text, "Зажмите Shift и размывайте квадрат" },
                { Phrases.Editor_Hint_Crop_Title, "Обрезать" },
                { Phrases.Editor_Hint_Crop_Text, "" },
                { Phrases.Editor_Hint_Resize_Title, "Изменить размер" },
                { Phrases.Editor_Hint_Resize_Text, "" },
                
                { Phrases.Editor_Upload_Warning_Caption, "Предупреждение" },
                { Phrases.Editor_Upload_Warning_Text, "Вы уверены, что хотите загрузить файл в {0}?" },
                
                { Phrases.About_BestChoice, "Лучшее средство для скриншотов" },
                { Phrases.About_Version, "Версия" },
                { Phrases.About_Title, "О программе" },
                { Phrases.About_Searching, "Поиск обновлений..." },
                { Phrases.About_CannotCheck, "Не удалось проверить обновление" },
                { Phrases.About_IsActual, "Вы используете последнюю версию Garsatra" },
                { Phrases.About_ProgramFound, "Обновление было загружено.\nНажмите на кнопку, чтобы установить его" },
                { Phrases.About_DLLSetUp, "Новая версия программы уже загружена.\nНажмите на кнопку, чтобы перезапустить приложение" },
                { Phrases.About_Restart, "Перезапустить приложение" },
                { Phrases.About_Update, "Установить обновление" },
                { Phrases.About_ThirdParty, "Сторонние компоненты" },
                { Phrases.About_ChangeLog, "Легенда" },

                { Phrases.Main_AskAddToWinContextMenu, "Добавить опцию загрузки в контекстное меню?" },
                { Phrases.Main_AskRunAtStartup, "Запускать Garsatra при старте Windows?" },
                { Phrases.Main_StartupBalloonMain, "Щелкните по иконке, чтобы открыть меню." },
                { Phrases.Main_StartupBalloonCrop, "\n{0} - снимок области экрана" },
                { Phrases.Main_StartupBalloonFull, "\n{0} - снимок всего экрана" },
                
                { Phrases.Main_GarsatraHereTitle, "Garsatra здесь" },
                { Phrases.Main_GarsatraHereMessage, "Приложение Garsatra уже запущено" },

                { Phrases.Feedback_ThankYou, "Спасибо за отзыв" },
                { Phrases.Feedback_FailedToSendFeedback, "Не удалось отправить отзыв" },

                { Phrases.Image_SavedInFile, "Изображение сохранено" },
                { Phrases.Image_DefaultName, "Снимок" },
                { Phrases.Image_Desktop, "Рабочий стол" },
                
                { Phrases.Login_SuccessfulLogin, "Вы успешно вошли под именем {0}" },
                { Phrases.Login_Fail, "Вы не авторизованы" },
                { Phrases.Login_SuccessfulLoginServices, "Вы успешно вошли в {1} под именем {0}" },
                { Phrases.Login_FailServices, "Вы не авторизованы в {0}" },

                { Phrases.LoginWindow_Title, "Вход в Garsatra" },
                { Phrases.LoginWindow_Welcome, "Добро пожаловать в Garsatra" },
                { Phrases.LoginWindow_EmailHint, "Email" },
                { Phrases.LoginWindow_PasswordHint, "Пароль" },
                { Phrases.LoginWindow_WrongPassword, "Неверный email или пароль" },
                { Phrases.LoginWindow_NewUser, "Новый пользователь?"},
                { Phrases.LoginWindow_CreateAccount, "Регистрация"},
                { Phrases.LoginWindow_Forgot, "Забыли пароль?"},
                { Phrases.LoginWindow_LoginButton, "Войти" },
                { Phrases.LoginWindow_LoginFacebookButton, "Вход через Facebook" },
                { Phrases.LoginWindow_LoginGoogleButton, "Вход через Google" },

                {Phrases.UserCheck_LargeFile, "Слишком большой файл"},
                {Phrases.UserCheck_WrongExtension, "Раcширение файла не поддерживается"},
                { Phrases.UserCheck_NoStorageSpace, "Достигнут лимит хранилища" },
                { Phrases.UserCheck_LimitFiles, "Достигнут лимит количества загрузок" },
                { Phrases.UserCheck_NoAcc, "Уведомление" },
                { Phrases.UserCheck_NoAccText, "Создайте аккаунт Garsatra, чтобы пользоваться вашим облачным хранилищем." },
                { Phrases.UserCheck_ThirdParty, "Ограничение по тарифу" },
                { Phrases.UserCheck_ThirdPartyText, "Вы используете Free Plan, который позволяет только проверить соединение с другими сервисами. Улучшите свой тариф или используйте хранилище Garsatra." },
                { Phrases.UserCheck_LargeFileText, "Уменьшите размер файла или улучшите свой аккаунт." },
                { Phrases.UserCheck_NoStorageSpaceText, "Удалите лишние файлы или улучшите свой аккаунт." },
                { Phrases.UserCheck_WrongExtensionText, "Используйте PNG, JPG, MP4, MOV, GIF, WebM, WebP или улучшите свой аккаунт." },
                { Phrases.UserCheck_LimitFilesText, "Улучшите свой аккаунт." },
                {Phrases.UserCheck_AccountBanned, "Аккаунт заблокирован"},
                {Phrases.UserCheck_AccountBannedText, "Ваш аккаунт заблокирован за нарушение <a href=\"https://service.example/tos\" target=\"_black\">Правил сервиса</a> Garsatra. Обратитесь в службу поддержки — <a href=\"mailto:support@service.example\">support@service.example</a>, чтобы мы могли вам помочь."},
                { Phrases.UserCheck_Subscription, "Подписка" },
                {Phrases.UserCheck_SubscriptionText,"Дата следующего продления подписки."},
                { Phrases.UserCheck_DetailsButton, "Облако" },
                { Phrases.UserCheck_UpgradeButton, "Улучшить" },
                {Phrases.UserCheck_TermsOfUsage,"Используя Garsatra вы соглашаетесь с <a href=\"https://service.example/privacy\" target=\"_black\">Правилами</a> и <a href=\"https://service.example/tos\" target=\"_black\">Политикой</a> сервиса" },

                
                {Phrases.FreePlan_Text1, "Free Plan позволяет только тестировать соединение."},
                {Phrases.FreePlan_Text2, "план, чтобы получить доступ к сервису."},
                {Phrases.FreePlan_Hyperlink, "Улучшите"},
                
                { Phrases.Notify_ImageLoading, "Загрузка" },
                { Phrases.Notify_ColorCopied, "Цвет #{0}\nскопирован в буфер" },
                { Phrases.Notify_ImageUploaded, "Изображение загружено" },
                { Phrases.Notify_LinkCopied, "Ссылка скопирована в буфер" },
                { Phrases.Notify_YouHaveToLogIn, "Вам нужно войти" },
                { Phrases.Notify_CheckAuthData, "Проверьте введенные данные для авторизации" },
                { Phrases.Notify_ImageNotLoaded, "Изображение не было загружено" },
                { Phrases.Notify_CantConnect, "Не удается соединиться с сервером" },
                { Phrases.Notify_FolderDoesntExist, "Не найдена папка для сохранения по умолчанию" },
                { Phrases.Notify_FailStartupAdd, "Не удалось добавить приложение в автозапуск Windows" },
                { Phrases.Notify_FailStartupRemove, "Не удалось удалить приложение из автозапуска Windows" },
                { Phrases.Notify_CantNavigate, "Не удалось перейти по ссылке" },
                { Phrases.Notify_FailScreenshot, "Не удалось сделать скриншот" },                
                { Phrases.Notify_FailResnap, "Не удалось загрузить изображение" },
                { Phrases.Notify_FailResnapFileSize, "Слишком большой размер файла, скачивание прервано" },
                { Phrases.Notify_FailOpen, "Не удалось открыть файл" },
                { Phrases.Notify_FailShowGarsatra, "Изображение не найдено" },
                { Phrases.Notify_FileUploadSuccess, "Файл загружен" },
                { Phrases.Notify_FileUploadFail, "Не удалось загрузить файл" },
                { Phrases.Notify_FileUploadCancel, "Загрузка отменена" },
                { Phrases.Translation_CantCopyLink, "Не удалось скопировать ссылку" },
                { Phrases.Notify_VideoUploaded, "Видео загружено" },
                { Phrases.Notify_VideoUploadFail, "Не удалось загрузить видео" },
                { Phrases.Notify_FailDownloadFile, "Не удалось загрузить файл" },
                { Phrases.Notify_SucceededDownloadFile, "Файл загружен" },
                { Phrases.Notify_FailListS3Buckets, "Не удалось загрузить список с S3" },
                { Phrases.Notify_WrongS3Bucket, "Ваши настройки AWS S3 неверны или bucket не существует" },
                { Phrases.Notify_ListS3BucketsUpdated, "Cписок с S3 обновлен" },
                { Phrases.Notify_CantCopyLink, "Не удалось скопировать ссылку в буфер обмена" },
                { Phrases.Notify_CantShortenLink, "Не удалось сократить ссылку" },
                { Phrases.Notify_PreparingFiles, "Подготавливаю файлы" },
                { Phrases.Notify_ImageCopiedToTheClipboard, "Изображение скопировано в буфер"},
                { Phrases.Notify_FailedOnCopyImageToClipboard, "Не удалось скопировать изображение в буфер"},
                { Phrases.Notify_FailedToLoadImage, "Не удалось загрузить изображение"},

                { Phrases.Crop_MagnifierHint, "Щелкните, чтобы снять окно\nНажмите и потяните, чтобы снять область экрана\nAlt - снять с задержкой\nCtrl+C - копирование цвета" },
                { Phrases.Crop_MagnifierHintNew, "<b>Щелкните</b>, чтобы снять окно\n<b>Нажмите и потяните</b>, чтобы снять область экрана\n<b>Alt</b> - снять с задержкой\n<b>Ctrl</b> - запись видео\n<b>Ctrl+C</b> - копирование цвета\nУдерживайте <b>Пробел</b> для перемещения области" },
                { Phrases.Crop_MagnifierHintFrozen, "Щелкните, чтобы снять окно\nНажмите и потяните, чтобы снять область экрана\nCtrl+C - копирование цвета" },
                { Phrases.Crop_MagnifierHintFrozenNew, "<b>Щелкните</b>, чтобы снять окно\n<b>Нажмите и потяните</b>, чтобы снять область экрана\n<b>Ctrl</b> - запись видео\n<b>Ctrl+C</b> - копирование цвета\nУдерживайте <b>Пробел</b> для перемещения области" },
                
                { Phrases.Settings_Title, "Настройки" },
                { Phrases.Settings_GeneralTitle, "Основные" },
                { Phrases.Settings_AdvancedTitle, "Расширенные" },
                { Phrases.Settings_HotkeysTitle, "Горячие клавиши" },
                { Phrases.Settings_AccountTitle, "Аккаунт" },
                { Phrases.Settings_FeedbackTitle, "Отзыв" },
                
                { Phrases.Settings_JpegQuality, "Качество JPEG" },
                { Phrases.Settings_AlwaysSaveScreenshotsToFolder, "Автосохранение после снятия скриншота" },
                { Phrases.Settings_AlwaysSaveFromEditorToFolder, "Всегда сохранять из редактора в папку" },
                { Phrases.Settings_OutputFolder, "Папка назначения" },

                { Phrases.Settings_AfterScreenshot, "После скриншота:" },
                { Phrases.Settings_AfterUpload_DoNotCopyLink, "Не копировать ссылку" },
                { Phrases.Settings_AfterUpload_CopyLinkToSite, "Скопировать ссылку на сайт" },
                { Phrases.Settings_AfterUpload_CopyLinkToFile, "Скопировать ссылку на изображение" },
                { Phrases.Settings_AfterUpload_CopyImageToClipbooard, "Скопировать изображение в буфер обмена" },
                { Phrases.Settings_ShortLinks, "Короткие ссылки" },
                
                { Phrases.Settings_OpenEditor, "Открыть редактор Garsatra" },
                { Phrases.Settings_SaveScreenshot, "Сохранить изображение" },
                { Phrases.Settings_UploadScreenshot, "Загрузить изображение" },
                { Phrases.Settings_CloseAfterUpload, "Закрывать редактор после загрузки или сохранения" },
                { Phrases.Settings_AfterUpload, "После загрузки:" },
                { Phrases.Settings_AfterUploadCopyLink, "Скопировать ссылку в буфер" },
                { Phrases.Settings_AfterUploadOpenInBrowser, "Открыть в браузере" },
                
                { Phrases.Settings_LaunchAtStartup, "Запускать при старте Windows" },
                { Phrases.Settings_HintAtStart, "Показывать уведомление при запуске" },
                {Phrases.Settings_Language, "Язык"},
                {Phrases.Settings_RepeatedClick, "Повторный запуск:"},
                {Phrases.Settings_ShowNotification, "Показать уведомление"},
                {Phrases.Settings_StartCrop, "Снимок области экрана"},
                { Phrases.Settings_MakeFullscreenShot, "Снимок всего экрана" },

                { Phrases.Settings_LeaveMessage, "Оставьте сообщение нашей команде поддержки:" },
                { Phrases.Settings_AttachLogs, "Прикрепить логи" },
                { Phrases.Settings_SendButton, "Отправить" },
                { Phrases.Settings_FeedbackEmail, "Ваш e-mail для ответа" },
                { Phrases.SettingsFeedbackHint, "Оставьте свой отзыв, вопрос или предложение по улучшению Garsatra…" },
                { Phrases.SettingsFeedbackEmailHint, "Email" },
                { Phrases.Settings_SpecifyEmail, "Пожалуйста, укажите свой e-mail" },
                
                { Phrases.Settings_PressNewHotkey, "Нажмите новую комбинацию клавиш\nили ESC для отмены" },
                { Phrases.Settings_CroppedShot, "Снимок области экрана" },
                { Phrases.Settings_CaptureLastArea, "Снимок последней области" },
                { Phrases.Settings_FullShot, "Снимок всего экрана" },
                { Phrases.Settings_CroppedNUploadShot, "Снимок области + загрузка" },

                { Phrases.Settings_ChangeButton, "Изменить" },

                { Phrases.Settings_YouAreLoggedAs, "Никнейм:" },
                { Phrases.Settings_AccountEmail, "Почта:" },                
                { Phrases.Settings_LoginButton, "Войти" },
                { Phrases.Settings_LogoutButton, "Выйти" },
                { Phrases.Settings_SaveFolderButton, "Сохранить" },
                { Phrases.Settings_EditFolderButton, "Редактировать" },
                { Phrases.Settings_YouNeedLogin, "Чтобы загружать изображения,\nвам необходимо авторизоваться" },

                { Phrases.Settings_SaveInFormat, "Сохранять в" },
                { Phrases.Settings_FormatJPG, "формате JPG" },
                { Phrases.Settings_FormatPNG, "формате PNG" },
                
                { Phrases.Settings_ProxySettings, "Настройки прокси" },
                { Phrases.Settings_Host, "Хост" },
                { Phrases.Settings_Port, "Порт" },
                { Phrases.Settings_User, "Пользователь" },
                { Phrases.Settings_Password, "Пароль" },
                
                { Phrases.Settings_Or, "или" },
                { Phrases.Settings_Folder, "Папка" },
                { Phrases.Settings_BaseURL, "Базовый URL" },
                { Phrases.Settings_OverwriteExisted, "Перезаписывать файлы" },
                { Phrases.Settings_PassiveMode, "Пассивный режим" },
                { Phrases.Settings_TestConnection, "Тест соединения" },
                { Phrases.Settings_TestConnectionSuccess, "Попытка соединения успешна" },
                { Phrases.Settings_TestConnectionFail, "Попытка соединения неудачна" },
                { Phrases.Settings_NameFormat, "Шаблон имени файла" },
                { Phrases.Settings_TypeText, "Вводите текст здесь" },
                { Phrases.Settings_WindowTitle, "Заголовок окна" },
                { Phrases.Settings_RandomSymbols, "10 случайных букв и цифр" },
                { Phrases.Settings_ByDefault, "По умолчанию" },
                { Phrases.Settings_AppendDate, "Дата и время" },
                { Phrases.Settings_AppearanceTitle, "Интерфейс" },

                { Phrases.Settings_CropShowHint, "Показывать подсказку" },
                { Phrases.Settings_CropShowMagnifier, "Показывать лупу" },
                { Phrases.Settings_CropOutlineWindows, "Выделять окно под курсором" },
                { Phrases.Settings_CropMode, "Режим снимка области" },
                { Phrases.Settings_CropModeLight, "Быстрый" },
                { Phrases.Settings_CropModeCommon, "Обычный" },
                { Phrases.Settings_InCropMode, "При выборе области:" },

                { Phrases.Settings_ExternalEditor, "Внешний редактор:" },
                { Phrases.Settings_OpenInExternalEditor, "Открыть во внешнем редакторе" },
                { Phrases.Settings_AddCustomEditor, "Добавить" },

                { Phrases.Settings_OnlyToClipboard, "Скопировать в буфер обмена" },

                { Phrases.Settings_Full10KeyText, "Снимок экрана через 5 сек" },
                { Phrases.Settings_OpenFromClipboardKeyText, "Открыть из буфера обмена" },
                { Phrases.Settings_DropzoneKeyText, "Показать/скрыть дропзону" },
                { Phrases.Settings_ShowEditorText, "Открыть последнее изображение" },
                { Phrases.Settings_CloseEditorText, "Закрыть редактор" },
                
                {Phrases.Button_Cancel, "Отмена" },

                { Phrases.Settings_S3AccessKey, "Access Key ID" },
                { Phrases.Settings_S3SecretKey, "Secret Access Key" },
                { Phrases.Settings_S3Bucket, "Bucket" },
                { Phrases.Settings_S3Refresh, "Обновить" },
                { Phrases.Settings_S3Path, "Путь" },
                { Phrases.Settings_S3NeedHelp, "Нужна помощь?"},

                { Phrases.Settings_WatchGames, "Следить за OpenGL-приложениями" },
                { Phrases.Settings_SaveGameShotsPath, "Скриншоты из игр:" },
                { Phrases.Settings_FilenameTemplateDescription, "%Y — 4 цифры года, %y — 2 цифры года, %m — месяц, %d — день, %H — час, %M — минуты, %S — секунды, %W — заголовок окна, %R — 5 случайных букв или цифр, %s - Unix время" },
                { Phrases.Settings_PrivitixGamesLink, "Ярлык \"Garsatra для игр\" на рабочем столе" },
                { Phrases.Settings_MFGKey, "Сделать снимок в игре" },
                { Phrases.Settings_RSAKey, "Ключ RSA..." },
                { Phrases.Settings_DelRSAKey, "Удалить ключ" },
                { Phrases.Settings_WrongRSAKey, "Формат RSA-ключа не поддерживается" },
                { Phrases.Settings_WrongRSAKeyPassword, "Неверный пароль" },
                { Phrases.Settings_WrongRSAKeyPath, "Неверный путь RSA-ключа" },
                { Phrases.Settings_PassPhrase, "Введите пароль ключа" },

                {Phrases.Settings_ShowItemInExplorer,"Добавить в контекстное меню"},
                {Phrases.Settings_SecondLaunchHint,"Нажмите на иконку приложения повторно"},
                {Phrases.Settings_FrozenShot, "Снимок застывшей области"},
                {Phrases.Dropbox_IsPublicLinks, "Публичные ссылки" },

                {Phrases.File_SpecifyCorrectName, "Пожалуйста, укажите правильное имя файла" },

                {Phrases.Update_NewReadyTitle, "Обновление Garsatra"},
                {Phrases.Update_NewReadyMessage, "Обновление уже загружено.\nЩелкните по этому сообщению, чтобы установить его"},
                {Phrases.Update_FailWhenDownloading, "Ошибка при загрузке обновлений" },

                { Phrases.Menu_Cropped, "Снимок области экрана" },
                { Phrases.Menu_Full, "Снимок всего экрана" },
                { Phrases.Menu_CaptureSubitem, "Снимок" },               
                { Phrases.Menu_CaptureSubitem_Fullscreen10, "всего экрана через 10 секунд" },
                { Phrases.Menu_CaptureWebcam, "с вебкамеры" },
                { Phrases.Menu_CaptureSubitem_Menu, "меню" },
                { Phrases.Menu_Open, "Открыть изображение..." },
                { Phrases.Menu_Show, "Открыть последнее изображение" },
                { Phrases.Menu_Settings, "Настройки..." },
                { Phrases.Menu_MySnapshots, "Мое онлайн-хранилище" },
                { Phrases.Menu_AboutGarsatra, "О программе" },
                {Phrases.SettingsWindow_Button_Reset, "Сбросить настройки"},
                { Phrases.Menu_Feedback, "Обратная связь..." },
                { Phrases.Menu_StreamVideo, "Записать видео" },
                { Phrases.Menu_Quit, "Выход" },
                { Phrases.Menu_Webcam, "Веб-камера" },
                { Phrases.Menu_HideDropzone, "Скрыть дропзону" },
                { Phrases.Menu_ShowDropzone, "Показать дропзону" },
                { Phrases.Menu_UploadFile, "Загрузить файл..." },
                { Phrases.Menu_CancelUploadFile, "Отменить загрузку" },
                { Phrases.Menu_LatestUploads, "Последние загрузки" },
                { Phrases.Menu_GarsatraStorage, "Хранилище Garsatra..." },                
                { Phrases.Menu_LatestGarsatra, "в Garsatra" },
                { Phrases.Menu_LatestSFTP, "на SFTP" },
                { Phrases.Menu_LatestFTP, "на FTP" },
                { Phrases.Menu_LatestWebDAV, "через WebDAV" },
                { Phrases.Menu_LatestAmazonS3, "на Amazon S3" },
                { Phrases.Menu_LatestGoogleDrive, "в Google Drive" },
                { Phrases.Menu_LatestUpload, "Загружено" },
                { Phrases.Menu_Sub_OpenEditor, "Открыть в редакторе" },
                { Phrases.Menu_Sub_GoToUrl, "Перейти по ссылке" },
                { Phrases.Menu_Sub_CopyLink, "Скопировать ссылку" },
                { Phrases.Menu_Sub_CopyShortLink, "Скопировать короткую ссылку" },

                { Phrases.Proxy_Title, "Настройки прокси-сервера" },
                { Phrases.Proxy_Server, "Прокси-серверу" },
                { Phrases.Proxy_Request, "могут быть необходимы логин и пароль."},
                { Phrases.Proxy_Name, "Логин" },
                { Phrases.Proxy_Password, "Пароль" },
                { Phrases.Proxy_CancelButton, "Отмена" },
                { Phrases.Proxy_DoNotUseProxy, "Не использовать прокси-сервер" },
                { Phrases.Proxy_Host, "Хост" },
                { Phrases.Proxy_Port, "Порт" },
                {Phrases.Settings_DefaultProxy, "Использовать настройки прокси сервера по умолчанию"},
                {Phrases.Settings_CustomProxy, "Использовать собственные настройки прокси сервера"},

                {Phrases.Resize_PreserveProportions, "Сохранять пропорции"},

                { Phrases.Folder_Unsorted, "Неразобранное" },
                
                { Phrases.Print_Title, "Печать" },
                { Phrases.Print_Portrait, "Книжная" },
                { Phrases.Print_Landscape, "Альбомная" },
                { Phrases.Print_Copies, "Копий" },
                { Phrases.Print_CancelButton, "Отмена" },
                { Phrases.Print_FitWidth, "Выровнять по странице" },

                { Phrases.Translation_OffAir, "Нет трансляции" },
                { Phrases.Translation_OnAir, "Идет трансляция" },
                { Phrases.Translation_WindowTitle, "Управление трансляцией" },
                { Phrases.Translation_Interrupted, "Трансляция прервана" },
                { Phrases.Translation_Started, "Трансляция началась" },
                { Phrases.Translation_LinkCopied, "Ссылка скопирована в буфер" },
                { Phrases.Translation_CantStart, "Не удалось начать трансляцию" },

                { Phrases.Webcam_Title, "Снимок с вебкамеры" },
                { Phrases.Webcam_Doyoulikeit, "Вам нравится?" },
                { Phrases.Webcam_Filename, "С вебкамеры" },

                { Phrases.SelectApp_Name, "Название" },
                { Phrases.SelectApp_Command, "Команда" },
                { Phrases.SelectApp_OK, "OK" },
                { Phrases.SelectApp_Cancel, "Отмена" },
                { Phrases.SelectApp_Title, "Добавление внешнего редактора" },
                { Phrases.SelectApp_Add, "Добавить приложение..." },
                { Phrases.DropZone_MenuTitle, "Область приема файлов Garsatra" },
                
                {Phrases.FolderList_Folders,"ПАПКИ"},
                {Phrases.FolderList_Share,"ОТПРАВИТЬ В"},

                { Phrases.Editor_Share, "Поделиться" },

                { Phrases.Translation_Rec, "Запись" },
                { Phrases.Translation_Stream, "Трансляция" },
                { Phrases.Translation_CopyLink, "Скопировать ссылку" },

                { Phrases.ShareWindow_UploadToGarsatra, "Загрузить на Garsatra" },
                { Phrases.UploadDialog_Title, "Загрузить файл" },

                { Phrases.RVideo_TitleWindow, "Записанное видео" },

                { Phrases.RVideo_VideoRecorded, "Видео записано" },
                { Phrases.RVideo_Save, "Сохранить" },
                { Phrases.RVideo_Upload, "Загрузить" },
                { Phrases.RVideo_Share, "Поделиться" },
                { Phrases.RVideo_Title, "Название" },
                { Phrases.RVideo_Description, "Описание" },
                { Phrases.RVideo_Privacy, "Доступ" },
                { Phrases.RVideo_public, "публичный" },
                { Phrases.RVideo_unlisted, "по ссылке" },
                { Phrases.RVideo_private, "приватный" },
                { Phrases.RVideo_Category, "Категория" },
                { Phrases.RVideo_Tags, "Теги" },

                { Phrases.RVideo_UploadToYoutube, "Загрузить на Youtube" },
                { Phrases.RVideo_FileSaved, "Видеофайл сохранен" },
                { Phrases.RVideo_WithoutSound, "Видео будет записано без звука. Продолжить?" },

                { Phrases.MessageBoxEx_DoNotAskAgain, "Больше не спрашивать" },
                { Phrases.MessageBoxEx_DoNotShowAgain, "Больше не показывать" },
                { Phrases.MessageBoxEx_Button_Ok, "ОК" },
                { Phrases.MessageBoxEx_Button_Yes, "Да" },
                { Phrases.MessageBoxEx_Button_No, "Нет" },
                { Phrases.MessageBoxEx_Button_Cancel, "Отмена" },

                { Phrases.Perm_AskCode, "Пожалуйста, введите код, полученный в браузере" },

                { Phrases.NoWebcam, "Не удалось подключиться к веб-камере" },
                { Phrases.TaskFail, "Не удалось выполнить задачу" },
                { Phrases.ElevationFail, "Не удалось получить права администратора" },

                { Phrases.Streaming_AskInstallCodecs, "Для записи видео нужны дополнительные библиотеки.\nХотите установить их прямо сейчас?" },

                { Phrases.InsCodecs_Title, "Установка библиотек для записи видео" },
                { Phrases.InsCodecs_Downloading, "Загрузка библиотек" },
                { Phrases.InsCodecs_Installing, "Установка библиотек" },
                { Phrases.InsCodecs_OK, "Библиотеки успешно установлены. Теперь можно закрыть это окно" },
                { Phrases.InsCodecs_Fail, "Не удается установить библиотеки.\nПожалуйста, установите самую последнюю версию с https://service.example" },
                { Phrases.InsCodecs_Close, "Закрыть" },

                {Phrases.Dropzone_HideTooltip1, "Область приема файлов скрыта" },
                {Phrases.Dropzone_HideTooltip2, "\r\nЧтобы показать ее снова, нажмите {0}."},

                {Phrases.VideoDir_Letters,"Путь\n{0}\nсодержит недопустимые символы.\n\nПуть не должен содержать русских букв или специальных символов, например: C:\\Temp"},
                {Phrases.VideoDir_NoRecord,"Не удается записать в эту папку"},
                {Phrases.VideoDir_Title,"Папка для хранения записываемого видео"},
                
                { Phrases.Games_PressKeyToTakeShot, "нажмите {0}, чтобы сделать снимок игры" },
                { Phrases.Games_ShotTaken, "снимок сделан" },
                { Phrases.Games_WindowTitle, "Garsatra for Games" },
                { Phrases.Games_WindowDontShow, "Больше не показывать это сообщение" },
                { Phrases.Games_GreetingText, "\"Garsatra для игр\" позволяет делать скриншоты во время игры в полноэкранном режиме.\r\nВсё, что Вам нужно —  это нажать {0}.\r\n\r\nВаши скриншоты будут сохраняться в {1}" },

                { Phrases.MFG, "Garsatra для игр" },
                { Phrases.CopyLink, "Копировать ссылку" },

                // Конекстное меню в проводнике Windows
                { Phrases.ExplorerContextMenu_UploadToGarsatra, "Загрузить на Garsatra"},
                { Phrases.ExplorerContextMenu_UploadToFTP, "Загрузить по FTP"},
                { Phrases.ExplorerContextMenu_UploadToFTPS, "Загрузить по FTPS"},
                { Phrases.ExplorerContextMenu_UploadToSFTP, "Загрузить по SFTP"},
                { Phrases.ExplorerContextMenu_UploadToWebDAV, "Загрузить по WebDAV"},
                { Phrases.ExplorerContextMenu_UploadToS3, "Загрузить на S3"},
                { Phrases.ExplorerContextMenu_UploadToS3Compatible, "Загрузить на S3 Compatible"},
                { Phrases.ExplorerContextMenu_UploadToDropbox, "Загрузить в Dropbox"},
                { Phrases.ExplorerContextMenu_UploadToGoogleDrive, "Загрузить на Google Drive"},

                //ScreenRecord
                { Phrases.Video_SoundRecord, "Запись звука" },
                { Phrases.Video_DefaultSound, "Звук системы" },
                { Phrases.Video_NoSound, "Не записывать звук" },

                //RecordVideo
                {Phrases.RecordVideoSetAudio, "Выберите источники звука"},
                {Phrases.RecordVideoSetWebcam, "Выберите веб-камеру"},
                {Phrases.RecordVideoTitleBar, "Запись видео"},
                {Phrases.RecordVideoButtonFullscreen, "Экран"},
                {Phrases.RecordVideoButtonArea, "Область"},
                {Phrases.RecordVideoButtonAudioOn, "Вкл"},
                {Phrases.RecordVideoButtonAudioOff, "Выкл"},
                {Phrases.RecordVideoButtonWebcamOn, "Вкл"},
                {Phrases.RecordVideoButtonWebcamOff, "Выкл"},
                {Phrases.RecordVideoDummyTooltip, "Текущее состояние"},
                {Phrases.RecordVideoButtonSettings, "Настройки"},
                {Phrases.RecordVideoButtonRecord, "Запись"},

                //VideoRecorderSettings
                { Phrases.RecordVideoSettingsTitleBar , "Настройки видеозаписи" },
                { Phrases.RecordVideoSettingsFPS , "FPS" },
                { Phrases.RecordVideoSettingsQuality , "Качество" },
                { Phrases.RecordVideoSettingsWebcam , "Камера" },
                { Phrases.RecordVideoSettingsToolPanel , "Боковая панель" },
                { Phrases.RecordVideoSettingsToolPanelStates_Pinned , "Зафиксировать" },
                {Phrases.RecordVideoSettingsToolPanelStates_Floated , "Cкрывать" },
                {Phrases.RecordVideoSettingsToolPanelStates_Hidden , "Удалить" },
                {Phrases.RecordVideoSettingsDashPos_Top , "Вверху" },
                {Phrases.RecordVideoSettingsDashPos_Bottom ,"Внизу" },
                {Phrases.RecordVideoSettingsDashPos_Left ,"Слева" },
                {Phrases.RecordVideoSettingsDashPos_Right ,"Справа" },
                {Phrases.RecordVideoSettingsMonitor ,"Монитор" },
                {Phrases.RecordVideoSettingsAudioInputs ,"Источники звука" },
                {Phrases.RecordVideoSettingsCaptureCursor ,"Захватывать курсор мыши" },
                {Phrases.RecordVideoSettingsCaptureClicks ,"Выделять клики мыши" },

                //VideoRecorderStartPanel
                {Phrases.RecordVideoDashButtonStop , "Стоп" },
                {Phrases.RecordVideoDashButtonPause , "Открыть/Запись/Пауза" },
                {Phrases.RecordVideoDashButtonPlay , "Запись" },
                {Phrases.RecordVideoDashButtonWebcam , "Веб-камера" },
                {Phrases.RecordVideoDashButtonArrow , "Cтрелка" },
                {Phrases.RecordVideoDashButtonRectangle , "Прямоугольник" },
                {Phrases.RecordVideoDashButtonPen , "Перо" },

                //VideoPreview
                {Phrases.RecordVideoPreviewRecord, "Просмотр видео"},
                {Phrases.RecordVideoPreviewRewrite, "Перезапись"},
                {Phrases.RecordVideoPreviewFilename, "Имя файла"},
                {Phrases.RecordVideoPreviewYouTubeTitleHint, "Имя файла"},
                {Phrases.RecordVideoPreviewYouTubeDescriptionHint, "Описание"},
                {Phrases.RecordVideoPreviewYouTubeTagsHint, "Теги"},
                    
                //HotkeySetting
                {Phrases.HotkeyNotSet, "Не установлен"},
                {Phrases.HotkeyEnter, "Нажмите хоткей"},
                
                //MainWindow
                {Phrases.HotkeyTooltip, "Одна комбинация для открытия окна, начала и остановки записи"},
                {Phrases.HotkeyTooltip_General, "Авторизуйтесь в Garsatra, чтобы включить опцию"},
                
                //RecordVideoWithVideoSettings
                {Phrases.Video_FramesPerSecond, "кадров в секунду"},
                {Phrases.Video_LowQuality, "Низкое качество"},
                {Phrases.Video_MediumQuality, "Среднее качество"},
                {Phrases.Video_HighQuality, "Высокое качество"},
                {Phrases.Video_SoundSources, "Источники звука"},
                
                //VideoRecorderStartPanel
                {Phrases.Video_ErrorVideoRecording, "Ошибка при записи видео"},
                {Phrases.Video_ProcessingVideo, "Обработка записанного видео" },
                {Phrases.Video_ErrorProcessingVideo, "Ошибка при обработке записанного видео\r\nНажмите, чтобы найти его в папке" },
                {Phrases.Video_Pause, "Пауза" },
                {Phrases.VideoStop, "Стоп" },

                {Phrases.Settings_ResetHotkeys, "Восстановить по умолчанию"},
                {Phrases.SettingsAppearanceDropZone,"Дропзона"},
                {Phrases.SettingsAppearanceDropZoneShow,"Показывать"},
                {Phrases.Settings_OnDropZone_Upload, "Загрузка"},
                {Phrases.Settings_OnDropZone_OpenEditor, "Открыть редактор"},
                {Phrases.Settings_OnDropZone_TooManyFiles, "Превышено допустимое количество файлов."},

                {Phrases.WhatsNewButton, "Что нового?"},

                {Phrases.WelcomeWindow_Welcome, "Добро пожаловать в Garsatra!" },
                {Phrases.WelcomeWindow_BestAd, "Лучший инструмент для создания скриншотов и записи видео + облачное хранилище." },
                {Phrases.WelcomeWindow_Row1, "Снимок экрана в один клик" },
                {Phrases.WelcomeWindow_Row2, "Cнимок всего экрана, области или окна" },
                {Phrases.WelcomeWindow_Row3, "Пиксельная точность" },
                {Phrases.WelcomeWindow_Row4, "Редактор изображений" },
                {Phrases.WelcomeWindow_Row5, "Запись видео" },
                {Phrases.WelcomeWindow_Row6, "Загрузка файлов в облако Garsatra" },
                {Phrases.WelcomeWindow_Upgrade, "Улучшить аккаунт"},
                {Phrases.WelcomeWindow_UpgradeRow1a, "Это бесплатная версия с ограничениями. Только для некоммерческого использования. Улучшите аккаунт или"},
                {Phrases.WelcomeWindow_UpgradeRow1b, "авторизуйтесь,"},
                {Phrases.WelcomeWindow_UpgradeRow1c, "чтобы получить больше возможностей." },
                {Phrases.WelcomeWindow_UpgradeRow2, "Вы всегда можете улучшить аккаунт в окне Настройки > Аккаунт > Garsatra." },
                {Phrases.WelcomeWindow_Close, "Не сейчас"}
            };

            // Receives the label copied from the finished table. Both keys it can be read from are
            // added in the initializer above, so TryGetValue finds one and s is not left null.
            // This step has to come after the initializer, because before it the dictionary is
            // empty and both lookups would fail.
            string s;
            // Chooses the label for the current dropzone state. When IsShowDropzone is true the
            // dropzone is visible, so the entry copies the Menu_HideDropzone text. Otherwise it
            // copies the Menu_ShowDropzone text. For example, with the setting true,
            // Menu_ShowHideDropzone and Menu_HideDropzone end up with the same string. Reading
            // Settings.Default here ties the result to the setting's value at call time only.
            if (Settings.Default.IsShowDropzone)
                phrases.TryGetValue(Phrases.Menu_HideDropzone, out s);
            else
                phrases.TryGetValue(Phrases.Menu_ShowDropzone, out s);
            // Uses Add rather than the indexer, so this throws ArgumentException if
            // Menu_ShowHideDropzone is ever also placed in the initializer above. That key must
            // stay out of that list and be added only here.
            phrases.Add(Phrases.Menu_ShowHideDropzone, s);

            // Hands the caller the complete table: every fixed entry plus the one
            // setting-dependent label. Nothing else keeps a reference to it.
            return phrases;
        }
    }
}
