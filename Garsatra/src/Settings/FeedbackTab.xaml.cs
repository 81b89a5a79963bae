/*
 * Settings tab for sending user feedback. When uploading is possible, the constructor fetches the
 * signed-in user's email on a thread-pool thread and writes it into the email box through the
 * dispatcher. The email text is checked on every change, and the result goes into the IsValidEmail
 * dependency property. The send button disables the panel, awaits SendFeedback (which records
 * analytics and logs the outcome), shows a thank-you or failure notification, and then enables the
 * panel again.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Garsatra.GoogleAnalytics;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Services.Core.Transport;
using Garsatra.Services.Garsatra;
using Garsatra.Services.Garsatra.API;
using Garsatra.Services.Garsatra.Transport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garsatra.Settings
{
    public partial class FeedbackTab
    {
        /// <summary>
        /// Defaults to true so the empty field starts out counting as valid.
        /// </summary>
        public static readonly DependencyProperty IsValidEmailProperty = DependencyProperty.Register("IsValidEmail", typeof(bool),
            typeof(FeedbackTab),
            new PropertyMetadata(true));

        public bool IsValidEmail
        {
            get { return (bool)GetValue(IsValidEmailProperty); }
            set {
                SetValue(IsValidEmailProperty, value);
            }
        }

        public FeedbackTab()
        {
            InitializeComponent();
            SetEmail();
        }

        private void SetEmail()
        {
            if (GarsatraUploader.Instance.IsAbleToUpload)
            {
                // The fetch runs off the UI thread, which is why ObtainEmail must marshal its
                // write to TbEmail.
                ThreadPool.QueueUserWorkItem(ObtainEmail);
            }
            // Validation runs at once on the current text, without waiting for the background
            // fetch.
            ValidateEmail();
        }

        private async void ObtainEmail(object state)
        {
            try
            {
                var request = await UserInfoRequest.Send();
                // The reply is expected to be a JSON object whose "user" object holds "mail". If
                // any step is missing, the method returns quietly and the box is left untouched.
                var info = JsonConvert.DeserializeObject<Dictionary<string, object>>(request);
                object val;
                if (!info.TryGetValue("user", out val))
                    return;

                var data = val as JObject;
                JToken valToken;
                if (data == null || !data.TryGetValue("mail", out valToken))
                    return;

                // Invoke runs the setter on the UI thread, because this code may still be running
                // on a pool thread after the await.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action<string>(s => { TbEmail.Text = s; }), valToken.ToObject<string>());
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("FeedbackTab", "ObtainEmail", ex);
            }
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            pnlFeedback.IsEnabled = false;
            // An unchecked or indeterminate checkbox both count as "do not attach logs".
            if (await SendFeedback(TbFeedback.Text, TbEmail.Text, CbIsAttachLogs.IsChecked.GetValueOrDefault()))
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Feedback_ThankYou);
                // The text is cleared only on success, so after a failure the user can send the
                // same message again.
                TbFeedback.Text = "";
            }
            else
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Feedback_FailedToSendFeedback);
            }
            pnlFeedback.IsEnabled = true;
        }

        private void TbEmail_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateEmail();
        }

        private void ValidateEmail()
        {
            // An empty address is accepted because the email is optional.
            if (string.IsNullOrEmpty(TbEmail.Text))
            {
                IsValidEmail = true;
                return;
            }

            try
            {
                // MailAddress throws on malformed input. For example, "abc" lands in the catch and
                // sets IsValidEmail to false, and whitespace-only text also reaches this parse.
                var mail = new MailAddress(TbEmail.Text);
                IsValidEmail = true;
            }
            catch
            {
                IsValidEmail = false;
            }
        }

        private static async Task<bool> SendFeedback(string message, string email, bool isAttachLogs)
        {
            try
            {
                GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_feedback", "attach_logs", isAttachLogs ? "on" : "off");
                Response response = await FeedbackRequest.Send(message, email, isAttachLogs);
                if (response.Result)
                {
                    GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_feedback", "send_feedback", "send_success");
                    LogManager.WriteMessageToLog("SendFeedback", "Feedback sent OK");
                }
                else
                {
                    // A failed response that is not an ErrorResponse leaves res null, and the
                    // null-conditional operators then log empty code and description.
                    var res = response as ErrorResponse;
                    GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_feedback", "send_feedback", "send_fail: " + res?.Description);
                    LogManager.WriteMessageToLog("SendFeedback", $"Feedback sent failed: {res?.Code} {res?.Description}");
                }
                return response.Result;
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed send and returns false, so the caller shows the
                // failure notification.
                GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_feedback", "send_feedback", "send_fail");
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }
    }
}
