using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Models.UserControls.BurgerUploadMenu;
using Garsatra.ViewModels.UserControls.BurgerUploadMenu;

namespace Garsatra.ViewModels.Editor
{
	/// <summary>
	/// The editor's "upload to…" menu: a click keeps the chosen service (and Garsatra folder) and closes the window.
	/// </summary>
	public class BurgerUploadMenuViewModel : BurgerUploadMenuBaseViewModel
	{
		public BurgerUploadMenuViewModel(Window window, List<ServicesMenu> excludedServices)
			: base(excludedServices)
		{
			UploadToServiceCommand = new DelegateCommand
			{
				CommandActionWithParameter = parameter =>
				{
					if (!(parameter is MenuItem menuItem)) return;
					Service = menuItem.ServiceStorage;
					FolderId = (menuItem as GarsatraItem)?.FolderId;
					window.Close();
				}
			};
			Services = LoadServices();
		}

		/// <summary>
		/// Null until an entry is chosen.
		/// </summary>
		public ServiceStorage Service { get; private set; }

		public string FolderId { get; private set; }

		protected override ICommand UploadToServiceCommand { get; set; }
	}
}
