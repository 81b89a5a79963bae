/*
 * Supplies the user-interface text for the current language through one shared instance, with one
 * string property per phrase. The private constructor loads the map for the saved language and
 * sets the process and current-thread cultures to match. It then subscribes to settings changes so
 * the same path runs again later, and checks both built-in languages for missing phrases.
 * Assigning the private Dictionary property swaps the backing map and passes every Phrases name to
 * the inherited OnPropertyChanged. Each phrase property reads the current map when it is read, and
 * two static helpers look up a phrase in a given language or a property by its name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using Garsatra.Entities;
using Garsatra.Properties;
using Garsatra.Managers.Language;
using Garsatra.Entities.Settings;

namespace Garsatra.Managers.Language {
  /// <summary>
  /// Sealed, with only a private constructor, so the one object is the one held in Instance. All
  /// mutable state is the single _dic map, and it is replaced only through the Dictionary setter.
  /// Change announcements come from the inherited OnPropertyChanged.
  /// </summary>
  public sealed class LanguageManager: DefaultPropertyChanged {
    
    /// <summary>
    /// Set by a static field initializer, so the constructor runs no later than the first read of
    /// Instance. That includes loading the saved language, subscribing to settings and possibly
    /// showing message boxes. If the constructor throws, the failure surfaces as a
    /// TypeInitializationException and this class's static members cannot be used for the rest of
    /// the process.
    /// </summary>
    public static LanguageManager Instance { get; } = new LanguageManager();

    /// <summary>
    /// Map for the currently selected language. It stays null until the constructor's first
    /// SelectLanguage call assigns it through the Dictionary setter. The phrase properties read it
    /// with no null check, so they rely on that first assignment having happened.
    /// </summary>
    private Dictionary<Phrases, string> _dic;
    /// <summary>
    /// Builds a new two-entry dictionary on every read, so each caller gets its own copy and
    /// changes to it never reach later reads. The keys are the same two enum values that
    /// SelectLanguage and GetDictionary handle, and each value is the language's name written in
    /// that language.
    /// </summary>
    public Dictionary<Entities.Settings.Dictionary, string> LanguageNames => new Dictionary<Entities.Settings.Dictionary, string>{
                {Entities.Settings.Dictionary.English, "English"},
                {Entities.Settings.Dictionary.Russian, "Русский"}
            };

    /// <summary>
    /// The order of steps matters here. SelectLanguage runs first, so _dic is filled before
    /// anything can react to a settings change. The subscription comes next, and CheckLanguages
    /// runs last, after the selected language is already in place.
    /// </summary>
    private LanguageManager() {
      // Reads the saved Language setting once at startup. If it holds a value other than English
      // or Russian, GetDictionary falls back to English, but SelectLanguage then throws. That
      // exception leaves the constructor and therefore the static initializer.
      SelectLanguage(Settings.Default.Language);
      // The handler is attached with a lambda and is never detached, so Settings.Default keeps a
      // reference to this instance. The handler runs on whatever thread raises PropertyChanged.
      // That is also the thread whose culture SelectLanguage sets directly.
      Settings.Default.PropertyChanged += (sender, e) => {
        // Exact, case-sensitive string comparison against two property names. A change to either
        // Language or IsShowDropzone reruns SelectLanguage with the current Language value, which
        // rebuilds the map and announces every phrase name again. A change to any other setting is
        // ignored.
        if (e.PropertyName == "Language" || e.PropertyName == "IsShowDropzone") {
          SelectLanguage(Settings.Default.Language);
        }
      };

      // Checks both built-in languages, not only the selected one, each through a fresh
      // GetDictionary call that is separate from _dic. Any message box it shows is modal, so
      // construction, and with it the first read of Instance, waits until the user dismisses the
      // box.
      CheckLanguages();
    }
    /// <summary>
    /// Switches the whole object to one language in two steps: it replaces the phrase map, then
    /// sets the process-wide default cultures and the current thread's cultures. For example,
    /// Russian loads the map from Russian.GetDictionary, announces every phrase name, and then
    /// applies the "ru-RU" culture.
    /// </summary>
    private void SelectLanguage(Entities.Settings.Dictionary dict) {
      // The map is swapped, and every phrase name announced, before the culture changes. Anything
      // that reacts to those announcements therefore sees the new text while the old culture is
      // still active.
      Dictionary = GetDictionary(dict);

      string langName;
      // Maps the enum to a culture name. The check runs after the map has already been replaced.
      // For a value that is neither English nor Russian, such as an integer cast to the enum, the
      // English fallback map is already in place and has been announced when the exception below
      // is thrown. The previous cultures are left unchanged.
      switch (dict) {
        case Entities.Settings.Dictionary.English:
          langName = "en-US";
          break;
        case Entities.Settings.Dictionary.Russian:
          langName = "ru-RU";
          break;
        default:
          // The exception carries the value that was passed in. When this is reached from the
          // settings handler, it propagates to the code that raised PropertyChanged, which is
          // whatever set the setting.
          throw new ArgumentOutOfRangeException(nameof(dict), dict, null);
      }

      // Both names are standard culture names, so this constructor call succeeds for either branch
      // above.
      var culture = new CultureInfo(langName);
      // Process-wide defaults for threads whose culture has not been set explicitly. Threads that
      // already set their own culture keep it.
      CultureInfo.DefaultThreadCurrentCulture = culture;
      CultureInfo.DefaultThreadCurrentUICulture = culture;
      // The calling thread is also set explicitly, because it may already carry its own culture
      // that the defaults would not override. The UI culture governs resource lookup, while
      // CurrentCulture governs number and date formatting.
      Thread.CurrentThread.CurrentUICulture = culture;
      Thread.CurrentThread.CurrentCulture = culture;
    }

    /// <summary>
    /// Returns whatever the language class's GetDictionary returns for the requested value, with no
    /// caching here. English is the answer for any other enum value and for any exception thrown
    /// while getting the Russian or English map. For example, if Russian.GetDictionary throws, the
    /// caller receives the English map with no sign that anything failed.
    /// </summary>
    private static Dictionary<Phrases, string> GetDictionary(Entities.Settings.Dictionary dict) {
      try {
        switch (dict) {
          case Entities.Settings.Dictionary.English:
            return English.GetDictionary();
          case Entities.Settings.Dictionary.Russian:
            return Russian.GetDictionary();
          // Values outside the two cases, such as a number cast to the enum, get English instead
          // of an exception. SelectLanguage still throws for such a value in its own switch.
          default:
            return English.GetDictionary();
        }
      } catch {
        // The catch-all swallows every exception type from the calls above. The fallback call
        // itself is outside the try, so an exception from English.GetDictionary here goes to the
        // caller.
        return English.GetDictionary();
      }
    }

    /// <summary>
    /// Runs the check once for each built-in language. The language name passed in appears only in
    /// the message text, so a language added to the enum is checked only if a call is added here.
    /// </summary>
    private static void CheckLanguages() {
      CheckOneLanguage(English.GetDictionary(), "English");
      CheckOneLanguage(Russian.GetDictionary(), "Russian");
    }

    /// <summary>
    /// Walks every value of the Phrases enum and shows one modal box for each value the map lacks.
    /// For example, a language missing three phrases produces three boxes in a row, and a complete
    /// language produces none. A Dictionary&lt;Phrases, string&gt; can be passed directly because
    /// it implements IReadOnlyDictionary.
    /// </summary>
    private static void CheckOneLanguage(IReadOnlyDictionary<Phrases, string> lang, string langName) {
      foreach (Phrases phraseKey in Enum.GetValues(typeof(Phrases))) {
        if (!lang.ContainsKey(phraseKey)) {
          // Names the language and the missing token, the token taken from Enum.GetName. The Hand
          // image is the stop-style error icon. The box offers only OK, and its result is not
          // used.
          MessageBox.Show($"In the language \"{langName}\"\n" +
                          $"there is no implementation for the token \"{Enum.GetName(typeof(Phrases), phraseKey)}\"",
            "Language error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }
      }
    }

    /// <summary>
    /// Looks up a phrase in the given language without touching _dic, the cultures, or any
    /// announcement. Unknown language values use English through GetDictionary. The indexer throws
    /// KeyNotFoundException if the chosen map lacks the phrase. For example, (Russian,
    /// Phrases.Menu_Quit) returns the Russian text even while English is selected.
    /// </summary>
    public static string GetPhraseFromDictionary(Entities.Settings.Dictionary dict, Phrases phrase) {
      return GetDictionary(dict)[phrase];
    }

    /// <summary>
    /// Resolves a phrase by property name at run time through reflection. The name must match a
    /// public property exactly, including case. It returns null for a null or empty name, for an
    /// unknown name, and for a property whose value is not a string. For example, "Menu_Quit"
    /// yields the current text, while "LanguageNames" or "Instance" are found but return null after
    /// the as-string cast.
    /// </summary>
    public static string GetValueByName(string name) {
      if (string.IsNullOrEmpty(name)) {
        return null;
      }
      // Type.GetProperty with only a name searches public instance and static properties, so
      // private members such as Dictionary are not found.
      var propertyInfo = Instance?.GetType().GetProperty(name);
      if(propertyInfo != null) {
        // Index arguments are null because none of these properties is indexed. The getter runs
        // against the current _dic, so the result follows the selected language.
        return propertyInfo.GetValue(Instance, null) as string;
      }
      return null;
    }

    /// <summary>
    /// Setter-only, so there is one entry point for replacing the map. The assignment comes before
    /// the announcements, so any getter called while an announcement is handled already reads the
    /// new map. Each phrase property below carries exactly the name of the Phrases member it reads,
    /// so that member's name is the property's name in the announcement.
    /// </summary>
    private Dictionary<Phrases, string> Dictionary {
      set {
        _dic = value;
        // Announces names in the order returned by Enum.GetNames, one call per name, on whichever
        // thread assigned the map. Each call can make many bindings re-read.
        foreach (string propName in Enum.GetNames(typeof(Phrases))) {
          OnPropertyChanged(propName);
        }
      }
    }

    /// <summary>
    /// Two lookups: ContainsKey, then the indexer. A missing key gives an empty string instead of
    /// an exception, so bound text goes blank. A key that is present with a null value is still
    /// returned as null.
    /// </summary>
    public string WhatsNewButton => _dic.ContainsKey(Phrases.WhatsNewButton)
                                       ? _dic[Phrases.WhatsNewButton]
                                       : string.Empty;

    /// <summary>
    /// One lookup through the indexer. The ?? turns only a stored null into an empty string, while
    /// a key absent from the map makes the indexer throw KeyNotFoundException inside this getter.
    /// CheckLanguages reports such gaps at startup, but it does not stop the instance from being
    /// built.
    /// </summary>
    public string MenuShowEditorFromClipboard => _dic[Phrases.MenuShowEditorFromClipboard] ?? string.Empty;
    public string MenuShowEditorFromClipboardError => _dic[Phrases.MenuShowEditorFromClipboardError] ?? string.Empty;

    /// <summary>
    /// Same indexer-with-null-coalescing form as the lines above. These three getters throw if the
    /// selected map lacks their key, and return an empty string when the stored value is null.
    /// </summary>
    public string SettingsFeedbackHint => _dic[Phrases.SettingsFeedbackHint] ?? string.Empty;
    public string SettingsFeedbackEmailHint => _dic[Phrases.SettingsFeedbackEmailHint] ?? string.Empty;
    public string Settings_SpecifyEmail => _dic[Phrases.Settings_SpecifyEmail] ?? string.Empty;

    /// <summary>
    /// Indexer form, so a missing key throws here rather than yielding an empty string.
    /// </summary>
    public string SettingsAppearanceDropZoneShow => _dic[Phrases.SettingsAppearanceDropZoneShow] ?? string.Empty;

    /// <summary>
    /// Another indexer-form group of four. As with the others, each getter is re-read when the map
    /// is replaced, because its name equals the Phrases member it reads.
    /// </summary>
    public string SettingsAppearanceDropZone => _dic[Phrases.SettingsAppearanceDropZone] ?? string.Empty;
    public string Settings_OnDropZone_OpenEditor => _dic[Phrases.Settings_OnDropZone_OpenEditor] ?? string.Empty;
    public string Settings_OnDropZone_TooManyFiles => _dic[Phrases.Settings_OnDropZone_TooManyFiles] ?? string.Empty;
    public string Settings_OnDropZone_Upload => _dic[Phrases.Settings_OnDropZone_Upload] ?? string.Empty;

    /// <summary>
    /// From here, most getters use the ContainsKey form: a missing key gives an empty string, and a
    /// stored null passes through unchanged.
    /// </summary>
    public string Editor_Save => _dic.ContainsKey(Phrases.Editor_Save) ? _dic[Phrases.Editor_Save] : string.Empty;

    public string Editor_Upload => _dic.ContainsKey(Phrases.Editor_Upload) ? _dic[Phrases.Editor_Upload] : string.Empty;

    public string Editor_ImageCopiedToClipboard => _dic.ContainsKey(Phrases.Editor_ImageCopiedToClipboard)
                                                       ? _dic[Phrases.Editor_ImageCopiedToClipboard]
                                                       : string.Empty;

    /// <summary>
    /// The About_ group uses the ContainsKey form throughout, so a language that lacks one of these
    /// keys shows blank text without an exception.
    /// </summary>
    public string About_Title => _dic.ContainsKey(Phrases.About_Title) ? _dic[Phrases.About_Title] : string.Empty;

    public string About_BestChoice => _dic.ContainsKey(Phrases.About_BestChoice)
                                          ? _dic[Phrases.About_BestChoice]
                                          : string.Empty;

    /// <summary>
    /// Single-line ContainsKey form. The layout differs from its neighbours, but the behaviour is
    /// the same.
    /// </summary>
    public string About_Version => _dic.ContainsKey(Phrases.About_Version) ? _dic[Phrases.About_Version] : string.Empty;

    public string About_Searching => _dic.ContainsKey(Phrases.About_Searching)
                                         ? _dic[Phrases.About_Searching]
                                         : string.Empty;

    public string About_CannotCheck => _dic.ContainsKey(Phrases.About_CannotCheck)
                                           ? _dic[Phrases.About_CannotCheck]
                                           : string.Empty;

    public string About_IsActual => _dic.ContainsKey(Phrases.About_IsActual) ? _dic[Phrases.About_IsActual] : string.Empty;

    public string About_ProgramFound => _dic.ContainsKey(Phrases.About_ProgramFound)
                                            ? _dic[Phrases.About_ProgramFound]
                                            : string.Empty;

    public string About_DLLSetUp => _dic.ContainsKey(Phrases.About_DLLSetUp)
                                        ? _dic[Phrases.About_DLLSetUp]
                                        : string.Empty;

    public string About_Restart => _dic.ContainsKey(Phrases.About_Restart) ? _dic[Phrases.About_Restart] : string.Empty;

    public string About_Update => _dic.ContainsKey(Phrases.About_Update) ? _dic[Phrases.About_Update] : string.Empty;

    /// <summary>
    /// Main_ group, ContainsKey form. Like every phrase property, these can also be fetched by
    /// their exact name through GetValueByName.
    /// </summary>
    public string Main_AskRunAtStartup => _dic.ContainsKey(Phrases.Main_AskRunAtStartup)
                                              ? _dic[Phrases.Main_AskRunAtStartup]
                                              : string.Empty;

    public string Main_StartupBalloonMain => _dic.ContainsKey(Phrases.Main_StartupBalloonMain)
                                                 ? _dic[Phrases.Main_StartupBalloonMain]
                                                 : string.Empty;

    public string Main_StartupBalloonCrop => _dic.ContainsKey(Phrases.Main_StartupBalloonCrop)
                                                 ? _dic[Phrases.Main_StartupBalloonCrop]
                                                 : string.Empty;

    public string Main_StartupBalloonFull => _dic.ContainsKey(Phrases.Main_StartupBalloonFull)
                                                 ? _dic[Phrases.Main_StartupBalloonFull]
                                                 : string.Empty;

    public string Main_GarsatraHereTitle => _dic.ContainsKey(Phrases.Main_GarsatraHereTitle)
                                                ? _dic[Phrases.Main_GarsatraHereTitle]
                                                : string.Empty;

    public string Main_GarsatraHereMessage => _dic.ContainsKey(Phrases.Main_GarsatraHereMessage)
                                                  ? _dic[Phrases.Main_GarsatraHereMessage]
                                                  : string.Empty;

    /// <summary>
    /// Feedback_ pair, ContainsKey form. An absent key yields an empty string.
    /// </summary>
    public string Feedback_FailedToSendFeedback => _dic.ContainsKey(Phrases.Feedback_FailedToSendFeedback)
                                                       ? _dic[Phrases.Feedback_FailedToSendFeedback]
                                                       : string.Empty;

    public string Feedback_ThankYou => _dic.ContainsKey(Phrases.Feedback_ThankYou)
                                           ? _dic[Phrases.Feedback_ThankYou]
                                           : string.Empty;

    /// <summary>
    /// Image_ pair, ContainsKey form. The returned text follows the map selected at the moment of
    /// the read, not the one active when an image was created.
    /// </summary>
    public string Image_DefaultName => _dic.ContainsKey(Phrases.Image_DefaultName)
                                           ? _dic[Phrases.Image_DefaultName]
                                           : string.Empty;

    public string Image_Desktop => _dic.ContainsKey(Phrases.Image_Desktop) ? _dic[Phrases.Image_Desktop] : string.Empty;

    /// <summary>
    /// Login_ pair, ContainsKey form. Each read costs two map lookups.
    /// </summary>
    public string Login_SuccessfulLogin => _dic.ContainsKey(Phrases.Login_SuccessfulLogin)
                                               ? _dic[Phrases.Login_SuccessfulLogin]
                                               : string.Empty;

    public string Login_Fail => _dic.ContainsKey(Phrases.Login_Fail) ? _dic[Phrases.Login_Fail] : string.Empty;

    /// <summary>
    /// LoginWindow_ group. The first three use the ContainsKey form, and the next few mix both
    /// forms.
    /// </summary>
    public string LoginWindow_EmailHint => _dic.ContainsKey(Phrases.LoginWindow_EmailHint)
                                               ? _dic[Phrases.LoginWindow_EmailHint]
                                               : string.Empty;

    public string LoginWindow_PasswordHint => _dic.ContainsKey(Phrases.LoginWindow_PasswordHint)
                                                  ? _dic[Phrases.LoginWindow_PasswordHint]
                                                  : string.Empty;

    public string LoginWindow_CreateAccount => _dic.ContainsKey(Phrases.LoginWindow_CreateAccount)
                                                   ? _dic[Phrases.LoginWindow_CreateAccount]
                                                   : string.Empty;

    /// <summary>
    /// Indexer form between two ContainsKey getters: this one throws on a missing key, while the
    /// next one returns an empty string.
    /// </summary>
    public string LoginWindow_NewUser => _dic[Phrases.LoginWindow_NewUser] ?? string.Empty;
    public string LoginWindow_Forgot => _dic.ContainsKey(Phrases.LoginWindow_Forgot) ? _dic[Phrases.LoginWindow_Forgot] : string.Empty;

    public string LoginWindow_LoginButton => _dic.ContainsKey(Phrases.LoginWindow_LoginButton)
                                                 ? _dic[Phrases.LoginWindow_LoginButton]
                                                 : string.Empty;

    /// <summary>
    /// Both button labels use the indexer form, so they require their keys to be present in the
    /// selected map.
    /// </summary>
    public string LoginWindow_LoginFacebookButton => _dic[Phrases.LoginWindow_LoginFacebookButton] ?? string.Empty;
    public string LoginWindow_LoginGoogleButton => _dic[Phrases.LoginWindow_LoginGoogleButton] ?? string.Empty;

    /// <summary>
    /// UserCheck_ group, all in the ContainsKey form. The short and Text-suffixed members are
    /// separate keys, each looked up on its own.
    /// </summary>
    public string UserCheck_LargeFile => _dic.ContainsKey(Phrases.UserCheck_LargeFile)
                                             ? _dic[Phrases.UserCheck_LargeFile]
                                             : string.Empty;

    public string UserCheck_WrongExtension => _dic.ContainsKey(Phrases.UserCheck_WrongExtension)
                                                  ? _dic[Phrases.UserCheck_WrongExtension]
                                                  : string.Empty;

    public string UserCheck_NoStorageSpace => _dic.ContainsKey(Phrases.UserCheck_NoStorageSpace)
                                                  ? _dic[Phrases.UserCheck_NoStorageSpace]
                                                  : string.Empty;

    public string UserCheck_LimitFiles => _dic.ContainsKey(Phrases.UserCheck_LimitFiles)
                                             ? _dic[Phrases.UserCheck_LimitFiles]
                                             : string.Empty;

    /// <summary>
    /// Single-line ContainsKey form. The result is the same as the wrapped layout used for its
    /// neighbours.
    /// </summary>
    public string UserCheck_NoAcc => _dic.ContainsKey(Phrases.UserCheck_NoAcc) ? _dic[Phrases.UserCheck_NoAcc] : string.Empty;

    public string UserCheck_NoAccText => _dic.ContainsKey(Phrases.UserCheck_NoAccText)
                                             ? _dic[Phrases.UserCheck_NoAccText]
                                             : string.Empty;

    public string UserCheck_ThirdParty => _dic.ContainsKey(Phrases.UserCheck_ThirdParty)
                                              ? _dic[Phrases.UserCheck_ThirdParty]
                                              : string.Empty;

    public string UserCheck_ThirdPartyText => _dic.ContainsKey(Phrases.UserCheck_ThirdPartyText)
                                                  ? _dic[Phrases.UserCheck_ThirdPartyText]
                                                  : string.Empty;

    public string UserCheck_LargeFileText => _dic.ContainsKey(Phrases.UserCheck_LargeFileText)
                                                 ? _dic[Phrases.UserCheck_LargeFileText]
                                                 : string.Empty;

    public string UserCheck_NoStorageSpaceText => _dic.ContainsKey(Phrases.UserCheck_NoStorageSpaceText)
                                                      ? _dic[Phrases.UserCheck_NoStorageSpaceText]
                                                      : string.Empty;

    public string UserCheck_WrongExtensionText => _dic.ContainsKey(Phrases.UserCheck_WrongExtensionText)
                                                      ? _dic[Phrases.UserCheck_WrongExtensionText]
                                                      : string.Empty;

    public string UserCheck_LimitFilesText => _dic.ContainsKey(Phrases.UserCheck_LimitFilesText)
                                                  ? _dic[Phrases.UserCheck_LimitFilesText]
                                                  : string.Empty;

    public string UserCheck_AccountBanned => _dic.ContainsKey(Phrases.UserCheck_AccountBanned)
                                                 ? _dic[Phrases.UserCheck_AccountBanned]
                                                 : string.Empty;

    public string UserCheck_AccountBannedText => _dic.ContainsKey(Phrases.UserCheck_AccountBannedText)
                                                     ? _dic[Phrases.UserCheck_AccountBannedText]
                                                     : string.Empty;

    public string UserCheck_Subscription => _dic.ContainsKey(Phrases.UserCheck_Subscription)
                                                ? _dic[Phrases.UserCheck_Subscription]
                                                : string.Empty;

    public string UserCheck_SubscriptionText => _dic.ContainsKey(Phrases.UserCheck_SubscriptionText)
                                                    ? _dic[Phrases.UserCheck_SubscriptionText]
                                                    : string.Empty;

    public string UserCheck_DetailsButton => _dic.ContainsKey(Phrases.UserCheck_DetailsButton)
                                                 ? _dic[Phrases.UserCheck_DetailsButton]
                                                 : string.Empty;

    public string UserCheck_UpgradeButton => _dic.ContainsKey(Phrases.UserCheck_UpgradeButton)
                                                 ? _dic[Phrases.UserCheck_UpgradeButton]
                                                 : string.Empty;

    public string UserCheck_TermsOfUsage => _dic.ContainsKey(Phrases.UserCheck_TermsOfUsage)
                                                ? _dic[Phrases.UserCheck_TermsOfUsage]
                                                : string.Empty;

    /// <summary>
    /// Three FreePlan_ getters in the ContainsKey form. Each key is looked up on its own, so a
    /// language may supply some and leave others blank.
    /// </summary>
    public string FreePlan_Text1 => _dic.ContainsKey(Phrases.FreePlan_Text1) ? _dic[Phrases.FreePlan_Text1] : string.Empty;
    public string FreePlan_Text2 => _dic.ContainsKey(Phrases.FreePlan_Text2) ? _dic[Phrases.FreePlan_Text2] : string.Empty;
    public string FreePlan_Hyperlink => _dic.ContainsKey(Phrases.FreePlan_Hyperlink) ? _dic[Phrases.FreePlan_Hyperlink] : string.Empty;
    /// <summary>
    /// Notify_ group, ContainsKey form. Like the rest, they return text from the map current at
    /// read time.
    /// </summary>
    public string Notify_ImageLoading => _dic.ContainsKey(Phrases.Notify_ImageLoading)
                                             ? _dic[Phrases.Notify_ImageLoading]
                                             : string.Empty;

    public string Notify_ColorCopied => _dic.ContainsKey(Phrases.Notify_ColorCopied)
                                            ? _dic[Phrases.Notify_ColorCopied]
                                            : string.Empty;

    public string Notify_LinkCopied => _dic.ContainsKey(Phrases.Notify_LinkCopied)
                                           ? _dic[Phrases.Notify_LinkCopied]
                                           : string.Empty;

    public string Notify_YouHaveToLogIn => _dic.ContainsKey(Phrases.Notify_YouHaveToLogIn)
                                               ? _dic[Phrases.Notify_YouHaveToLogIn]
                                               : string.Empty;

    public string Notify_CheckAuthData => _dic.ContainsKey(Phrases.Notify_CheckAuthData)
                                              ? _dic[Phrases.Notify_CheckAuthData]
                                              : string.Empty;

    public string Notify_FolderDoesntExist => _dic.ContainsKey(Phrases.Notify_FolderDoesntExist)
                                                  ? _dic[Phrases.Notify_FolderDoesntExist]
                                                  : string.Empty;

    public string Notify_FailStartupAdd => _dic.ContainsKey(Phrases.Notify_FailStartupAdd)
                                               ? _dic[Phrases.Notify_FailStartupAdd]
                                               : string.Empty;

    public string Notify_FailStartupRemove => _dic.ContainsKey(Phrases.Notify_FailStartupRemove)
                                                  ? _dic[Phrases.Notify_FailStartupRemove]
                                                  : string.Empty;

    public string Notify_FailOpen => _dic.ContainsKey(Phrases.Notify_FailOpen) ? _dic[Phrases.Notify_FailOpen] : string.Empty;

    public string Notify_CantNavigate => _dic.ContainsKey(Phrases.Notify_CantNavigate)
                                             ? _dic[Phrases.Notify_CantNavigate]
                                             : string.Empty;

    public string Notify_FailScreenshot => _dic.ContainsKey(Phrases.Notify_FailScreenshot)
                                               ? _dic[Phrases.Notify_FailScreenshot]
                                               : string.Empty;

    public string Notify_FailResnap => _dic.ContainsKey(Phrases.Notify_FailResnap)
                                           ? _dic[Phrases.Notify_FailResnap]
                                           : string.Empty;

    public string Notify_FailShowGarsatra => _dic.ContainsKey(Phrases.Notify_FailShowGarsatra)
                                                 ? _dic[Phrases.Notify_FailShowGarsatra]
                                                 : string.Empty;

    public string Notify_ImageCopiedToTheClipboard => _dic.ContainsKey(Phrases.Notify_ImageCopiedToTheClipboard)
                                                          ? _dic[Phrases.Notify_ImageCopiedToTheClipboard]
                                                          : string.Empty;

    /// <summary>
    /// Indexer form for these two Notify_ getters, unlike the ContainsKey form used by the rest of
    /// the Notify_ group.
    /// </summary>
    public string Notify_FailedOnCopyImageToClipboard => _dic[Phrases.Notify_FailedOnCopyImageToClipboard] ?? string.Empty;
    public string Notify_FailedToLoadImage => _dic[Phrases.Notify_FailedToLoadImage] ?? string.Empty;

    /// <summary>
    /// Crop_ magnifier hints: four separate keys, all in the ContainsKey form.
    /// </summary>
    public string Crop_MagnifierHint => _dic.ContainsKey(Phrases.Crop_MagnifierHint) ? _dic[Phrases.Crop_MagnifierHint] : string.Empty;
    public string Crop_MagnifierHintNew => _dic.ContainsKey(Phrases.Crop_MagnifierHintNew) ? _dic[Phrases.Crop_MagnifierHintNew] : string.Empty;

    public string Crop_MagnifierHintFrozen => _dic.ContainsKey(Phrases.Crop_MagnifierHintFrozen) ? _dic[Phrases.Crop_MagnifierHintFrozen] : string.Empty;
    public string Crop_MagnifierHintFrozenNew => _dic.ContainsKey(Phrases.Crop_MagnifierHintFrozenNew) ? _dic[Phrases.Crop_MagnifierHintFrozenNew] : string.Empty;

    /// <summary>
    /// Settings_ section titles, ContainsKey form. Re-read on each language switch through the
    /// per-name announcements.
    /// </summary>
    public string Settings_Title => _dic.ContainsKey(Phrases.Settings_Title) ? _dic[Phrases.Settings_Title] : string.Empty;
    public string Settings_GeneralTitle => _dic.ContainsKey(Phrases.Settings_GeneralTitle)
                                               ? _dic[Phrases.Settings_GeneralTitle]
                                               : string.Empty;

    public string Settings_AdvancedTitle => _dic.ContainsKey(Phrases.Settings_AdvancedTitle)
                                                ? _dic[Phrases.Settings_AdvancedTitle]
                                                : string.Empty;

    public string Settings_HotkeysTitle => _dic.ContainsKey(Phrases.Settings_HotkeysTitle)
                                               ? _dic[Phrases.Settings_HotkeysTitle]
                                               : string.Empty;

    public string Settings_AccountTitle => _dic.ContainsKey(Phrases.Settings_AccountTitle)
                                               ? _dic[Phrases.Settings_AccountTitle]
                                               : string.Empty;

    public string Settings_FeedbackTitle => _dic.ContainsKey(Phrases.Settings_FeedbackTitle)
                                                ? _dic[Phrases.Settings_FeedbackTitle]
                                                : string.Empty;

    public string Settings_AppearanceTitle => _dic.ContainsKey(Phrases.Settings_AppearanceTitle)
                                                  ? _dic[Phrases.Settings_AppearanceTitle]
                                                  : string.Empty;

    /// <summary>
    /// ContainsKey form. An absent key gives an empty label, not an exception.
    /// </summary>
    public string Settings_JpegQuality => _dic.ContainsKey(Phrases.Settings_JpegQuality)
                                              ? _dic[Phrases.Settings_JpegQuality]
                                              : string.Empty;

    public string Settings_AlwaysSaveScreenshotsToFolder => _dic.ContainsKey(Phrases.Settings_AlwaysSaveScreenshotsToFolder)
                                                                ? _dic[Phrases.Settings_AlwaysSaveScreenshotsToFolder]
                                                                : string.Empty;

    /// <summary>
    /// Indexer form, written across two lines. It throws if the key is absent, unlike the
    /// ContainsKey getter just above it.
    /// </summary>
    public string Settings_AlwaysSaveFromEditorToFolder =>
        _dic[Phrases.Settings_AlwaysSaveFromEditorToFolder] ?? string.Empty;

    /// <summary>
    /// The after-screenshot and after-upload labels use the ContainsKey form. The member name and
    /// the enum member must stay identical for the announcement in the Dictionary setter to match.
    /// </summary>
    public string Settings_AfterScreenshot => _dic.ContainsKey(Phrases.Settings_AfterScreenshot)
                                                  ? _dic[Phrases.Settings_AfterScreenshot]
                                                  : string.Empty;

    public string Settings_OpenEditor => _dic.ContainsKey(Phrases.Settings_OpenEditor)
                                             ? _dic[Phrases.Settings_OpenEditor]
                                             : string.Empty;

    public string Settings_SaveScreenshot => _dic.ContainsKey(Phrases.Settings_SaveScreenshot)
                                                 ? _dic[Phrases.Settings_SaveScreenshot]
                                                 : string.Empty;

    public string Settings_UploadScreenshot => _dic.ContainsKey(Phrases.Settings_UploadScreenshot)
                                                   ? _dic[Phrases.Settings_UploadScreenshot]
                                                   : string.Empty;

    public string Settings_CloseAfterUpload => _dic.ContainsKey(Phrases.Settings_CloseAfterUpload)
                                                   ? _dic[Phrases.Settings_CloseAfterUpload]
                                                   : string.Empty;

    public string Settings_AfterUpload => _dic.ContainsKey(Phrases.Settings_AfterUpload)
                                              ? _dic[Phrases.Settings_AfterUpload]
                                              : string.Empty;

    public string Settings_AfterUpload_DoNotCopyLink => _dic.ContainsKey(Phrases.Settings_AfterUpload_DoNotCopyLink)
                                                            ? _dic[Phrases.Settings_AfterUpload_DoNotCopyLink]
                                                            : string.Empty;

    public string Settings_AfterUpload_CopyLinkToSite => _dic.ContainsKey(Phrases.Settings_AfterUpload_CopyLinkToSite)
                                                             ? _dic[Phrases.Settings_AfterUpload_CopyLinkToSite]
                                                             : string.Empty;

    public string Settings_AfterUpload_CopyLinkToFile => _dic.ContainsKey(Phrases.Settings_AfterUpload_CopyLinkToFile)
                                                             ? _dic[Phrases.Settings_AfterUpload_CopyLinkToFile]
                                                             : string.Empty;

    public string Settings_AfterUpload_CopyImageToClipbooard => _dic.ContainsKey(Phrases.Settings_AfterUpload_CopyImageToClipbooard)
                                                                    ? _dic[Phrases.Settings_AfterUpload_CopyImageToClipbooard]
                                                                    : string.Empty;

    public string Settings_AfterUploadOpenInBrowser => _dic.ContainsKey(Phrases.Settings_AfterUploadOpenInBrowser)
                                                           ? _dic[Phrases.Settings_AfterUploadOpenInBrowser]
                                                           : string.Empty;

    public string Settings_ShortLinks => _dic.ContainsKey(Phrases.Settings_ShortLinks)
                                             ? _dic[Phrases.Settings_ShortLinks]
                                             : string.Empty;

    public string Settings_LaunchAtStartup => _dic.ContainsKey(Phrases.Settings_LaunchAtStartup)
                                                  ? _dic[Phrases.Settings_LaunchAtStartup]
                                                  : string.Empty;

    public string Settings_HintAtStart => _dic.ContainsKey(Phrases.Settings_HintAtStart)
                                              ? _dic[Phrases.Settings_HintAtStart]
                                              : string.Empty;

    public string Settings_AttachLogs => _dic.ContainsKey(Phrases.Settings_AttachLogs)
                                             ? _dic[Phrases.Settings_AttachLogs]
                                             : string.Empty;

    public string Settings_SendButton => _dic.ContainsKey(Phrases.Settings_SendButton)
                                             ? _dic[Phrases.Settings_SendButton]
                                             : string.Empty;

    public string Settings_CroppedNUploadShot => _dic.ContainsKey(Phrases.Settings_CroppedNUploadShot)
                                                     ? _dic[Phrases.Settings_CroppedNUploadShot]
                                                     : string.Empty;

    public string Settings_CroppedShot => _dic.ContainsKey(Phrases.Settings_CroppedShot)
                                              ? _dic[Phrases.Settings_CroppedShot]
                                              : string.Empty;

    /// <summary>
    /// Indexer form in a run of ContainsKey getters, so this key must exist in the selected map.
    /// </summary>
    public string Settings_CaptureLastArea => _dic[Phrases.Settings_CaptureLastArea] ?? string.Empty;

    /// <summary>
    /// Single-line ContainsKey form.
    /// </summary>
    public string Settings_FullShot => _dic.ContainsKey(Phrases.Settings_FullShot) ? _dic[Phrases.Settings_FullShot] : string.Empty;

    public string Settings_YouAreLoggedAs => _dic.ContainsKey(Phrases.Settings_YouAreLoggedAs)
                                                 ? _dic[Phrases.Settings_YouAreLoggedAs]
                                                 : string.Empty;

    public string Settings_AccountEmail => _dic.ContainsKey(Phrases.Settings_AccountEmail)
                                               ? _dic[Phrases.Settings_AccountEmail]
                                               : string.Empty;

    public string Settings_LogoutButton => _dic.ContainsKey(Phrases.Settings_LogoutButton)
                                               ? _dic[Phrases.Settings_LogoutButton]
                                               : string.Empty;

    public string Settings_Language => _dic.ContainsKey(Phrases.Settings_Language)
                                           ? _dic[Phrases.Settings_Language]
                                           : string.Empty;

    public string Settings_RepeatedClick => _dic.ContainsKey(Phrases.Settings_RepeatedClick)
                                                ? _dic[Phrases.Settings_RepeatedClick]
                                                : string.Empty;

    public string Settings_ShowNotification => _dic.ContainsKey(Phrases.Settings_ShowNotification)
                                                   ? _dic[Phrases.Settings_ShowNotification]
                                                   : string.Empty;

    public string Settings_StartCrop => _dic.ContainsKey(Phrases.Settings_StartCrop)
                                            ? _dic[Phrases.Settings_StartCrop]
                                            : string.Empty;

    public string Settings_MakeFullscreenShot => _dic.ContainsKey(Phrases.Settings_MakeFullscreenShot)
                                                     ? _dic[Phrases.Settings_MakeFullscreenShot]
                                                     : string.Empty;

    public string Settings_SaveInFormat => _dic.ContainsKey(Phrases.Settings_SaveInFormat)
                                               ? _dic[Phrases.Settings_SaveInFormat]
                                               : string.Empty;

    public string Settings_FormatJPG => _dic.ContainsKey(Phrases.Settings_FormatJPG)
                                            ? _dic[Phrases.Settings_FormatJPG]
                                            : string.Empty;

    public string Settings_FormatPNG => _dic.ContainsKey(Phrases.Settings_FormatPNG)
                                            ? _dic[Phrases.Settings_FormatPNG]
                                            : string.Empty;

    /// <summary>
    /// Host, port, user and password labels, each in the ContainsKey form.
    /// </summary>
    public string Settings_Host => _dic.ContainsKey(Phrases.Settings_Host) ? _dic[Phrases.Settings_Host] : string.Empty;

    public string Settings_Port => _dic.ContainsKey(Phrases.Settings_Port) ? _dic[Phrases.Settings_Port] : string.Empty;

    public string Settings_User => _dic.ContainsKey(Phrases.Settings_User) ? _dic[Phrases.Settings_User] : string.Empty;

    public string Settings_Password => _dic.ContainsKey(Phrases.Settings_Password)
                                           ? _dic[Phrases.Settings_Password]
                                           : string.Empty;

    /// <summary>
    /// Indexer form. It throws when the selected map lacks this key.
    /// </summary>
    public string Settings_Or => _dic[Phrases.Settings_Or] ?? string.Empty;

    /// <summary>
    /// Folder and base-address labels, ContainsKey form.
    /// </summary>
    public string Settings_Folder => _dic.ContainsKey(Phrases.Settings_Folder)
                                         ? _dic[Phrases.Settings_Folder]
                                         : string.Empty;

    public string Settings_BaseURL => _dic.ContainsKey(Phrases.Settings_BaseURL)
                                          ? _dic[Phrases.Settings_BaseURL]
                                          : string.Empty;

    /// <summary>
    /// This getter and the next use the indexer form, so both keys must be present.
    /// </summary>
    public string Settings_OverwriteExisted => _dic[Phrases.Settings_OverwriteExisted] ?? string.Empty;

    public string Settings_PassiveMode => _dic[Phrases.Settings_PassiveMode] ?? string.Empty;

    /// <summary>
    /// Connection-test labels, ContainsKey form, with separate keys for success and failure.
    /// </summary>
    public string Settings_TestConnection => _dic.ContainsKey(Phrases.Settings_TestConnection)
                                                 ? _dic[Phrases.Settings_TestConnection]
                                                 : string.Empty;

    public string Settings_TestConnectionSuccess => _dic.ContainsKey(Phrases.Settings_TestConnectionSuccess)
                                                        ? _dic[Phrases.Settings_TestConnectionSuccess]
                                                        : string.Empty;

    public string Settings_TestConnectionFail => _dic.ContainsKey(Phrases.Settings_TestConnectionFail)
                                                     ? _dic[Phrases.Settings_TestConnectionFail]
                                                     : string.Empty;

    /// <summary>
    /// ContainsKey form for the name-format and crop-option labels that follow.
    /// </summary>
    public string Settings_NameFormat => _dic.ContainsKey(Phrases.Settings_NameFormat)
                                             ? _dic[Phrases.Settings_NameFormat]
                                             : string.Empty;

    public string Settings_CropShowHint => _dic.ContainsKey(Phrases.Settings_CropShowHint)
                                               ? _dic[Phrases.Settings_CropShowHint]
                                               : string.Empty;

    public string Settings_CropShowMagnifier => _dic.ContainsKey(Phrases.Settings_CropShowMagnifier)
                                                    ? _dic[Phrases.Settings_CropShowMagnifier]
                                                    : string.Empty;

    public string Settings_CropOutlineWindows => _dic.ContainsKey(Phrases.Settings_CropOutlineWindows)
                                                     ? _dic[Phrases.Settings_CropOutlineWindows]
                                                     : string.Empty;

    /// <summary>
    /// The three crop-mode getters use the indexer form and throw on a missing key.
    /// </summary>
    public string Settings_CropMode => _dic[Phrases.Settings_CropMode] ?? string.Empty;

    public string Settings_CropModeLight => _dic[Phrases.Settings_CropModeLight] ?? string.Empty;

    public string Settings_CropModeCommon => _dic[Phrases.Settings_CropModeCommon] ?? string.Empty;

    /// <summary>
    /// External-editor labels, ContainsKey form.
    /// </summary>
    public string Settings_ExternalEditor => _dic.ContainsKey(Phrases.Settings_ExternalEditor)
                                                 ? _dic[Phrases.Settings_ExternalEditor]
                                                 : string.Empty;

    public string Settings_OpenInExternalEditor => _dic.ContainsKey(Phrases.Settings_OpenInExternalEditor)
                                                       ? _dic[Phrases.Settings_OpenInExternalEditor]
                                                       : string.Empty;

    public string Settings_AddCustomEditor => _dic.ContainsKey(Phrases.Settings_AddCustomEditor)
                                                  ? _dic[Phrases.Settings_AddCustomEditor]
                                                  : string.Empty;

    public string Settings_OnlyToClipboard => _dic.ContainsKey(Phrases.Settings_OnlyToClipboard)
                                                  ? _dic[Phrases.Settings_OnlyToClipboard]
                                                  : string.Empty;

    /// <summary>
    /// Hotkey description texts, ContainsKey form.
    /// </summary>
    public string Settings_Full10KeyText => _dic.ContainsKey(Phrases.Settings_Full10KeyText)
                                                ? _dic[Phrases.Settings_Full10KeyText]
                                                : string.Empty;

    public string Settings_OpenFromClipboardKeyText => _dic.ContainsKey(Phrases.Settings_OpenFromClipboardKeyText)
                                                           ? _dic[Phrases.Settings_OpenFromClipboardKeyText]
                                                           : string.Empty;

    public string Settings_DropzoneKeyText => _dic.ContainsKey(Phrases.Settings_DropzoneKeyText)
                                                  ? _dic[Phrases.Settings_DropzoneKeyText]
                                                  : string.Empty;

    public string Settings_ShowEditorText => _dic.ContainsKey(Phrases.Settings_ShowEditorText)
                                                 ? _dic[Phrases.Settings_ShowEditorText]
                                                 : string.Empty;

    /// <summary>
    /// A cancel label under its own key, separate from Print_CancelButton, SelectApp_Cancel and
    /// MessageBoxEx_Button_Cancel. Each is looked up on its own.
    /// </summary>
    public string Button_Cancel => _dic.ContainsKey(Phrases.Button_Cancel) ? _dic[Phrases.Button_Cancel] : string.Empty;

    /// <summary>
    /// S3 labels, ContainsKey form. Names are kept as the enum spells them.
    /// </summary>
    public string Settings_S3AccessKey => _dic.ContainsKey(Phrases.Settings_S3AccessKey)
                                              ? _dic[Phrases.Settings_S3AccessKey]
                                              : string.Empty;

    public string Settings_S3SecretKey => _dic.ContainsKey(Phrases.Settings_S3SecretKey)
                                              ? _dic[Phrases.Settings_S3SecretKey]
                                              : string.Empty;

    public string Settings_S3Bucket => _dic.ContainsKey(Phrases.Settings_S3Bucket)
                                           ? _dic[Phrases.Settings_S3Bucket]
                                           : string.Empty;

    public string Settings_S3Refresh => _dic.ContainsKey(Phrases.Settings_S3Refresh)
                                            ? _dic[Phrases.Settings_S3Refresh]
                                            : string.Empty;

    public string Settings_S3Path => _dic.ContainsKey(Phrases.Settings_S3Path) ? _dic[Phrases.Settings_S3Path] : string.Empty;

    /// <summary>
    /// Menu_ labels, ContainsKey form.
    /// </summary>
    public string Menu_Cropped => _dic.ContainsKey(Phrases.Menu_Cropped) ? _dic[Phrases.Menu_Cropped] : string.Empty;

    public string Menu_Full => _dic.ContainsKey(Phrases.Menu_Full) ? _dic[Phrases.Menu_Full] : string.Empty;

    public string Menu_Show => _dic.ContainsKey(Phrases.Menu_Show) ? _dic[Phrases.Menu_Show] : string.Empty;

    public string Menu_Open => _dic.ContainsKey(Phrases.Menu_Open) ? _dic[Phrases.Menu_Open] : string.Empty;

    public string Menu_Settings => _dic.ContainsKey(Phrases.Menu_Settings) ? _dic[Phrases.Menu_Settings] : string.Empty;

    public string Menu_AboutGarsatra => _dic.ContainsKey(Phrases.Menu_AboutGarsatra)
                                            ? _dic[Phrases.Menu_AboutGarsatra]
                                            : string.Empty;

    /// <summary>
    /// Indexer form among ContainsKey menu getters. It throws if the key is absent.
    /// </summary>
    public string SettingsWindow_Button_Reset => _dic[Phrases.SettingsWindow_Button_Reset] ?? string.Empty;
    /// <summary>
    /// ContainsKey form resumes for the remaining menu labels.
    /// </summary>
    public string Menu_Feedback => _dic.ContainsKey(Phrases.Menu_Feedback) ? _dic[Phrases.Menu_Feedback] : string.Empty;

    public string Menu_Quit => _dic.ContainsKey(Phrases.Menu_Quit) ? _dic[Phrases.Menu_Quit] : string.Empty;

    /// <summary>
    /// ContainsKey form.
    /// </summary>
    public string Folder_Unsorted => _dic.ContainsKey(Phrases.Folder_Unsorted)
                                         ? _dic[Phrases.Folder_Unsorted]
                                         : string.Empty;

    /// <summary>
    /// Print_ labels, ContainsKey form.
    /// </summary>
    public string Print_Title => _dic.ContainsKey(Phrases.Print_Title) ? _dic[Phrases.Print_Title] : string.Empty;

    public string Print_CancelButton => _dic.ContainsKey(Phrases.Print_CancelButton)
                                            ? _dic[Phrases.Print_CancelButton]
                                            : string.Empty;

    public string Print_FitWidth => _dic.ContainsKey(Phrases.Print_FitWidth) ? _dic[Phrases.Print_FitWidth] : string.Empty;

    /// <summary>
    /// Webcam_ labels, ContainsKey form.
    /// </summary>
    public string Webcam_Title => _dic.ContainsKey(Phrases.Webcam_Title) ? _dic[Phrases.Webcam_Title] : string.Empty;

    public string Webcam_Filename => _dic.ContainsKey(Phrases.Webcam_Filename)
                                         ? _dic[Phrases.Webcam_Filename]
                                         : string.Empty;

    /// <summary>
    /// SelectApp_ labels, ContainsKey form, with separate OK and Cancel keys from the message-box
    /// buttons below.
    /// </summary>
    public string SelectApp_Name => _dic.ContainsKey(Phrases.SelectApp_Name) ? _dic[Phrases.SelectApp_Name] : string.Empty;

    public string SelectApp_Command => _dic.ContainsKey(Phrases.SelectApp_Command)
                                           ? _dic[Phrases.SelectApp_Command]
                                           : string.Empty;

    public string SelectApp_OK => _dic.ContainsKey(Phrases.SelectApp_OK) ? _dic[Phrases.SelectApp_OK] : string.Empty;

    public string SelectApp_Cancel => _dic.ContainsKey(Phrases.SelectApp_Cancel) ? _dic[Phrases.SelectApp_Cancel] : string.Empty;

    public string SelectApp_Title => _dic.ContainsKey(Phrases.SelectApp_Title) ? _dic[Phrases.SelectApp_Title] : string.Empty;

    public string SelectApp_Add => _dic.ContainsKey(Phrases.SelectApp_Add) ? _dic[Phrases.SelectApp_Add] : string.Empty;

    /// <summary>
    /// Menu labels for video and the drop zone, ContainsKey form.
    /// </summary>
    public string Menu_StreamVideo => _dic.ContainsKey(Phrases.Menu_StreamVideo)
                                          ? _dic[Phrases.Menu_StreamVideo]
                                          : string.Empty;

    public string Menu_ShowHideDropzone => _dic.ContainsKey(Phrases.Menu_ShowHideDropzone)
                                               ? _dic[Phrases.Menu_ShowHideDropzone]
                                               : string.Empty;

    /// <summary>
    /// Upload result notices, with separate keys for success, failure and cancellation, all in the
    /// ContainsKey form.
    /// </summary>
    public string Notify_FileUploadSuccess => _dic.ContainsKey(Phrases.Notify_FileUploadSuccess)
                                                  ? _dic[Phrases.Notify_FileUploadSuccess]
                                                  : string.Empty;

    public string Notify_FileUploadFail => _dic.ContainsKey(Phrases.Notify_FileUploadFail)
                                               ? _dic[Phrases.Notify_FileUploadFail]
                                               : string.Empty;

    public string Notify_FileUploadCancel => _dic.ContainsKey(Phrases.Notify_FileUploadCancel)
                                                 ? _dic[Phrases.Notify_FileUploadCancel]
                                                 : string.Empty;

    /// <summary>
    /// FolderList_ labels, ContainsKey form.
    /// </summary>
    public string FolderList_Folders => _dic.ContainsKey(Phrases.FolderList_Folders)
                                            ? _dic[Phrases.FolderList_Folders]
                                            : string.Empty;

    public string FolderList_Share => _dic.ContainsKey(Phrases.FolderList_Share)
                                          ? _dic[Phrases.FolderList_Share]
                                          : string.Empty;

    public string ShareWindow_UploadToGarsatra => _dic.ContainsKey(Phrases.ShareWindow_UploadToGarsatra)
                                                      ? _dic[Phrases.ShareWindow_UploadToGarsatra]
                                                      : string.Empty;

    /// <summary>
    /// ContainsKey form for the upload menu and dialog labels.
    /// </summary>
    public string Menu_UploadFile => _dic.ContainsKey(Phrases.Menu_UploadFile) ? _dic[Phrases.Menu_UploadFile] : string.Empty;

    public string Menu_CancelUploadFile => _dic.ContainsKey(Phrases.Menu_CancelUploadFile)
                                               ? _dic[Phrases.Menu_CancelUploadFile]
                                               : string.Empty;

    public string UploadDialog_Title => _dic.ContainsKey(Phrases.UploadDialog_Title)
                                            ? _dic[Phrases.UploadDialog_Title]
                                            : string.Empty;

    /// <summary>
    /// ContainsKey form.
    /// </summary>
    public string RVideo_FileSaved => _dic.ContainsKey(Phrases.RVideo_FileSaved)
                                          ? _dic[Phrases.RVideo_FileSaved]
                                          : string.Empty;

    /// <summary>
    /// The MessageBoxEx_ group uses the indexer form throughout. All six keys must be present in
    /// the selected map, or reading the matching getter throws.
    /// </summary>
    public string MessageBoxEx_DoNotAskAgain => _dic[Phrases.MessageBoxEx_DoNotAskAgain] ?? string.Empty;
    public string MessageBoxEx_DoNotShowAgain => _dic[Phrases.MessageBoxEx_DoNotShowAgain] ?? string.Empty;
    public string MessageBoxEx_Button_Ok => _dic[Phrases.MessageBoxEx_Button_Ok] ?? string.Empty;
    public string MessageBoxEx_Button_Yes => _dic[Phrases.MessageBoxEx_Button_Yes] ?? string.Empty;
    public string MessageBoxEx_Button_No => _dic[Phrases.MessageBoxEx_Button_No] ?? string.Empty;
    public string MessageBoxEx_Button_Cancel => _dic[Phrases.MessageBoxEx_Button_Cancel] ?? string.Empty;

    /// <summary>
    /// Download and upload result notices, ContainsKey form.
    /// </summary>
    public string Notify_VideoUploadFail => _dic.ContainsKey(Phrases.Notify_VideoUploadFail)
                                                ? _dic[Phrases.Notify_VideoUploadFail]
                                                : string.Empty;

    public string Notify_FailDownloadFile => _dic.ContainsKey(Phrases.Notify_FailDownloadFile)
                                                 ? _dic[Phrases.Notify_FailDownloadFile]
                                                 : string.Empty;

    public string Notify_SucceededDownloadFile => _dic.ContainsKey(Phrases.Notify_SucceededDownloadFile)
                                                      ? _dic[Phrases.Notify_SucceededDownloadFile]
                                                      : string.Empty;

    /// <summary>
    /// ContainsKey form.
    /// </summary>
    public string NoWebcam => _dic.ContainsKey(Phrases.NoWebcam) ? _dic[Phrases.NoWebcam] : string.Empty;

    /// <summary>
    /// Both drop-zone tooltip parts use the indexer form, so each key must be present.
    /// </summary>
    public string Dropzone_HideTooltip1 => _dic[Phrases.Dropzone_HideTooltip1] ?? string.Empty;

    public string Dropzone_HideTooltip2 => _dic[Phrases.Dropzone_HideTooltip2] ?? string.Empty;

    /// <summary>
    /// S3 bucket notices. The first two use the ContainsKey form, and the third uses the indexer
    /// form.
    /// </summary>
    public string Notify_FailListS3Buckets => _dic.ContainsKey(Phrases.Notify_FailListS3Buckets)
                                                  ? _dic[Phrases.Notify_FailListS3Buckets]
                                                  : string.Empty;

    public string Notify_WrongS3Bucket => _dic.ContainsKey(Phrases.Notify_WrongS3Bucket)
                                             ? _dic[Phrases.Notify_WrongS3Bucket]
                                             : string.Empty;

    /// <summary>
    /// Indexer form. It throws when the key is missing, unlike the two getters just above.
    /// </summary>
    public string Notify_ListS3BucketsUpdated => _dic[Phrases.Notify_ListS3BucketsUpdated] ?? string.Empty;

    /// <summary>
    /// Game-shot labels, ContainsKey form.
    /// </summary>
    public string Settings_SaveGameShotsPath => _dic.ContainsKey(Phrases.Settings_SaveGameShotsPath)
                                                    ? _dic[Phrases.Settings_SaveGameShotsPath]
                                                    : string.Empty;

    public string Games_PressKeyToTakeShot => _dic.ContainsKey(Phrases.Games_PressKeyToTakeShot)
                                                  ? _dic[Phrases.Games_PressKeyToTakeShot]
                                                  : string.Empty;

    public string Games_ShotTaken => _dic.ContainsKey(Phrases.Games_ShotTaken)
                                         ? _dic[Phrases.Games_ShotTaken]
                                         : string.Empty;

    public string Games_GreetingText => _dic.ContainsKey(Phrases.Games_GreetingText)
                                            ? _dic[Phrases.Games_GreetingText]
                                            : string.Empty;

    /// <summary>
    /// ContainsKey form for the file-name template description and the About_ links that follow.
    /// </summary>
    public string Settings_FilenameTemplateDescription => _dic.ContainsKey(Phrases.Settings_FilenameTemplateDescription)
                                                              ? _dic[Phrases.Settings_FilenameTemplateDescription]
                                                              : string.Empty;

    public string About_ThirdParty => _dic.ContainsKey(Phrases.About_ThirdParty) ? _dic[Phrases.About_ThirdParty] : string.Empty;

    public string About_ChangeLog => _dic.ContainsKey(Phrases.About_ChangeLog) ? _dic[Phrases.About_ChangeLog] : string.Empty;

    public string Settings_PrivitixGamesLink => _dic.ContainsKey(Phrases.Settings_PrivitixGamesLink)
                                                 ? _dic[Phrases.Settings_PrivitixGamesLink]
                                                 : string.Empty;

    /// <summary>
    /// Short names are kept exactly as declared in the enum. The property name must equal the enum
    /// member name for announcements and GetValueByName to reach it.
    /// </summary>
    public string MFG => _dic.ContainsKey(Phrases.MFG) ? _dic[Phrases.MFG] : string.Empty;

    public string Settings_MFGKey => _dic.ContainsKey(Phrases.Settings_MFGKey) ? _dic[Phrases.Settings_MFGKey] : string.Empty;

    /// <summary>
    /// RSA key labels, ContainsKey form, with one key for each message.
    /// </summary>
    public string Settings_RSAKey => _dic.ContainsKey(Phrases.Settings_RSAKey) ? _dic[Phrases.Settings_RSAKey] : string.Empty;

    public string Settings_DelRSAKey => _dic.ContainsKey(Phrases.Settings_DelRSAKey)
                                            ? _dic[Phrases.Settings_DelRSAKey]
                                            : string.Empty;

    public string Settings_WrongRSAKey => _dic.ContainsKey(Phrases.Settings_WrongRSAKey)
                                              ? _dic[Phrases.Settings_WrongRSAKey]
                                              : string.Empty;

    public string Settings_WrongRSAKeyPassword => _dic.ContainsKey(Phrases.Settings_WrongRSAKeyPassword)
                                                      ? _dic[Phrases.Settings_WrongRSAKeyPassword]
                                                      : string.Empty;

    public string Settings_WrongRSAKeyPath => _dic.ContainsKey(Phrases.Settings_WrongRSAKeyPath)
                                                  ? _dic[Phrases.Settings_WrongRSAKeyPath]
                                                  : string.Empty;

    public string Settings_PassPhrase => _dic.ContainsKey(Phrases.Settings_PassPhrase)
                                             ? _dic[Phrases.Settings_PassPhrase]
                                             : string.Empty;

    /// <summary>
    /// Menu and notice labels, ContainsKey form.
    /// </summary>
    public string Menu_LatestUploads => _dic.ContainsKey(Phrases.Menu_LatestUploads)
                                            ? _dic[Phrases.Menu_LatestUploads]
                                            : string.Empty;

    public string Menu_GarsatraStorage => _dic.ContainsKey(Phrases.Menu_GarsatraStorage)
                                              ? _dic[Phrases.Menu_GarsatraStorage]
                                              : string.Empty;

    public string Notify_CantCopyLink => _dic.ContainsKey(Phrases.Notify_CantCopyLink)
                                             ? _dic[Phrases.Notify_CantCopyLink]
                                             : string.Empty;

    public string Notify_CantShortenLink => _dic.ContainsKey(Phrases.Notify_CantShortenLink)
                                                ? _dic[Phrases.Notify_CantShortenLink]
                                                : string.Empty;

    /// <summary>
    /// ContainsKey form.
    /// </summary>
    public string Settings_ShowItemInExplorer => _dic.ContainsKey(Phrases.Settings_ShowItemInExplorer)
                                                     ? _dic[Phrases.Settings_ShowItemInExplorer]
                                                     : string.Empty;

    /// <summary>
    /// Explorer context-menu labels, one key for each upload target, all in the ContainsKey form.
    /// </summary>
    public string ExplorerContextMenu_UploadToGarsatra => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToGarsatra)
                                                              ? _dic[Phrases.ExplorerContextMenu_UploadToGarsatra]
                                                              : string.Empty;

    public string ExplorerContextMenu_UploadToFTP => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToFTP)
                                                         ? _dic[Phrases.ExplorerContextMenu_UploadToFTP]
                                                         : string.Empty;

    public string ExplorerContextMenu_UploadToFTPS => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToFTPS)
                                                          ? _dic[Phrases.ExplorerContextMenu_UploadToFTPS]
                                                          : string.Empty;

    public string ExplorerContextMenu_UploadToSFTP => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToSFTP)
                                                          ? _dic[Phrases.ExplorerContextMenu_UploadToSFTP]
                                                          : string.Empty;

    public string ExplorerContextMenu_UploadToWebDAV => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToWebDAV)
                                                            ? _dic[Phrases.ExplorerContextMenu_UploadToWebDAV]
                                                            : string.Empty;

    public string ExplorerContextMenu_UploadToS3 => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToS3)
                                                        ? _dic[Phrases.ExplorerContextMenu_UploadToS3]
                                                        : string.Empty;

    public string ExplorerContextMenu_UploadToS3Compatible => _dic.ContainsKey(Phrases.ExplorerContextMenu_UploadToS3Compatible)
                                                                  ? _dic[Phrases.ExplorerContextMenu_UploadToS3Compatible]
                                                                  : string.Empty;

    /// <summary>
    /// ContainsKey form.
    /// </summary>
    public string Video_NoSound => _dic.ContainsKey(Phrases.Video_NoSound) ? _dic[Phrases.Video_NoSound] : string.Empty;

    /// <summary>
    /// RecordVideo labels for setup and buttons, ContainsKey form. The On and Off variants are
    /// separate keys, so each state has its own text.
    /// </summary>
    public string RecordVideoSetAudio => _dic.ContainsKey(Phrases.RecordVideoSetAudio)
                                             ? _dic[Phrases.RecordVideoSetAudio]
                                             : string.Empty;

    public string RecordVideoSetWebcam => _dic.ContainsKey(Phrases.RecordVideoSetWebcam)
                                              ? _dic[Phrases.RecordVideoSetWebcam]
                                              : string.Empty;

    public string RecordVideoTitleBar => _dic.ContainsKey(Phrases.RecordVideoTitleBar)
                                             ? _dic[Phrases.RecordVideoTitleBar]
                                             : string.Empty;

    public string RecordVideoButtonFullscreen => _dic.ContainsKey(Phrases.RecordVideoButtonFullscreen)
                                                     ? _dic[Phrases.RecordVideoButtonFullscreen]
                                                     : string.Empty;

    public string RecordVideoButtonArea => _dic.ContainsKey(Phrases.RecordVideoButtonArea)
                                               ? _dic[Phrases.RecordVideoButtonArea]
                                               : string.Empty;

    public string RecordVideoButtonAudioOn => _dic.ContainsKey(Phrases.RecordVideoButtonAudioOn)
                                                  ? _dic[Phrases.RecordVideoButtonAudioOn]
                                                  : string.Empty;

    public string RecordVideoButtonAudioOff => _dic.ContainsKey(Phrases.RecordVideoButtonAudioOff)
                                                   ? _dic[Phrases.RecordVideoButtonAudioOff]
                                                   : string.Empty;

    public string RecordVideoButtonWebcamOn => _dic.ContainsKey(Phrases.RecordVideoButtonWebcamOn)
                                                   ? _dic[Phrases.RecordVideoButtonWebcamOn]
                                                   : string.Empty;

    public string RecordVideoButtonWebcamOff => _dic.ContainsKey(Phrases.RecordVideoButtonWebcamOff)
                                                    ? _dic[Phrases.RecordVideoButtonWebcamOff]
                                                    : string.Empty;

    public string RecordVideoDummyTooltip => _dic.ContainsKey(Phrases.RecordVideoDummyTooltip)
                                                 ? _dic[Phrases.RecordVideoDummyTooltip]
                                                 : string.Empty;

    public string RecordVideoButtonSettings => _dic.ContainsKey(Phrases.RecordVideoButtonSettings)
                                                   ? _dic[Phrases.RecordVideoButtonSettings]
                                                   : string.Empty;

    public string RecordVideoButtonRecord => _dic.ContainsKey(Phrases.RecordVideoButtonRecord)
                                                 ? _dic[Phrases.RecordVideoButtonRecord]
                                                 : string.Empty;

    /// <summary>
    /// RecordVideo settings labels, ContainsKey form.
    /// </summary>
    public string RecordVideoSettingsTitleBar => _dic.ContainsKey(Phrases.RecordVideoSettingsTitleBar)
                                                     ? _dic[Phrases.RecordVideoSettingsTitleBar]
                                                     : string.Empty;

    public string RecordVideoSettingsFPS => _dic.ContainsKey(Phrases.RecordVideoSettingsFPS)
                                                ? _dic[Phrases.RecordVideoSettingsFPS]
                                                : string.Empty;

    public string RecordVideoSettingsQuality => _dic.ContainsKey(Phrases.RecordVideoSettingsQuality)
                                                    ? _dic[Phrases.RecordVideoSettingsQuality]
                                                    : string.Empty;

    public string RecordVideoSettingsWebcam => _dic.ContainsKey(Phrases.RecordVideoSettingsWebcam)
                                                   ? _dic[Phrases.RecordVideoSettingsWebcam]
                                                   : string.Empty;

    public string RecordVideoSettingsToolPanel => _dic.ContainsKey(Phrases.RecordVideoSettingsToolPanel)
                                                      ? _dic[Phrases.RecordVideoSettingsToolPanel]
                                                      : string.Empty;

    /// <summary>
    /// The tool-panel state labels are wrapped over several lines only for length. They use the
    /// same ContainsKey form.
    /// </summary>
    public string RecordVideoSettingsToolPanelStates_Pinned =>
        _dic.ContainsKey(Phrases.RecordVideoSettingsToolPanelStates_Pinned)
            ? _dic[Phrases.RecordVideoSettingsToolPanelStates_Pinned]
            : string.Empty;

    public string RecordVideoSettingsToolPanelStates_Floated =>
        _dic.ContainsKey(Phrases.RecordVideoSettingsToolPanelStates_Floated)
            ? _dic[Phrases.RecordVideoSettingsToolPanelStates_Floated]
            : string.Empty;

    public string RecordVideoSettingsToolPanelStates_Hidden =>
        _dic.ContainsKey(Phrases.RecordVideoSettingsToolPanelStates_Hidden)
            ? _dic[Phrases.RecordVideoSettingsToolPanelStates_Hidden]
            : string.Empty;

    /// <summary>
    /// Position labels for four sides, each a separate ContainsKey lookup.
    /// </summary>
    public string RecordVideoSettingsDashPos_Top => _dic.ContainsKey(Phrases.RecordVideoSettingsDashPos_Top)
                                                        ? _dic[Phrases.RecordVideoSettingsDashPos_Top]
                                                        : string.Empty;

    public string RecordVideoSettingsDashPos_Bottom => _dic.ContainsKey(Phrases.RecordVideoSettingsDashPos_Bottom)
                                                           ? _dic[Phrases.RecordVideoSettingsDashPos_Bottom]
                                                           : string.Empty;

    public string RecordVideoSettingsDashPos_Left => _dic.ContainsKey(Phrases.RecordVideoSettingsDashPos_Left)
                                                         ? _dic[Phrases.RecordVideoSettingsDashPos_Left]
                                                         : string.Empty;

    public string RecordVideoSettingsDashPos_Right => _dic.ContainsKey(Phrases.RecordVideoSettingsDashPos_Right)
                                                          ? _dic[Phrases.RecordVideoSettingsDashPos_Right]
                                                          : string.Empty;

    /// <summary>
    /// Monitor, audio and capture option labels, ContainsKey form.
    /// </summary>
    public string RecordVideoSettingsMonitor => _dic.ContainsKey(Phrases.RecordVideoSettingsMonitor)
                                                    ? _dic[Phrases.RecordVideoSettingsMonitor]
                                                    : string.Empty;

    public string RecordVideoSettingsAudioInputs => _dic.ContainsKey(Phrases.RecordVideoSettingsAudioInputs)
                                                        ? _dic[Phrases.RecordVideoSettingsAudioInputs]
                                                        : string.Empty;

    public string RecordVideoSettingsCaptureCursor => _dic.ContainsKey(Phrases.RecordVideoSettingsCaptureCursor)
                                                          ? _dic[Phrases.RecordVideoSettingsCaptureCursor]
                                                          : string.Empty;

    public string RecordVideoSettingsCaptureClicks => _dic.ContainsKey(Phrases.RecordVideoSettingsCaptureClicks)
                                                          ? _dic[Phrases.RecordVideoSettingsCaptureClicks]
                                                          : string.Empty;

    /// <summary>
    /// Dash button labels, ContainsKey form.
    /// </summary>
    public string RecordVideoDashButtonStop => _dic.ContainsKey(Phrases.RecordVideoDashButtonStop)
                                                   ? _dic[Phrases.RecordVideoDashButtonStop]
                                                   : string.Empty;

    public string RecordVideoDashButtonPause => _dic.ContainsKey(Phrases.RecordVideoDashButtonPause)
                                                    ? _dic[Phrases.RecordVideoDashButtonPause]
                                                    : string.Empty;

    public string RecordVideoDashButtonWebcam => _dic.ContainsKey(Phrases.RecordVideoDashButtonWebcam)
                                                     ? _dic[Phrases.RecordVideoDashButtonWebcam]
                                                     : string.Empty;

    public string RecordVideoDashButtonArrow => _dic.ContainsKey(Phrases.RecordVideoDashButtonArrow)
                                                    ? _dic[Phrases.RecordVideoDashButtonArrow]
                                                    : string.Empty;

    public string RecordVideoDashButtonRectangle => _dic.ContainsKey(Phrases.RecordVideoDashButtonRectangle)
                                                        ? _dic[Phrases.RecordVideoDashButtonRectangle]
                                                        : string.Empty;

    public string RecordVideoDashButtonPen => _dic.ContainsKey(Phrases.RecordVideoDashButtonPen)
                                                  ? _dic[Phrases.RecordVideoDashButtonPen]
                                                  : string.Empty;

    /// <summary>
    /// Preview labels, ContainsKey form, including the wrapped hint getters that follow.
    /// </summary>
    public string RecordVideoPreviewRecord => _dic.ContainsKey(Phrases.RecordVideoPreviewRecord)
                                                   ? _dic[Phrases.RecordVideoPreviewRecord]
                                                   : string.Empty;

    public string RecordVideoPreviewRewrite => _dic.ContainsKey(Phrases.RecordVideoPreviewRewrite)
                                                   ? _dic[Phrases.RecordVideoPreviewRewrite]
                                                   : string.Empty;

    public string RecordVideoPreviewFilename => _dic.ContainsKey(Phrases.RecordVideoPreviewFilename)
                                                    ? _dic[Phrases.RecordVideoPreviewFilename]
                                                    : string.Empty;

    public string RecordVideoPreviewYouTubeDescriptionHint =>
        _dic.ContainsKey(Phrases.RecordVideoPreviewYouTubeDescriptionHint)
            ? _dic[Phrases.RecordVideoPreviewYouTubeDescriptionHint]
            : string.Empty;

    public string RecordVideoPreviewYouTubeTagsHint => _dic.ContainsKey(Phrases.RecordVideoPreviewYouTubeTagsHint)
                                                           ? _dic[Phrases.RecordVideoPreviewYouTubeTagsHint]
                                                           : string.Empty;

    /// <summary>
    /// Hotkey labels, ContainsKey form.
    /// </summary>
    public string HotkeyNotSet => _dic.ContainsKey(Phrases.HotkeyNotSet) ? _dic[Phrases.HotkeyNotSet] : string.Empty;

    public string HotkeyEnter => _dic.ContainsKey(Phrases.HotkeyEnter) ? _dic[Phrases.HotkeyEnter] : string.Empty;

    public string HotkeyTooltip => _dic.ContainsKey(Phrases.HotkeyTooltip) ? _dic[Phrases.HotkeyTooltip] : string.Empty;

    public string HotkeyTooltip_General => _dic.ContainsKey(Phrases.HotkeyTooltip_General)
                                               ? _dic[Phrases.HotkeyTooltip_General]
                                               : string.Empty;

    /// <summary>
    /// Frame-rate and quality labels, ContainsKey form, with one key for each quality level.
    /// </summary>
    public string Settings_FrozenShot => _dic.ContainsKey(Phrases.Settings_FrozenShot)
                                             ? _dic[Phrases.Settings_FrozenShot]
                                             : string.Empty;

    public string Video_FramesPerSecond => _dic.ContainsKey(Phrases.Video_FramesPerSecond)
                                               ? _dic[Phrases.Video_FramesPerSecond]
                                               : string.Empty;

    public string Video_LowQuality => _dic.ContainsKey(Phrases.Video_LowQuality) ? _dic[Phrases.Video_LowQuality] : string.Empty;

    public string Video_MediumQuality => _dic.ContainsKey(Phrases.Video_MediumQuality)
                                             ? _dic[Phrases.Video_MediumQuality]
                                             : string.Empty;

    public string Video_HighQuality => _dic.ContainsKey(Phrases.Video_HighQuality) ? _dic[Phrases.Video_HighQuality] : string.Empty;

    /// <summary>
    /// Indexer form. It throws if the key is missing from the selected map.
    /// </summary>
    public string Settings_ResetHotkeys => _dic[Phrases.Settings_ResetHotkeys] ?? string.Empty;

    /// <summary>
    /// WelcomeWindow_ labels, ContainsKey form. Each numbered row is a separate key, so a language
    /// can leave a row blank.
    /// </summary>
    public string WelcomeWindow_Welcome => _dic.ContainsKey(Phrases.WelcomeWindow_Welcome)
                                               ? _dic[Phrases.WelcomeWindow_Welcome]
                                               : string.Empty;

    public string WelcomeWindow_BestAd => _dic.ContainsKey(Phrases.WelcomeWindow_BestAd)
                                              ? _dic[Phrases.WelcomeWindow_BestAd]
                                              : string.Empty;

    public string WelcomeWindow_Row1 => _dic.ContainsKey(Phrases.WelcomeWindow_Row1) ? _dic[Phrases.WelcomeWindow_Row1] : string.Empty;

    public string WelcomeWindow_Row2 => _dic.ContainsKey(Phrases.WelcomeWindow_Row2) ? _dic[Phrases.WelcomeWindow_Row2] : string.Empty;

    public string WelcomeWindow_Row3 => _dic.ContainsKey(Phrases.WelcomeWindow_Row3) ? _dic[Phrases.WelcomeWindow_Row3] : string.Empty;

    public string WelcomeWindow_Row4 => _dic.ContainsKey(Phrases.WelcomeWindow_Row4) ? _dic[Phrases.WelcomeWindow_Row4] : string.Empty;

    public string WelcomeWindow_Row5 => _dic.ContainsKey(Phrases.WelcomeWindow_Row5) ? _dic[Phrases.WelcomeWindow_Row5] : string.Empty;

    public string WelcomeWindow_Row6 => _dic.ContainsKey(Phrases.WelcomeWindow_Row6) ? _dic[Phrases.WelcomeWindow_Row6] : string.Empty;

    public string WelcomeWindow_Upgrade => _dic.ContainsKey(Phrases.WelcomeWindow_Upgrade)
                                               ? _dic[Phrases.WelcomeWindow_Upgrade]
                                               : string.Empty;

    /// <summary>
    /// Upgrade rows with letter suffixes are three distinct keys, each looked up on its own.
    /// </summary>
    public string WelcomeWindow_UpgradeRow1a => _dic.ContainsKey(Phrases.WelcomeWindow_UpgradeRow1a)
                                                    ? _dic[Phrases.WelcomeWindow_UpgradeRow1a]
                                                    : string.Empty;

    public string WelcomeWindow_UpgradeRow1b => _dic.ContainsKey(Phrases.WelcomeWindow_UpgradeRow1b)
                                                    ? _dic[Phrases.WelcomeWindow_UpgradeRow1b]
                                                    : string.Empty;

    public string WelcomeWindow_UpgradeRow1c => _dic.ContainsKey(Phrases.WelcomeWindow_UpgradeRow1c)
                                                    ? _dic[Phrases.WelcomeWindow_UpgradeRow1c]
                                                    : string.Empty;

    public string WelcomeWindow_UpgradeRow2 => _dic.ContainsKey(Phrases.WelcomeWindow_UpgradeRow2)
                                                   ? _dic[Phrases.WelcomeWindow_UpgradeRow2]
                                                   : string.Empty;

    /// <summary>
    /// The last phrase property, ContainsKey form. A new phrase needs a Phrases member, an entry in
    /// each language map, and a property with the same name here to be announced and found by name.
    /// </summary>
    public string WelcomeWindow_Close => _dic.ContainsKey(Phrases.WelcomeWindow_Close)
                                             ? _dic[Phrases.WelcomeWindow_Close]
                                             : string.Empty;
  }
}
