using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Garsatra.ViewModels.Base
{
	/// <summary>
	/// Base for view models, models and settings entities that notify the UI of property changes.
	/// </summary>
	public abstract class DefaultPropertyChanged : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
