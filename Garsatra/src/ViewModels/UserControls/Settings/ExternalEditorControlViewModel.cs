/*
 * Backs the external-editor picker pop-up. It lists the saved editors through a filtered default
 * view and narrows them by a case-insensitive search on the friendly name. The user can add an
 * executable as a new editor. Choosing an editor records its Guid in settings and closes the
 * pop-up. The search text drives the filter, so each change to it refreshes the view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Services.Managers.Logger;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    internal class ExternalEditorControlViewModel : DefaultPropertyChanged
    {
        public ExternalEditorControlViewModel()
        {
            // Set once. The filter reads SearchText each time it runs, so later searches only need
            // Refresh.
            ItemsView.Filter = o => Filter(o as ApplicationInfo);
        }

        private string _searchText;

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Re-runs the filter against the new text.
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Through the helper, so the filter is set on the collection the list shows: the helper
        /// replaces an empty collection with one holding Paint.
        /// </summary>
        public ICollectionView ItemsView => CollectionViewSource.GetDefaultView(ApplicationInfoHelper.GetExternalEditorCollection());

        private ICommand _addApplicationCommand;
        private ICommand _selectClickCommand;
        private ICommand _closePopUpCommand;

        public ICommand AddApplicationCommand => _addApplicationCommand ?? (_addApplicationCommand = new DelegateCommand
        {
            CommandAction = () =>
            {
                try
                {
                    var ofd = new OpenFileDialog
                    {
                        Filter = "Executable (*.exe)|*.exe",
                        CheckPathExists = true,
                        CheckFileExists = true,
                    };

                    if (ofd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // The command line runs the file with the image path, as Paint's does.
                    var application = new ApplicationInfo(ofd.FileName) { PathToExecute = $"\"{ofd.FileName}\" \"{{0}}\"" };
                    // An editor with the same friendly name and component path is not added twice;
                    // in that case the command just returns.
                    if (GarsatraSettings.Default.ExternalEditorCollection.Any(e => e.FriendlyName == application.FriendlyName && e.ComponentPath == application.ComponentPath))
                    {
                        return;
                    }
                    // Added to the settings collection that the view wraps. Clearing the search
                    // afterwards makes the new entry visible, whatever had been typed.
                    GarsatraSettings.Default.ExternalEditorCollection.Add(application);
                    SearchText = string.Empty;
                }
                catch (Exception e)
                {
                    LogManager.WriteExceptionToLog(e);
                }
            }
        });

        public ICommand SelectClickCommand => _selectClickCommand ?? (_selectClickCommand = new DelegateCommand
        {
            CommandActionWithParameter = parameter =>
            {
                Guid guid;
                // Only a Guid parameter selects an editor. Anything else leaves both the setting
                // and the pop-up as they are.
                if (parameter is Guid parameterGuid)
                {
                    guid = parameterGuid;
                }
                else
                {
                    return;
                }

                // Setting ExternalEditor raises the settings change that EditorControlViewModel
                // uses to refresh its friendly name.
                GarsatraSettings.Default.ExternalEditor = guid;
                ClosePopUp();
            }
        });

        public ICommand ClosePopUpCommand => _closePopUpCommand ?? (_closePopUpCommand = new DelegateCommand
        {
            CommandAction = ClosePopUp
        });

        /// <summary>
        /// A null search shows every entry, and an empty string also matches, because IndexOf
        /// returns 0 for it. For example, "pai" matches "Paint".
        /// </summary>
        private bool Filter(ApplicationInfo info) => SearchText is null || info.FriendlyName.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1;

        private void ClosePopUp()
        {
            SettingsWindowStore.IsPopUpOpened = false;
        }
    }
}
