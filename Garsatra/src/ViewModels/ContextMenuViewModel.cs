using System.Linq;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels
{
	/// <summary>
	/// The tray menu's items: one command each, the link items acting on the newest upload.
	/// </summary>
	internal class ContextMenuViewModel : DefaultPropertyChanged
	{
		public ContextMenuViewModel()
		{
			Settings.Default.LastUploadItemsCollection.CollectionChanged += (sender, e) => OnPropertyChanged(nameof(LastLink));
			TriggersHelper.GarsatraStateChanged += (sender, e) => OnPropertyChanged(nameof(IsNeedToLogin));
		}

		/// <summary>
		/// While the account state asks for a sign-in, the menu shows the login buttons above its items.
		/// </summary>
		public bool IsNeedToLogin => TriggersHelper.IsNeedToLogin;

		/// <summary>
		/// The link of the newest upload (the history keeps it first), or null while there is none.
		/// </summary>
		public string LastLink => Settings.Default.LastUploadItemsCollection.FirstOrDefault()?.UrlStorage;

		public ICommand CropCommand { get; } = new CropCommand();

		public ICommand ScreencastCommand { get; } = new ScreencastCommand();

		public ICommand OpenFileCommand { get; } = new OpenFileCommand();

		public ICommand UploadCommand { get; } = new UploadCommand();

		public ICommand CancelUploadCommand { get; } = new CancelUploadCommand();

		public ICommand CopyLinkCommand { get; } = new CopyLinkCommand();

		public ICommand SubShortenAndCopyLinkCommand { get; } = new SubShortenAndCopyLinkCommand();

		public ICommand OpenLinkCommand { get; } = new OpenLinkCommand();

		public ICommand DropzoneCommand { get; } = new DropzoneCommand();

		public ICommand SettingsCommand { get; } = new SettingsCommand();

		public ICommand FeedbackCommand { get; } = new FeedbackCommand();

		public ICommand QuitCommand { get; } = new QuitCommand();
	}
}
