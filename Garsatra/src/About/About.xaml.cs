/*
 * Shows the application's informational version and runs an update check when the window loads;
 * the check's result decides which status panel becomes visible. Window_Loaded subscribes
 * UpdateManager_CheckFinished to the static UpdatesCheckFinished event and then starts the check.
 * The handler detaches itself, collapses the searching panel and reveals one result panel through
 * the dispatcher. The restart button applies a library update off the UI thread and then restarts
 * the application. Both closing paths remove the subscription, so the static event stops calling
 * into a closed window.
 */
using Garsatra.Controls;
using Garsatra.Controls.General;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Update;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Garsatra.About
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : NativeHelpers.PerMonitorDPIWindow
    {
        public string AssemblyVersion
        {
            get { return (string)this.GetValue(AssemblyVersionProperty); }
            set { this.SetValue(AssemblyVersionProperty, value); }
        }
        /// <summary>
        /// The default is read once, when the dependency property is registered, from the executing
        /// assembly's AssemblyInformationalVersionAttribute; every instance shows it unless
        /// AssemblyVersion is set.
        /// </summary>
        public static readonly DependencyProperty AssemblyVersionProperty =
        DependencyProperty.Register("AssemblyVersion", typeof(string), typeof(About), new PropertyMetadata(System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>().InformationalVersion));

        public About()
        {
            InitializeComponent();
            // Copies the current thread culture into the Infralution culture manager once the XAML
            // has been built.
            Infralution.Localization.Wpf.CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Removes the update handler before the base closing logic runs, so a check that finishes
        /// later does not touch this window; any exception from the removal is ignored so closing
        /// continues.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                UpdateManager.UpdatesCheckFinished -= this.UpdateManager_CheckFinished;
            }
            catch { }
            base.OnClosing(e);
        }

        /// <summary>
        /// Opens the link target with Process.Start; if that throws, a notification shows the
        /// localized message formatted with the URI instead.
        /// </summary>
        void Hyperlink_RequestNavigate1(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(e.Uri.ToString());
            }
            catch
            {
                NotificationManager.ShowSimpleText(String.Format(LanguageManager.Instance.Notify_CantNavigate, e.Uri));
            }
        }

        #region Update Functions

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Garsatra.GoogleAnalytics.GoogleAnalyticsProvider.GoogleAnalytics.AppendToAnalytics("preferences_general", "about_garsatra", "open");

            // Subscribing before BeginCheckUpdates means a result raised during or right after
            // that call still reaches this window.
            UpdateManager.UpdatesCheckFinished += UpdateManager_CheckFinished;
            UpdateManager.BeginCheckUpdates();
        }

        private void UpdateManager_CheckFinished(object sender, UpdateEventArgs e)
        {
            try
            {
                // Detaching first means the handler acts on one result only.
                UpdateManager.UpdatesCheckFinished -= this.UpdateManager_CheckFinished;
                // Blocks the thread that raised the event for one second before the panels change.
                Thread.Sleep(1000);

                this.HideSearchingPanel();

                // Order of precedence: a failed check comes first, then an executable update, then
                // a library update, and the up-to-date panel appears only when none of these
                // applies. For example, if the check succeeds and both ready flags are true, only
                // the executable panel is shown.
                if (!e.IsAbleToCheckUpdates)
                {
                    this.ShowUnableCheck();
                }
                else
                {
                    if (e.IsExeReadyToUpdate)
                    {
                        this.ShowEXEready();
                    }
                    else if (e.IsLibraryReadyToUpdate)
                    {
                        this.ShowDLLready();
                    }
                    else this.ShowActual();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown.
                LogManager.WriteExceptionToLog("About.UpdateManager_CheckFinished", ex);
            }
        }

        /// <summary>
        /// Each of these helpers calls Dispatcher.Invoke, which runs the visibility change
        /// synchronously on the window's UI thread, so the handler can call them from any thread;
        /// the object argument is unused.
        /// </summary>
        private void HideSearchingPanel()
        {
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) => { this.pnlSearching.Visibility = Visibility.Collapsed; }), null);
        }
        private void ShowUnableCheck()
        {
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) => { this.pnlCantCheck.Visibility = Visibility.Visible; }), null);
        }
        private void ShowEXEready()
        {
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) => { this.pnlEXEfound.Visibility = Visibility.Visible; }), null);
        }
        private void ShowDLLready()
        {
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) => { this.pnlDLLfound.Visibility = Visibility.Visible; }), null);
        }
        private void ShowActual()
        {
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<object>((obj) => { this.pnlActual.Visibility = Visibility.Visible; }), null);
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            this.btnRestart.IsEnabled = false;

            // Runs on a pool thread so the UI is not blocked; the DLL is updated only when
            // IsLibraryUpdated returns false, and the restart follows in either case.
            ThreadPool.QueueUserWorkItem(state =>
            {
                if (!LibraryUpdater.IsLibraryUpdated())
                    LibraryUpdater.UpdateDll();

                ApplicationManager.Instance.ActionRestart();
            });

        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            ExeUpdater.UpdateExe();
        }

        #endregion

        #region Services

        /// <summary>
        /// Removes the same handler as OnClosing does, but without its exception guard.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateManager.UpdatesCheckFinished -= UpdateManager_CheckFinished;
        }

        #endregion

    }
}
