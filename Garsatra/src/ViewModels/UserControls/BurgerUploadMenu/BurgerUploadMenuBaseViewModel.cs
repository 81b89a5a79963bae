using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Models.UserControls.BurgerUploadMenu;
using Garsatra.Properties;
using Garsatra.ViewModels.Base;
using LicenseManager = Garsatra.Services.Managers.LicenseManager;

namespace Garsatra.ViewModels.UserControls.BurgerUploadMenu
{
	/// <summary>
	/// Base of the view models that offer the stored services in a burger upload menu.
	/// </summary>
	public abstract class BurgerUploadMenuBaseViewModel : DefaultPropertyChanged
	{
		private readonly List<ServicesMenu> _excludedServices;

		private List<MenuItem> _services;

		protected BurgerUploadMenuBaseViewModel(List<ServicesMenu> excludedServices = null)
		{
			_excludedServices = excludedServices ?? new List<ServicesMenu>();
		}

		public List<MenuItem> Services
		{
			get => _services;
			set
			{
				_services = value;
				OnPropertyChanged(nameof(Services));
			}
		}

		/// <summary>
		/// Run by a menu entry's click, with the entry as parameter.
		/// </summary>
		protected abstract ICommand UploadToServiceCommand { get; set; }

		/// <summary>
		/// The stored services, less the excluded kinds and, while the licence hides services, the restricted ones.
		/// UploadToServiceCommand must be set before.
		/// </summary>
		protected List<MenuItem> LoadServices()
		{
			return (Properties.Settings.Default.ServicesCollection ?? Enumerable.Empty<ServiceStorage>())
				.Where(service => !_excludedServices.Contains(service.Service) && !(LicenseManager.HideServices && service.IsRestricted))
				.Select(service => service is GarsatraStorage
					? new GarsatraItem(service, UploadToServiceCommand)
					: new MenuItem(service, UploadToServiceCommand))
				.ToList();
		}
	}
}
