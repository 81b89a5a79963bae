/*
 * Records uploads in a most-recent-first history kept as JSON in the application settings. The
 * public entry point takes the file name as the title. The middle overload tries to build a base64
 * preview image. The private core loads the stored list, puts the new item at the front, trims the
 * list to the configured maximum and saves the settings.
 */
using Garsatra.Helpers;
using Garsatra;
using System;
using System.Collections.Generic;
using Garsatra.Properties;
using Newtonsoft.Json;

namespace Garsatra.Entities.Settings
{
    public static class UploadItemHelper
    {
        private static void AddItemToCollection(UploadItem item)
        {
            int maxLastUploadItemsCount = Garsatra.Properties.Settings.Default.MaxLastUploadItemsCount;
            UploadItemCollection uploadItemCollection;
            // Empty or malformed stored JSON is discarded, and the history restarts from an empty
            // list.
            if (string.IsNullOrEmpty(Garsatra.Properties.Settings.Default.LastUploadItems) ||
                !SerializationHelper.IsValidJson(Garsatra.Properties.Settings.Default.LastUploadItems))
            {
                uploadItemCollection = new UploadItemCollection();
            }
            else
            {
                uploadItemCollection =
                    JsonConvert.DeserializeObject<UploadItemCollection>(Garsatra.Properties.Settings.Default.LastUploadItems);
            }

            uploadItemCollection.Insert(0, item);
            // Trimming keeps the first maxLastUploadItemsCount entries, so the oldest drop off:
            // with a limit of 10 and 10 stored items, the insert gives 11 and RemoveRange(10, 1)
            // removes the last one.
            if (uploadItemCollection.Count > maxLastUploadItemsCount)
            {
                uploadItemCollection.RemoveRange(maxLastUploadItemsCount, uploadItemCollection.Count - maxLastUploadItemsCount);
            }

            Garsatra.Properties.Settings.Default.LastUploadItems = JsonConvert.SerializeObject(uploadItemCollection);
            Garsatra.Properties.Settings.Default.Save();
        }

        private static void AddItemToCollection(string title, string filepath, string linkStorage, string serviceName)
        {
            string previewBase64 = null;
            if (filepath != null)
            {
                // Any failure while building the preview is swallowed; the item is still recorded,
                // with a null preview.
                try
                {
                    previewBase64 = Convert.ToBase64String(MediaHelper.ImageToByteArray(MediaHelper.GetPreview(filepath)));
                }
                catch
                {
                }
            }

            // The timestamp is taken in local time at the moment of recording.
            AddItemToCollection(
                new UploadItem(title, DateTime.Now, linkStorage, previewBase64, serviceName)
                );
        }

        public static void AddItemToCollection(string filePath, string linkStorage, string serviceName)
        {
            AddItemToCollection(
                System.IO.Path.GetFileName(filePath),
                filePath,
                linkStorage,
                serviceName);
        }
    }

    public class UploadItem
    {
        public UploadItem(string name, DateTime date, string urlStorage, string base64Image, string serviceName)
        {
            Name = name;
            Date = date;
            UrlStorage = urlStorage;
            Base64Image = base64Image;
            ServiceName = serviceName;
        }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public string UrlStorage { get; set; }

        public string Base64Image { get; set; }

        public string ServiceName { get; set; }
    }

    /// <summary>
    /// A named list type used as the target when the history JSON is deserialized.
    /// </summary>
    public class UploadItemCollection : List<UploadItem>
    {
        public UploadItemCollection()
        {
        }
    }
}
