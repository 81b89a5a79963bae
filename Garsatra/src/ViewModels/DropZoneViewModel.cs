using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels
{
    /// <summary>
    /// DataContext of the drop zone window, shared by every window the drop zone creates.
    /// </summary>
    public class DropZoneViewModel : DefaultPropertyChanged
    {
        private static DropZoneViewModel _instance;

        public static DropZoneViewModel GetInstance()
        {
            return _instance ??= new DropZoneViewModel();
        }
    }
}
