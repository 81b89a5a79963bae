using System.Collections.Generic;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Models.UserControls.BurgerUploadMenu;
using Garsatra.ViewModels.UserControls.BurgerUploadMenu;
using Garsatra.Views.Windows;

namespace Garsatra.ViewModels
{
	/// <summary>
	/// The web editor's upload sidebar: a click keeps the chosen service (and Garsatra folder) and asks the editor
	/// for the image to upload there.
	/// </summary>
	public class WebViewWindowViewModel : BurgerUploadMenuBaseViewModel
	{
		public WebViewWindowViewModel(WebViewEditor window, List<ServicesMenu> excludedServices)
			: base(excludedServices)
		{
			UploadToServiceCommand = new DelegateCommand
			{
				CommandActionWithParameter = parameter =>
				{
					if (!(parameter is MenuItem menuItem)) return;
					Service = menuItem.ServiceStorage;
					FolderId = (menuItem as GarsatraItem)?.FolderId;
					window.RequestUpload();
				}
			};
			Services = LoadServices();
		}

		public ServiceStorage Service { get; private set; }

		public string FolderId { get; private set; }

		protected override ICommand UploadToServiceCommand { get; set; }
	}
}
