using System;

namespace Garsatra.Infrastructure.Entities
{
	/// <summary>
	/// One entry of the upload history kept as JSON in Settings.LastUploadItems.
	/// </summary>
	public class UploadItem
	{
		/// <summary>
		/// With no parameterless constructor, Json.NET builds items through this one, matching
		/// parameter names to JSON property names, so renaming either side breaks stored history.
		/// </summary>
		public UploadItem(string name, DateTime date, string urlStorage, string imagePath, string serviceName, string aiExplanation = null)
		{
			Name = name;
			Date = date;
			UrlStorage = urlStorage;
			ImagePath = imagePath;
			ServiceName = serviceName;
			AiExplanation = aiExplanation;
		}

		public string Name { get; set; }

		public DateTime Date { get; set; }

		public string UrlStorage { get; set; }

		/// <summary>
		/// Preview file of the item, or null when no preview could be made.
		/// </summary>
		public string ImagePath { get; set; }

		public string ServiceName { get; set; }

		/// <summary>
		/// What the AI check said about the uploaded image's text; null when it did not run.
		/// </summary>
		public string AiExplanation { get; set; }
	}
}
