using System.Windows;
using Garsatra.ViewModels;

namespace Garsatra.Views.Windows
{
    /// <summary>
    /// The upload history with search, filters and the open/copy link actions.
    /// </summary>
    public partial class LatestUploadsWindow : Window
    {
        public LatestUploadsWindow()
        {
            InitializeComponent();

            DataContext = new LastUploadedItemsViewModel();
        }
    }
}
