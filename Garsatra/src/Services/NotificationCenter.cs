/*
 * Keeps one process-wide list of notifications. Init loads the list from settings, then checks for
 * updates at once and every thirty minutes after that, but a refresh runs at most once per twelve
 * hours. A refresh compares a server key with the stored key and fetches the list only when the
 * keys differ. It then carries read and shown marks over by Id, saves the list, and raises
 * OnNotifsListUpdate. After each check that passes the twelve-hour gate, one notification that has
 * not been shown yet is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.API.Notification;
using Newtonsoft.Json;

namespace Garsatra.Services
{
    public static class NotificationCenter
    {
        /// <summary>
        /// Each refresh replaces this list rather than editing it, so any code holding the previous
        /// reference keeps the old items.
        /// </summary>
        public static List<Notification> NotificationsCollection { get; set; } = new List<Notification>();

        /// <summary>
        /// The sender is the list as an IEnumerable of Notification, and the args are null. It is
        /// raised after a refresh and once at the end of Init.
        /// </summary>
        public static event EventHandler OnNotifsListUpdate;

        /// <summary>
        /// Every exception, including one from either request, is logged and swallowed. Because
        /// NotifLastUpdate was set beforehand, the next attempt waits another twelve hours.
        /// </summary>
        private static async Task UpdateNotificationsList()
        {
            try
            {
                var infos = await NotificationsCompareKeyRequest.Send();

                if (infos.Uuid == Settings.Default.NotifCenterUuid) return;

                var notifs = await NotificationsListRequest.Send();

                // The new key is stored once the list was fetched, so a failed fetch is tried
                // again at the next check.
                Settings.Default.NotifCenterUuid = infos.Uuid;

                CorrectNewCollection(notifs);

                SaveItems();

                OnNotifsListUpdate?.Invoke(NotificationsCollection.AsEnumerable(), null);
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog(e);
            }
        }

        private static void CorrectNewCollection(IEnumerable<Notification> newCollection)
        {
            // Both queries are lazy and read NotificationsCollection each time Contains runs. They
            // must be used before the assignment at the end of this method, while they still see
            // the old items.
            var oldAlreadyShowedNotifsIds = NotificationsCollection.Where(x => x.Read == true).Select(x => x.Id);
            var oldShownNotifsIds = NotificationsCollection.Where(x => x.Shown).Select(x => x.Id);

            foreach (var notif in newCollection)
            {
                // Read and Shown states carry over by Id, so a refreshed list does not show an
                // already shown notification again.
                if (oldAlreadyShowedNotifsIds.Contains(notif.Id))
                    notif.Read = true;
                if (oldShownNotifsIds.Contains(notif.Id))
                    notif.Shown = true;
            }

            // The list is built only after the marks are applied, so it holds the updated objects.
            NotificationsCollection = new List<Notification>(newCollection);
        }

        public static async Task Init()
        {
            // If the stored text is empty or not valid JSON, the list stays as it was instead of
            // throwing.
            if (!string.IsNullOrEmpty(Settings.Default.NotificationsCollection) &&
                SerializationHelper.IsValidJson(Settings.Default.NotificationsCollection))
                NotificationsCollection =
                    JsonConvert.DeserializeObject<List<Notification>>(Settings.Default.NotificationsCollection);

            await CheckForUpdate();

            // Each tick re-checks the twelve-hour gate. For example, with a last update at 10:00,
            // the refresh runs on the first tick at or after 22:00.
            var timer = new Timer(TimeSpan.FromMinutes(30).TotalMilliseconds) { Enabled = true };
            timer.Elapsed += async (sender, args) => { await CheckForUpdate(); };
            timer.Start();

            OnNotifsListUpdate?.Invoke(NotificationsCollection.AsEnumerable(), null);
        }

        public static void SaveItems()
        {
            Settings.Default.NotificationsCollection = JsonConvert.SerializeObject(NotificationsCollection);
            Settings.Default.Save();
        }

        private static async Task CheckForUpdate()
        {
            // The time is stored before the request, so a failure does not cause a retry on every
            // tick.
            if (DateTime.Now - Settings.Default.NotifLastUpdate >= TimeSpan.FromHours(12))
            {
                Settings.Default.NotifLastUpdate = DateTime.Now;
                await UpdateNotificationsList();
                // This runs even when the key matched, so at most one pending notification is
                // shown per passing check.
                ShowNextNotif();
                Settings.Default.Save();
            }
        }

        private static void ShowNextNotif()
        {
            // The sort is stable, so items of equal priority keep their list order.
            var notShownNotifs = NotificationsCollection.Where(x => x.Shown == false)
                .OrderByDescending(notification => notification.Priority).ToList();

            if (notShownNotifs.Any())
            {
                var notif = notShownNotifs.First();
                NotificationManager.ShowSimpleText(notif.Description, notif.Header);
                // The item is marked and saved at once, so a restart does not show it again.
                notif.Shown = true;
                SaveItems();
            }
        }
    }
}
