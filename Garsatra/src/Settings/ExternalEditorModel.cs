/*
 * Holds the search text, the editor list and the selected editor as settable properties.
 */
using System.Collections.ObjectModel;
using Garsatra.Entities.Settings;

namespace Garsatra.Settings
{
	class ExternalEditorModel
	{
		public string SearchText { get; set; }
		public ObservableCollection<ApplicationInfo> ExternalEditors { get; set; }
		public ApplicationInfo SelectedItem { get; set; }
		
	}
}
