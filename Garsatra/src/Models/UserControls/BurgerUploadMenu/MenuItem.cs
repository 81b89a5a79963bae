using System.Windows.Input;
using Garsatra.Infrastructure.Storages;

namespace Garsatra.Models.UserControls.BurgerUploadMenu
{
	/// <summary>
	/// An entry of the burger upload menu: a stored service and the command its click runs, with the entry as parameter.
	/// </summary>
	public class MenuItem
	{
		public MenuItem(ServiceStorage serviceStorage, ICommand command)
		{
			ServiceStorage = serviceStorage;
			Command = command;
		}

		public ServiceStorage ServiceStorage { get; }

		public ICommand Command { get; }
	}

	/// <summary>
	/// The Garsatra cloud entry; a null FolderId uploads to the root folder.
	/// </summary>
	public class GarsatraItem : MenuItem
	{
		public GarsatraItem(ServiceStorage serviceStorage, ICommand command, string folderId = null)
			: base(serviceStorage, command)
		{
			FolderId = folderId;
		}

		public string FolderId { get; }
	}
}
