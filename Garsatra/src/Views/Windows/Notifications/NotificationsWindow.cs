/*
 * Keeps popups in an observable collection whose changes drive both the list shown and the
 * window's visibility. The Show methods build a Notification and add it on the dispatcher thread;
 * the change handler then shows the window and starts one timer per new item to remove it after
 * its delay. Clicking removes an item before running its action.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Garsatra.Views.Windows.Notifications
{
    /// <summary>
    /// Логика взаимодействия для NotificationsWindow.xaml
    /// </summary>
    public partial class NotificationsWindow
    {
        public ObservableCollection<Notification> NotificationsCollection { get; } = new ObservableCollection<Notification>();

        public NotificationsWindow()
        {
            // Binds against the window itself, so the collection property is the data source.
            DataContext = this;
            NotificationsCollection.CollectionChanged += NotificationsCollection_CollectionChanged;
            // Starts hidden once loaded; the window becomes visible only when the collection
            // changes to a nonzero count.
            Loaded += (sender, args) => { Visibility = Visibility.Hidden; };
            InitializeComponent();
        }

        private void NotificationsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs for adds and removes alike; for example, removing the last item gives a count
            // of 0 and hides the window.
            Dispatcher.Invoke(() => { Visibility = ((ObservableCollection<Notification>)sender).Count == 0 ? Visibility.Hidden : Visibility.Visible; });

            // Each new notification goes away after its hide delay.
            foreach (Notification notification in e.NewItems ?? new Notification[0])
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(notification.TimeToHideMsec) };
                timer.Tick += (_, _) =>
                {
                    // Each item gets its own timer, and stopping it here makes it fire once;
                    // Remove does nothing if a click already removed the item.
                    timer.Stop();
                    NotificationsCollection.Remove(notification);
                };
                timer.Start();
            }
        }

        /// <summary>
        /// A click closes the notification and runs its action.
        /// </summary>
        private void Notification_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each popup's element carries its Notification as DataContext, which identifies the
            // item to remove.
            var notification = (Notification)((FrameworkElement)sender).DataContext;
            NotificationsCollection.Remove(notification);
            notification.ClickAction?.Invoke();
        }

        public void ShowSimpleText(String text, string title = null,int ms = 2000, Action add = null, string imageUri = null)
        {
            var notification = new Notification()
            {
                ClickAction = add,
                Title = title,
                Text = text,
                TimeToHideMsec = ms,
                ImageUri = imageUri,
            };

            Dispatcher.Invoke(() =>
            {
                NotificationsCollection.Add(notification);
            });
        }
        
        public void ShowUploadResult(string title, String text, string url, int ms = 3000)
        {
            var notification = new Notification()
            {
                ClickAction = () =>
                {
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                },
                Title = title,
                Text = text,
                TimeToHideMsec = ms
            };

            Dispatcher.Invoke(() =>
            {
                NotificationsCollection.Add(notification);
            });
        }

    }
}
