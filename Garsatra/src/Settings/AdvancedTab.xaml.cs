/*
 * Code-behind for an advanced settings tab. It mirrors the external editor collection from the
 * settings into a combo box and writes the user's pick back as the default editor. It also lets
 * the user choose an autosave folder and blocks invalid file-name characters in the template box,
 * whether typed or pasted. The constructor refreshes the editor collection before building the UI.
 * It then listens for settings changes, so the combo box is rebuilt when the collection changes
 * and the editor output folder follows the autosave folder.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garsatra.Entities.Settings;
using Garsatra.Extensions;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Properties;
using MessageBox = System.Windows.MessageBox;
using FolderBrowserDialog= System.Windows.Forms.FolderBrowserDialog;

namespace Garsatra.Settings
{
	using Settings = Garsatra.Properties.Settings;

	/// <summary>
	/// Interaction logic for AdvancedTab.xaml
	/// </summary>
	public partial class AdvancedTab : UserControl
	{
		public AdvancedTab()
		{
			ApplicationInfoHelper.RefreshExternalEditorCollection();
			InitializeComponent();
			DataObject.AddPastingHandler(TbFileNameTemplate, OnPaste);
			RefreshExternalEditors();

			this.SubscribeAndUnsubscribeSettingsPropertyChanged(Settings.Default, DefaultOnPropertyChanged);
		}

		private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs ea)
		{
			if (ea.PropertyName == "ExternalEditorCollection")
				RefreshExternalEditors();

			if(ea.PropertyName == "AutosaveOutputFolderPath")
				Settings.Default.AutosaveEditorOutputFolderPath = Settings.Default.AutosaveOutputFolderPath;
		}

		private void RefreshExternalEditors()
		{
			// Clearing first keeps repeated refreshes from duplicating entries; with a null
			// collection the box stays empty.
			CbEditors.Items.Clear();
			if (Settings.Default.ExternalEditorCollection == null)
				return;

			foreach (ApplicationInfo appInfo in Settings.Default.ExternalEditorCollection.AppCollection)
			{
				CbEditors.Items.Add(appInfo);
			}

			//set selected item
			var selectedItem = Settings.Default.ExternalEditorCollection.AppCollection.Find(
				r => r.ComponentPath == Settings.Default.ExternalEditorCollection.DefaultApp?.ComponentPath);
			// The default is matched by ComponentPath, not by reference; when no path matches,
			// Find returns null and the selection is cleared.
			CbEditors.SelectedItem = selectedItem;
		}

		private void CbEditors_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var item = CbEditors.SelectedItem as ApplicationInfo;
			// Clearing the items can leave the selection null, and the null check keeps that from
			// overwriting the stored default.
			if(item != null)
				Settings.Default.ExternalEditorCollection.DefaultApp = item;
		}

		private void AddEditor_Click(object sender, RoutedEventArgs e)
		{
			WindowsManager.ShowAddingExternalAppWindow(Window.GetWindow(this));
		}

		private void BtnBrowse_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dialog = new FolderBrowserDialog();
				if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;

				// This raises the settings change handled above, which copies the path into
				// AutosaveEditorOutputFolderPath.
				Settings.Default.AutosaveOutputFolderPath = dialog.SelectedPath;
			}
			catch (Exception exc)
			{
				LogManager.WriteExceptionToLog(exc, "");
			}
		}
	  
		private void TbFileNameTemplate_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Marking the event handled drops the typed text, so an invalid character such as '/'
			// never reaches the box.
			if (e.Text.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				e.Handled = true;

			base.OnPreviewTextInput(e);
		}

		private static void OnPaste(object sender, DataObjectPastingEventArgs e)
		{
			// Pastes with no text format are let through unchecked.
			if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
				return;

			string text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
			// One invalid character, or empty text, cancels the whole paste rather than stripping
			// the bad characters.
			if (string.IsNullOrEmpty(text) || text.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				e.CancelCommand();
		}

	}
}
