/*
 * Holds one notification as it is read from and written to JSON. Only Read raises a change event
 * when it is set.
 */
using Garsatra.ViewModels.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Garsatra.Services
{
	public class Notification : DefaultPropertyChanged
	{
		public int Id { get; set; }

		public string Header { get; set; }

		public string Description { get; set; }

		public string Image { get; set; }

		public string Link { get; set; }

		/// <summary>
		/// Date is stored in JSON as a Unix timestamp, not as a date string.
		/// </summary>
		[JsonConverter(typeof(UnixDateTimeConverter))]
		public DateTime Date { get; set; }

		/// <summary>
		/// The JSON key is high_priority, and true sorts first when the next notification to show
		/// is picked.
		/// </summary>
		[JsonProperty("high_priority")]
		public bool Priority { get; set; }

		public bool Shown { get; set; }

		private bool _read;
		public bool Read
		{
			get
			{
				return _read;
			}
			set
			{
				_read = value;
				OnPropertyChanged(nameof(Read));
			}
		}
	}
}
