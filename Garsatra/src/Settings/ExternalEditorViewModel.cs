/*
 * Backs a picker for external editors: it loads the known editors into a collection held by an
 * ExternalEditorModel, filters them by name as the user types, adds an executable picked through a
 * file dialog, and stores the chosen item as the default app in the application settings. All
 * state lives in the model, and each property setter raises change notifications. Setting
 * SearchText also raises FilteredEditors, so bound views recompute the filtered list.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Garsatra.Entities;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Logger;

namespace Garsatra.Settings
{
    sealed class ExternalEditorViewModel : DefaultPropertyChanged
    {
        ExternalEditorModel _model;

        public ExternalEditorViewModel()
        {
            _model = new ExternalEditorModel();
            // The collection is filled right after the model is created because FilteredEditors
            // reads ExternalEditors on its first binding.
            UpdateExternalEditorsCollections();
        }

        public string SearchText
        {
            get { return _model.SearchText; }
            set
            {
                _model.SearchText = value;
                OnPropertyChanged("SearchText");
                // FilteredEditors is computed and has no setter, so bindings only re-read it when
                // this notification is raised.
                OnPropertyChanged("FilteredEditors");
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<ApplicationInfo> FilteredEditors
        {
            get
            {
                // Null, empty or whitespace-only search text returns the full list. Otherwise both
                // sides are upper-cased, so "note" matches "Notepad". The filtered result is a new
                // collection on every read, so changes made to it never reach the model.
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    return new System.Collections.ObjectModel.ObservableCollection<ApplicationInfo>(
                        ExternalEditors.Where(x => x.FriendlyName.ToUpper().Contains(SearchText.ToUpper())));
                }
                // With no filter, this is the model's own collection instance, so additions to it
                // show up directly.
                return ExternalEditors;
            }
        }

        System.Collections.ObjectModel.ObservableCollection<ApplicationInfo> ExternalEditors
        {
            get { return _model.ExternalEditors; }
            set
            {
                _model.ExternalEditors = value;
                OnPropertyChanged("ExternalEditors");
            }
        }
        ApplicationInfo SelectedItem
        {
            get { return _model.SelectedItem; }
            set
            {
                _model.SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        void UpdateExternalEditorsCollections()
        {
            // On first use the model has no collection, so one is created. Later calls clear and
            // refill the same instance so existing bindings keep working.
            if (ExternalEditors == null)
            {
                ExternalEditors = new System.Collections.ObjectModel.ObservableCollection<ApplicationInfo>();
            }
            else
            {
                ExternalEditors.Clear();
            }
            foreach (ApplicationInfo pair in ApplicationInfoHelper.GetExternalEditorCollection().AppCollection)
            {
                ExternalEditors.Add(pair);
            }
        }

        public ICommand AddApplicationCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        try
                        {
                            var dialog = new System.Windows.Forms.OpenFileDialog();
                            dialog.Filter = "Executable (*.exe)|*.exe";
                            dialog.CheckPathExists = true;
                            dialog.CheckFileExists = true;
                            // A cancelled or closed dialog leaves the list unchanged.
                            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                return;

                            ExternalEditors.Add(new ApplicationInfo(dialog.FileName));
                            // Resetting the search raises FilteredEditors even when the text was
                            // already empty, so the new entry appears in the unfiltered view.
                            SearchText = string.Empty;
                        }
                        catch (Exception ex)
                        {
                            // Failures from the dialog or from building ApplicationInfo are logged
                            // and swallowed, so the command never throws into the UI.
                            LogManager.WriteExceptionToLog(ex);
                        }
                    }
                };
            }
        }
        public ICommand SelectItemCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandActionWithParameter = parameter => RunWithParameter(parameter)
                };
            }
        }
        void RunWithParameter(object param)
        {
            // Null or any parameter that is not an ApplicationInfo is ignored, and the previous
            // selection is kept.
            if (!(param is ApplicationInfo ai))
                return;

            SelectedItem = ai;
        }
        public ICommand SelectClickCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        Properties.Settings.Default.ExternalEditorCollection.DefaultApp = SelectedItem;
                        // Changing DefaultApp only alters the stored object; assigning the
                        // collection back to itself goes through the settings setter, so the
                        // change is flagged and listeners to the settings' property changes are
                        // notified.
                        Properties.Settings.Default.ExternalEditorCollection = Properties.Settings.Default.ExternalEditorCollection;
                    }
                };
            }
        }
    }
}
