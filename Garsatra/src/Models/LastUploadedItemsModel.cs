/*
 * Wraps one upload history entry for display, holding its title, upload date, service name, link
 * and an optional preview image. Clicking opens the link, and the button copies it, shortening it
 * first only when both short-link settings are on. The model listens to two settings and re-raises
 * change notifications, so bound views re-read the button command or the date after either setting
 * changes.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Properties;
using Garsatra.ViewModels.Base;

namespace Garsatra.Models
{
	internal class LastUploadedItemsModel : DefaultPropertyChanged
	{
		#region Variables

		private string _title;
		private readonly DateTime _date;
		private readonly string _service;
		private readonly string _url;
		private ImageSource _image;

		#endregion
		#region Propertyes

		/// <summary>
		/// Outputted filename
		/// </summary>
		public string Title {
			get => _title;
			set
			{
					_title = value;
					OnPropertyChanged(nameof(Title));
			} 
		}

		/// <summary>
		/// Date of upload
		/// </summary>
		public DateTime DateAndService => _date;

		public string Service => _service;


		/// <summary>
		/// Image preview
		/// </summary>
		public ImageSource Image
		{
			get => _image;
			set
			{
					_image = value;
					OnPropertyChanged(nameof(Image));
			}
		}

		public ICommand ClickCommand => new DelegateCommand
		{
			CommandAction = () =>
			{
				var command = new OpenLinkCommand();
				command.Execute(_url);
			}
		};

		/// <summary>
		/// The settings are read when the command runs, not when it is built, so a copy always
		/// follows the current settings.
		/// </summary>
		public ICommand ButtonCommand => new DelegateCommand
		{
			CommandAction = () =>
			{
				if (Settings.Default.IsShortLinks && Settings.Default.CanShortLink)
				{
					new SubShortenAndCopyLinkCommand().Execute(_url);
				}
				else
				{
					new CopyLinkCommand().Execute(_url);
				}
			}
		};
		#endregion

		#region Constructor

		public LastUploadedItemsModel(string title, DateTime date, string service, string url, string imagePath)
		{
			Title = title;
			_date = date;
			_service = service;
			_url = url;
			// With no path, or a path to a missing file, the image stays null.
			if(!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
			{
				Image = new BitmapImage(new Uri(imagePath));
			}


			// The static settings object holds this handler only weakly, so the model can be
			// collected once nothing else references it.
			System.ComponentModel.PropertyChangedEventManager.AddHandler(Settings.Default, UpdateSettings_PropertyChanged, nameof(Settings.Default.IsShortLinks));
			System.ComponentModel.PropertyChangedEventManager.AddHandler(Settings.Default, UpdateSettings_PropertyChanged, nameof(Settings.Default.Language));
		}

		/// <summary>
		/// Only the two property names registered in the constructor reach this handler, because
		/// each registration filters by name.
		/// </summary>
		private void UpdateSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Settings.Default.IsShortLinks))
			{
				OnPropertyChanged(nameof(ButtonCommand));
			}
			if (e.PropertyName == nameof(Settings.Default.Language))
			{
				OnPropertyChanged(nameof(DateAndService));
			}
		}

		#endregion
	}

}
