/*
 * Keeps a newest-first history of uploads as JSON in the application settings, with preview images
 * in a per-user local application data folder. The public method uses the file name as the title
 * and tries to write a preview there. It then passes the built item to the private overload, which
 * loads the stored list, puts the item first, trims to the configured maximum, deletes preview
 * files no kept item references and saves the settings. Cleanup runs after trimming, so previews
 * of entries just dropped are removed too.
 */
using System.IO;
using System.Linq;
using Garsatra.Infrastructure.Helpers;
using System;
using Newtonsoft.Json;

namespace Garsatra.Infrastructure.Entities
{
	public static class UploadItemHelper
	{

		private static void AddItemToCollection(UploadItem item)
		{
			var maxUploadItemCount = Properties.Settings.Default.MaxLastUploadItemsCount;
			UploadItemCollection collection;
			// Missing or malformed stored JSON starts a fresh list, so any earlier history is
			// dropped in that case.
			if (!string.IsNullOrEmpty(Properties.Settings.Default.LastUploadItems) &&
				Helpers.SerializationHelper.IsValidJson(Properties.Settings.Default.LastUploadItems))
			{
				collection = JsonConvert.DeserializeObject<UploadItemCollection>(Properties.Settings.Default.LastUploadItems);
			}
			else
			{
				collection = new UploadItemCollection();
			}
			collection.Insert(0, item);
			// With a maximum of 5 and five stored items, the insert makes 6 and RemoveRange(5, 1)
			// removes the oldest entry at the end.
			if(collection.Count > maxUploadItemCount)
			{
				collection.RemoveRange(maxUploadItemCount, collection.Count - maxUploadItemCount);
			}
            CleanPreviews(collection);
			Properties.Settings.Default.LastUploadItems = JsonConvert.SerializeObject(collection);
			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Clean previews not contained in the shortlist.
		/// </summary>
		/// <param name="items">Shortlist of filenames</param>
		private static void CleanPreviews(UploadItemCollection items)
		{
			if (!Directory.Exists(FolderName))
			{
				return;
			}
			var shortlist = items.Select(item => item.ImagePath).ToArray();
			foreach(var filename in Directory.GetFiles(FolderName))
			{
				if (!shortlist.Contains(filename))
				{
					try
					{
						File.Delete(filename);
					}
					catch
					{
						//Files in use are left behind.
					}
				}
			}
		}

		private static void AddItemToCollection(string title, string filepath, string linkStorage, string serviceName, string aiExplanation)
		{
			string imagePath = null;
			if (filepath != null)
			{
				// Any failure while making the preview is swallowed, so the upload is still
				// recorded, with a null image path.
				try
				{
					imagePath = MediaHelper.ImageToFile(MediaHelper.GetPreview(filepath),
						NameFormatterHelper.CorrectInvalidCharactersAndLength($"{DateTime.UtcNow}"), FolderName);
				}
				catch
				{
					//ignored
				}
			}
			
			AddItemToCollection(new UploadItem(title, DateTime.Now, linkStorage, imagePath, serviceName, aiExplanation));
		}

		public static void AddItemToCollection(string filePath, string linkStorage, string serviceName, string aiExplanation)
		{			
			AddItemToCollection(Path.GetFileName(filePath), filePath, linkStorage, serviceName, aiExplanation);
		}

		private static readonly string FolderName = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"Garsatra",
				"LastUploadedItems");

	}
}
