/*
 * Lets the user pick an executable and turn it into a named external editor. The selectable
 * applications come from ApplicationInfoHelper, and any .exe chosen through the file dialog is
 * added to that list. OK builds a new ApplicationInfo from the name box, the command box and the
 * selected application's path. It appends that entry to the saved editor collection and makes it
 * the default.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Properties;
using Button = System.Windows.Controls.Button;
using ListView = System.Windows.Controls.ListView;
using TextBox = System.Windows.Controls.TextBox;

namespace Garsatra.UI
{
    public partial class AddingExternalEditor
    {
        /// <summary>
        /// Backs Apps so the XAML list can bind to it, since the constructor sets DataContext to
        /// the window itself.
        /// </summary>
        public static readonly DependencyProperty AppsProperty = DependencyProperty.Register(
            "Apps",
            typeof(ObservableCollection<ApplicationInfo>),
            typeof(AddingExternalEditor));

        public ObservableCollection<ApplicationInfo> Apps
        {
            get { return (ObservableCollection<ApplicationInfo>)GetValue(AppsProperty); }
            set { SetValue(AppsProperty, value); }
        }

        public AddingExternalEditor()
        {
            InitializeComponent();
            // The collection is copied into a new ObservableCollection, so executables added in
            // this window stay out of the helper's collection.
            Apps = new ObservableCollection<ApplicationInfo>(ApplicationInfoHelper.GetExternalEditorCollection().AppCollection);
            DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (AppsList.Items.Count > 0)
            {
                // Preselecting the first entry gives OK a selected application to read
                // ComponentPath from.
                AppsList.SelectedIndex = 0;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ofd = new OpenFileDialog
                {
                    Filter = "Executable (*.exe)|*.exe",
                    CheckPathExists = true,
                    CheckFileExists = true
                };
                // A cancelled dialog leaves the list unchanged.
                if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                Apps.Add(new ApplicationInfo(ofd.FileName));
                // The new entry is appended last, so index Count - 1 selects it.
                AppsList.SelectedIndex = Apps.Count - 1;
                AppsList.ScrollIntoView(AppsList.SelectedItem);
            }
            catch
            {
                // ignored
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Converts %1 to a format placeholder, e.g. "app.exe %1" becomes "app.exe {0}".
                // With nothing selected, reading ComponentPath throws, the catch swallows it and
                // the window stays open.
                var newEditor = new ApplicationInfo(tbName.Text, tbCommand.Text.Replace("%1", "{0}"), ((ApplicationInfo)AppsList.SelectedValue).ComponentPath);
                Settings.Default.ExternalEditorCollection.AppCollection.Add(newEditor);
                Settings.Default.ExternalEditorCollection.DefaultApp = newEditor;
                // Passes the mutated collection back through the settings setter, which the
                // in-place Add and DefaultApp change never call.
                Settings.Default.ExternalEditorCollection = Settings.Default.ExternalEditorCollection;
                Close();
            }
            catch
            {
                // ignored
            }
        }
    }
}
