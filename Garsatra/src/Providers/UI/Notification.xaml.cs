/*
 * Shows one toast-style notification whose text, image, button and progress bar are dependency
 * properties bound by its own XAML, and which asks to be removed by raising Hide. Two dispatcher
 * timers drive its lifetime: waitingTimer counts the idle delay, then hands over to hidingTimer,
 * which fades the opacity step by step until OnHide fires. Hovering stops both timers and restores
 * full opacity, and leaving restarts only the idle delay. A left click runs Behaviour and then
 * hides, a right click just hides, and the top button runs ButtonBehaviour without hiding.
 */
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Garsatra.Logger;
using System.Windows.Input;
using Garsatra.Interfaces;
using Garsatra.Helpers.Languages;

namespace Garsatra.Providers.UI
{
    /// <summary>
    /// Interaction logic for Notification.xaml
    /// </summary>
    public partial class Notification : UserControl
    {
        /// <summary>
        /// Attached flag set on the three background elements while the pointer is over a clickable
        /// notification; it defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverNotificationProperty = DependencyProperty.RegisterAttached(
        "IsMouseOverNotification", typeof(bool), typeof(Notification), new PropertyMetadata(false));

        public static readonly DependencyProperty BehaviourProperty = DependencyProperty.Register("Behaviour", typeof(Action), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonBehaviourProperty = DependencyProperty.Register("ButtonBehaviour", typeof(Action), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty MainTextProperty = DependencyProperty.Register("MainText", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty AncillaryTextProperty = DependencyProperty.Register("AncillaryText", typeof(string), typeof(Notification), new PropertyMetadata(null));
        public static readonly DependencyProperty HasProgressProperty = DependencyProperty.Register("HasProgress", typeof(bool), typeof(Notification), new PropertyMetadata(false));
        public static readonly DependencyProperty PercentProperty = DependencyProperty.Register("Percent", typeof(double), typeof(Notification), new PropertyMetadata(0d));
        /// <summary>
        /// Idle time in milliseconds before fading starts. The changed callback pushes a new value
        /// into waitingTimer, but it does not run for the default, so the default of 3000 depends
        /// on CreateTimers also setting 3 seconds.
        /// </summary>
        public static readonly DependencyProperty MsecHidingIntervalProperty = DependencyProperty.Register("MsecHidingInterval", typeof(int), typeof(Notification), new PropertyMetadata(3000, MsecHidingInterval_Changed));

        /// <summary>
        /// Plain delegate field invoked by OnHide with this control as sender. The control does not
        /// detach itself from its parent, so subscribers have to do the removal.
        /// </summary>
        public EventHandler Hide;

        protected DispatcherTimer hidingTimer;
        protected DispatcherTimer waitingTimer;

        public Notification()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own dependency properties.
            this.DataContext = this;

            InitializeComponent();
            // The timers must exist before any property setter reaches MsecHidingInterval_Changed,
            // which uses waitingTimer. The idle countdown then starts at once with the 3-second
            // default.
            CreateTimers();
            waitingTimer.Start();
        }

        /// <summary>
        /// Restarts the lifetime from scratch and cancels a fade already under way.
        /// NotificationsFront calls this on every progress update, so a notification that keeps
        /// getting updates stays visible.
        /// </summary>
        public void ResetHide()
        {
            waitingTimer.Stop();
            hidingTimer.Stop();
            this.Opacity = 1;
            waitingTimer.Start();
        }

        #region Events
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering freezes the notification: there is no countdown and no fade, even if a fade
            // had already started.
            waitingTimer.Stop();
            hidingTimer.Stop();
            this.Opacity = 1;

            // The hover highlight only applies when a left click would actually do something.
            if (this.Behaviour != null)
            {
                Notification.SetIsMouseOverNotification(backCenter, true);
                Notification.SetIsMouseOverNotification(backRight, true);
                Notification.SetIsMouseOverNotification(backLeft, true);
            }
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only the idle countdown restarts here; the fade begins again from full opacity once
            // that countdown elapses.
            waitingTimer.Start();

            if (this.Behaviour != null)
            {
                Notification.SetIsMouseOverNotification(backCenter, false);
                Notification.SetIsMouseOverNotification(backRight, false);
                Notification.SetIsMouseOverNotification(backLeft, false);
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.Behaviour != null)
            {
                try
                {
                    // If Behaviour throws, OnHide is skipped and the notification stays until its
                    // timers or a right click hide it.
                    this.Behaviour();
                    OnHide();
                }
                catch (Exception error)
                {
                    LogManager.WriteExceptionToLog("Notification[MLB]", error);
                }
            }
        }

        private void UserControl_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // A right click dismisses the notification whether or not Behaviour is set.
                OnHide();
            }
            catch (Exception error)
            {
                LogManager.WriteExceptionToLog("Notification[MRB]", error);
            }
        }

        private void TopTextButton_OnClick(object sender, EventArgs e)
        {
            if (this.ButtonBehaviour != null)
            {
                try
                {
                    // Unlike a click on the body, the button action leaves the notification open.
                    this.ButtonBehaviour();
                }
                catch (Exception error)
                {
                    LogManager.WriteExceptionToLog("Notification[ButtonClick]", error);
                }
            }
        }
        #endregion

        protected virtual void OnHide()
        {
            // Both timers stop so that no further fade ticks call OnHide again after the
            // subscriber has removed the control.
            hidingTimer.Stop();
            waitingTimer.Stop();

            if (this.Hide != null)
            {
                this.Hide(this, EventArgs.Empty);
            }
        }

        #region Dependency Properties
        public static void SetIsMouseOverNotification(UIElement element, bool value)
        {
            element.SetValue(IsMouseOverNotificationProperty, value);
        }

        public static bool GetIsMouseOverNotification(UIElement element)
        {
            return (bool)element.GetValue(IsMouseOverNotificationProperty);
        }

        public Action Behaviour
        {
            get { return (Action)this.GetValue(BehaviourProperty); }
            set { this.SetValue(BehaviourProperty, value); }
        }

        public Action ButtonBehaviour
        {
            get { return (Action)this.GetValue(ButtonBehaviourProperty); }
            set { this.SetValue(ButtonBehaviourProperty, value); }
        }

        public string ButtonText
        {
            get { return (string)this.GetValue(ButtonTextProperty); }
            set { this.SetValue(ButtonTextProperty, value); }
        }

        public string ImageUri
        {
            get { return (string)this.GetValue(ImageUriProperty); }
            set { this.SetValue(ImageUriProperty, value); }
        }

        public string MainText
        {
            get { return (string)this.GetValue(MainTextProperty); }
            set { this.SetValue(MainTextProperty, value); }
        }

        public string AncillaryText
        {
            get { return (string)this.GetValue(AncillaryTextProperty); }
            set { this.SetValue(AncillaryTextProperty, value); }
        }

        public bool HasProgress
        {
            get { return (bool)this.GetValue(HasProgressProperty); }
            set { this.SetValue(HasProgressProperty, value); }
        }

        public double Percent
        {
            get { return (double)this.GetValue(PercentProperty); }
            set { this.SetValue(PercentProperty, value); }
        }

        public int MsecHidingInterval
        {
            get { return (int)this.GetValue(MsecHidingIntervalProperty); }
            set { this.SetValue(MsecHidingIntervalProperty, value); }
        }

        private static void MsecHidingInterval_Changed(object sender, DependencyPropertyChangedEventArgs ea)
        {
            Notification control = sender as Notification;

            if (control != null)
            {
                control.waitingTimer.Stop();
                // Stopping and restarting applies the new interval immediately and counts from
                // now. This also happens when the timer had been stopped, for example while the
                // pointer is over the control.
                control.waitingTimer.Interval = TimeSpan.FromMilliseconds((int)ea.NewValue);
                control.waitingTimer.Start();
            }
        }
        #endregion

        private void CreateTimers()
        {
            waitingTimer = new System.Windows.Threading.DispatcherTimer();
            waitingTimer.Interval = new System.TimeSpan(0, 0, 3);
            waitingTimer.Tick += new EventHandler(HandleWaitingTimer);

            hidingTimer = new System.Windows.Threading.DispatcherTimer();
            // TimeSpan(long) counts 100-nanosecond ticks, so 300000 means 30 ms per fade step.
            hidingTimer.Interval = new System.TimeSpan(300000);
            hidingTimer.Tick += new EventHandler(HandleHidingTimer);
        }

        private void HandleWaitingTimer(object sender, EventArgs e)
        {
            //hide
            waitingTimer.Stop();
            // The idle delay has elapsed, so control passes to the fade timer.
            hidingTimer.Start();
        }

        private void HandleHidingTimer(object sender, EventArgs e)
        {
            double opacity = this.Opacity;
            // Starting from opacity 1, it takes 66 steps to reach about 0.01. The 67th step would
            // go negative, so it hides instead, which makes the fade last roughly 2 seconds at 30
            // ms per tick.
            opacity -= 0.015;

            if (opacity >= 0)
            {
                this.Opacity = opacity;
            }
            else
            {
                OnHide();
            }
        }
    }
}
