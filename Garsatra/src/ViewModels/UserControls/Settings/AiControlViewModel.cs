/*
 * Backs the AI settings page. It reports whether OCR is available, using the language-pack and
 * Windows-version checks in OCRHelper, and builds status labels from those checks. It can also
 * test the stored AI API key. A change of the Language setting re-raises the two labels, and the
 * key test disables its button while the check runs.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.AI;
using Garsatra.Services.Managers;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class AiControlViewModel : DefaultPropertyChanged
    {
        public AiControlViewModel()
        {
            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
        }

        public bool IsLanguageSupported => OCRHelper.IsLanguageSupported;

        public bool IsWindowsSupported => OCRHelper.IsWindowsSupported;

        /// <summary>
        /// The checkbox is enabled only when both checks pass.
        /// </summary>
        public bool IsCheckboxActive => IsLanguageSupported && IsWindowsSupported;

        public bool IsTestButtonActive
        {
            get => _isTestButtonActive;
            set
            {
                _isTestButtonActive = value;
                OnPropertyChanged(nameof(IsTestButtonActive));
            }
        }

        /// <summary>
        /// Gives the pack label, then " - ", then the localized supported or not-supported text.
        /// </summary>
        public string OCRLanguagePack => IsLanguageSupported ? Strings.OCR_LanguagePack + " - " + Strings.Settings_Supported : Strings.OCR_LanguagePack + " - " + Strings.Settings_NotSupported;

        public string WindowsVersion => IsWindowsSupported ? Strings.OCR_WindowsVersion + " - " + Strings.Settings_Supported : Strings.OCR_WindowsVersion + " - " + Strings.Settings_NotSupported;

        private bool _isTestButtonActive = true;

        #region Commands

        private IAsyncCommand _checkGPTKey;

        public IAsyncCommand CheckKeyCommand => _checkGPTKey ?? (_checkGPTKey = new AsyncCommand(CheckKey));

        #endregion

        #region Private

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            // Both labels are rebuilt from Strings on each get, so raising them makes the view
            // fetch the text again.
            if (e.PropertyName == nameof(GarsatraSettings.Default.Language))
            {
                OnPropertyChanged(nameof(OCRLanguagePack));
                OnPropertyChanged(nameof(WindowsVersion));
            }
        }

        private async Task CheckKey()
        {
            // The button stays disabled from here until the result notification has been shown.
            IsTestButtonActive = false;
            // The stored key is decrypted before it is sent for validation.
            var isValid = await ContentSafetyChecker.IsApiKeyValid(CryptoHelper.Decrypt(GarsatraSettings.Default.AIAPIKey, "CheckKey"));
            NotificationManager.ShowSimpleText(isValid ? Strings.Settings_TestConnectionSuccess : Strings.Settings_TestConnectionFail);
            IsTestButtonActive = true;
        }

        #endregion
    }
}
