/*
 * Hosts a stack of Notification controls in panelNotifications and offers calls from any thread to
 * add plain-text, upload-result and progress notifications. Every public call is marshalled
 * through Dispatcher.Invoke and swallows any exception, so callers never get an error back. Each
 * notification's Hide is wired to DeleteElement, which takes it out of the panel. Progress
 * notifications are also tracked by a caller-supplied Guid, so later updates reach the same
 * control until HideProgress drops it.
 */
using Garsatra.Interfaces;
using Garsatra.Managers.Language;
using NativeHelpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Garsatra.Providers.UI
{
    /// <summary>
    /// Interaction logic for NotificationsFront.xaml
    /// </summary>
    public partial class NotificationsFront : PerMonitorDPIWindow, IProgressBar
    {
        /// <summary>
        /// Maps a caller's progress key to its live notification. Entries are removed only by
        /// HideProgress, not when a notification fades out on its own.
        /// </summary>
        Dictionary<Guid, Notification> progressNotifications = new Dictionary<Guid, Notification>();

        public NotificationsFront()
        {
            InitializeComponent();
        }

        #region Public Functions
        /// <summary>
        /// The seconds argument goes straight to MsecHidingInterval, which is in milliseconds, so
        /// the default of 2000 shows the text for 2 seconds before fading. When add is given, it
        /// becomes the left-click action.
        /// </summary>
        public void ShowSimpleText(string text, int seconds = 2000, Action add = null)
        {
            // Dispatcher.Invoke runs synchronously on the window's thread, so this method returns
            // only after the control is in the panel.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) =>
            {
                try
                {
                    Notification control = new Notification
                    {
                        MainText = text
                    };

                    if (add != null)
                    {
                        control.Behaviour = add;
                    }
                    control.MsecHidingInterval = seconds;

                    control.Hide += DeleteElement;

                    this.panelNotifications.Children.Add(control);
                }
                catch { }
            }), null);
        }

        public void ShowUploadResult(string mainText, string hint, string url, int seconds = 3000)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) =>
            {
                try
                {
                    Notification control = new Notification();

                    control.MsecHidingInterval = seconds;

                    control.MainText = mainText;
                    control.AncillaryText = hint;
                    // Only a non-empty url makes the notification clickable; a click passes the
                    // url to Process.Start and then hides the notification.
                    if (!string.IsNullOrEmpty(url))
                    {
                        control.Behaviour = () =>
                        {
                            Process.Start(url);
                        };
                    }

                    control.Hide += DeleteElement;

                    this.panelNotifications.Children.Add(control);
                }
                catch { }
            }), null);
        }

        public void SetProgress(Guid key, double? value, string text = null)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) =>
            {
                try
                {
                    Notification notification;

                    if (progressNotifications.TryGetValue(key, out notification))
                    {
                        // For a known key the existing control is kept alive, and text is ignored
                        // on these updates.
                        notification.ResetHide();
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(text))
                        {
                            text = LanguageManager.Instance.Notify_ImageLoading;
                        }

                        // A new progress notification waits 2 minutes (120000 ms) without updates
                        // before fading, because each update resets that countdown.
                        notification = new Notification
                        {
                            MainText = text,
                            HasProgress = true,
                            MsecHidingInterval = 120000
                        };

                        progressNotifications[key] = notification;

                        notification.Hide += DeleteElement;

                        this.panelNotifications.Children.Add(notification);
                    }

                    // A null value switches the bar to indeterminate instead of setting Percent.
                    if (value != null)
                    {
                        notification.Percent = value.Value;
                    }
                    else
                    {
                        notification.progress.IsIndeterminate = true;
                    }
                }
                catch { }
            }), null);
        }

        public void HideProgress(Guid key)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) =>
            {
                try
                {
                    Notification notification;
                    if (progressNotifications.TryGetValue(key, out notification))
                    {
                        // Detached first because this method does not stop the control's timers,
                        // so a later fade would otherwise call DeleteElement a second time.
                        notification.Hide -= DeleteElement;
                        progressNotifications.Remove(key);
                        DeleteElement(notification, EventArgs.Empty);
                    }
                }
                catch { }
            }), null);
        }
        #endregion

        #region Private Functions
        private void DeleteElement(object sender, EventArgs e)
        {
            // Marshalled like the public calls because Hide may be raised from any caller; a
            // sender that is not a Notification is ignored.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) =>
            {
                try
                {
                    Notification control = sender as Notification;

                    if (control != null)
                    {
                        this.panelNotifications.Children.Remove(control);
                    }
                }
                catch { }
            }), null);
        }
        #endregion
    }
}
