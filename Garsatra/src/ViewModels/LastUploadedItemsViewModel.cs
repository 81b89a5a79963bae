/*
 * Keeps a filtered, sorted WPF view over the recent-uploads list stored in application settings.
 * Search text and the chosen service both feed one filter predicate, and each setter refreshes the
 * view so that predicate runs again. The date choice instead replaces the view's sort. The service
 * list for the filter comes from the stored items, with the localized "all" entry at the top. It
 * is rebuilt when new items bring an unseen service or when the language setting changes.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels
{
    /// <summary>
    /// ViewModel представления последних загрузок.
    /// Содержит поиск по имени, фильтры по дате и по сервису, а также быстрые действия
    /// «открыть в браузере» и «скопировать ссылку» для выбранной записи.
    /// </summary>
    class LastUploadedItemsViewModel : DefaultPropertyChanged {
        private string _searchText;
        /// <summary>
        /// Holds null whenever no service filter is active, since the setter maps the localized
        /// "all" entry to null.
        /// </summary>
        private string _serviceFilter;
        /// <summary>
        /// Starts at 0, but DateSort runs only from the setter, so the view has no date sort until
        /// DateFilter is first assigned.
        /// </summary>
        private short _dateFilter;
        private ObservableCollection<String> _services;
        private ICommand _openLinkCommand;
        private ICommand _copyUrlCommand;

        public LastUploadedItemsViewModel() {
           // The default view is shared per source collection, so this predicate applies wherever
           // that view is bound; objects that are not UploadItem become null and are rejected.
           ItemsView.Filter = o => Filter(o as UploadItem);
           Settings.Default.LastUploadItemsCollection.CollectionChanged += LastUploadItemsCollectionOnCollectionChanged;
           Settings.Default.PropertyChanged += UpdateSettings;
           RefreshServiceNames();
        }

        /// <summary>
        /// Представление коллекции записей, из которого управляются фильтрация и сортировка.
        /// </summary>
        public ICollectionView ItemsView => CollectionViewSource.GetDefaultView(Settings.Default.LastUploadItemsCollection);

        /// <summary>
        /// Строка поиска по имени записи.
        /// </summary>
        public string SearchText {
            get { return _searchText; }
            set {
                _searchText = value;
                OnPropertyChanged();
                // Refresh re-runs Filter over every item, so the list reflects the new text
                // immediately.
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Выбранный в фильтре сервис. Значение, соответствующее пункту «Все», сбрасывает фильтр.
        /// </summary>
        public string ServiceFilter {
            get { return _serviceFilter; }
            set {
                // The getter therefore returns null, not the "all" text, after that entry is
                // chosen.
                _serviceFilter = value == Strings.LatestUploadsWindow_ServiceAll ? null : value;
                OnPropertyChanged();
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Сортировка по дате: 0 — сначала новые, иначе — сначала старые.
        /// </summary>
        public short DateFilter {
            get { return _dateFilter; }
            set {
                _dateFilter = value;
                OnPropertyChanged();
                DateSort();
            }
        }

        /// <summary>
        /// Список доступных сервисов для фильтра.
        /// </summary>
        public ObservableCollection<String> Services {
            get { return _services; }
            set {
                _services = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenLinkCommand {
            // Created on first access and cached in the field, so every binding gets the same
            // instance.
            get { return _openLinkCommand ??= new DelegateCommand() {
                CommandActionWithParameter = parameter => {
                    // A null or non-string parameter does nothing.
                    if (parameter is not string url) {
                        return;
                    }
                    new OpenLinkCommand().Execute(url);
                }
            }; }
        }

        public ICommand CopyUrlCommand {
            get { return _copyUrlCommand ??= new DelegateCommand() {
                CommandActionWithParameter = parameter => {
                    if (parameter is not string url) {
                        return;
                    }
                    new CopyLinkCommand().Execute(url);
                }
            }; }
        }

        private bool Filter(UploadItem item) {
            if (item == null) {
                return false;
            }
            
            // A case-insensitive substring match, e.g. SearchText "rep" keeps an item named
            // "Report.png"; empty text keeps every item.
            bool showInUI = string.IsNullOrEmpty(SearchText) || item.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1;
            // Unlike the name search, the service match is exact and case-sensitive.
            bool showByServiceFilter = ServiceFilter == null || item.ServiceName == ServiceFilter;

            return showInUI && showByServiceFilter;
        }

        /// <summary>
        /// Пересоздает сортировку по дате согласно выбранному в ComboBox фильтру.
        /// </summary>
        private void DateSort() {
            // Clearing first keeps exactly one sort description, so switching direction replaces
            // the old sort instead of stacking a second key.
            ItemsView.SortDescriptions.Clear();
            // 0 gives newest first; any other value, e.g. 1, gives oldest first.
            var direction = DateFilter == 0 ? ListSortDirection.Descending : ListSortDirection.Ascending;
            ItemsView.SortDescriptions.Add(new SortDescription(nameof(UploadItem.Date), direction));
        }

        private void RefreshServiceNames() {
            // Добавляем на первое место в списке фильтра пункт «По всем сервисам» из локализации.
            var services = Settings.Default.LastUploadItemsCollection.Cast<UploadItem>()
                .Where(item => item != null && !string.IsNullOrEmpty(item.ServiceName))
                .Select(item => item.ServiceName)
                .Distinct()
                .OrderBy(name => name)
                .ToList();
            // With items from services B, A, B the list becomes ["all" text, A, B].
            services.Insert(0, Strings.LatestUploadsWindow_ServiceAll);
            // Replacing the whole collection goes through the setter, so bindings are notified of
            // the new list.
            Services = new ObservableCollection<string>(services.ToList());
        }

        private void LastUploadItemsCollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var newService = false;

            // Only added items whose service is not yet listed trigger a rebuild.
            if (e.NewItems != null && e.NewItems.OfType<UploadItem>().Any(item => !string.IsNullOrEmpty(item.ServiceName) && !Services.Contains(item.ServiceName))) {
                newService = true;
            }
            if(newService) RefreshServiceNames();
            
        }

        private void UpdateSettings(object sender, PropertyChangedEventArgs e) {
            // The "all" entry is localized, so a language change rebuilds the list to show it in
            // the new language.
            if (e.PropertyName == "Language") {
                RefreshServiceNames();
                ItemsView.Refresh();
            }
        }
    }
}
