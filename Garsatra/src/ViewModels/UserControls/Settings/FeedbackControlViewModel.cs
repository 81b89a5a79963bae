/*
 * Backs the feedback form. It holds the user's email and message, validates the email as it is
 * typed, and sends both through FeedbackRequest, attaching logs when the settings ask for it.
 * IsValidEmail is forced to false while a send is in flight and restored afterwards. The email is
 * seeded from the user settings at construction, and again whenever the license manager reports
 * updated settings.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.API;
using Garsatra.ViewModels.Base;
using Serilog.Events;
using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class FeedbackControlViewModel : DefaultPropertyChanged
    {
        public FeedbackControlViewModel()
        {
            FeedbackEmail = Properties.Garsatra.Default.Email;
            LicenseManager.UpdateSettings += LicenseManagerOnUpdateSettings;
        }

        private string _feedbackEmail;
        public string FeedbackEmail
        {
            get => _feedbackEmail;
            set
            {
                _feedbackEmail = value;
                OnPropertyChanged(nameof(FeedbackEmail));

                // An empty email counts as valid, so feedback can be sent without one; otherwise
                // CheckValidEmail decides.
                IsValidEmail = string.IsNullOrEmpty(value) || CheckValidEmail(value);
            }
        }

        private string _feedbackText;
        public string FeedbackText
        {
            get => _feedbackText;
            set
            {
                _feedbackText = value;
                OnPropertyChanged(nameof(FeedbackText));
            }
        }

        private bool _isValidEmail;
        public bool IsValidEmail
        {
            get => _isValidEmail;
            set
            {
                _isValidEmail = value;
                OnPropertyChanged(nameof(IsValidEmail));
            }
        }

        #region Commands

        private IAsyncCommand _sendFeedBackCommand;

        public IAsyncCommand SendFeedBackCommand => _sendFeedBackCommand ?? (_sendFeedBackCommand = new AsyncCommand(SendFeedbackClick));

        #endregion

        #region Private

        private static bool CheckValidEmail(string email)
        {
            var sEmail = email.Trim();

            if (sEmail.EndsWith("."))
            {
                return false;
            }

            try
            {
                var addr = new MailAddress(email);
                return addr.Address == sEmail;
            }
            catch
            {
                return false;
            }
        }

        private async Task SendFeedbackClick()
        {
            // Saves the current validity, clears it while the request runs, and puts the saved
            // value back after either outcome.
            var blocker = IsValidEmail;
            IsValidEmail = false;

            if (await SendFeedback(FeedbackText, FeedbackEmail, GarsatraSettings.Default.Feedback_IsAttachLogs))
            {
                if (!GarsatraSettings.Default.IsHideSuccessNotifications)
                {
                    NotificationManager.ShowSimpleText(Strings.Feedback_ThankYou);
                }

                // Only a successful send clears the message, so after a failure the text is still
                // there to send again.
                FeedbackText = string.Empty;
            }
            else
            {
                NotificationManager.ShowSimpleText(Strings.Feedback_FailedToSendFeedback);
            }

            IsValidEmail = blocker;
        }

        private static async Task<bool> SendFeedback(string message, string email, bool isAttachLogs)
        {
            try
            {
                var response = await FeedbackRequest.Send(message, email, isAttachLogs);

                if (response.Result)
                {
                    LogManager.WriteMessageToLog(nameof(SendFeedback), "Feedback sent OK", LogEventLevel.Information);
                }
                else
                {
                    // A failed response is cast to ErrorResponse so its code and description can
                    // be logged. If it is some other type, the cast gives null and the log line
                    // shows empty values.
                    var error = response as Services.Storages.Core.Transport.ErrorResponse;
                    LogManager.WriteMessageToLog(nameof(SendFeedback), $"Feedback sent failed: {error?.Code} {error?.Description}", LogEventLevel.Information);
                }

                return response.Result;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as a failed send rather than thrown to the
                // caller.
                LogManager.WriteExceptionToLog(e);
            }

            return false;
        }

        private void LicenseManagerOnUpdateSettings()
        {
            // Re-seeds the email from the user settings. This replaces any typed email and re-runs
            // validation through the setter.
            FeedbackEmail = Properties.Garsatra.Default.Email;
        }

        #endregion
    }
}
