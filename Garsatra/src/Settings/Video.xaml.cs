/*
 * Code-behind for the video settings view, which only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Garsatra.Converters;
using Garsatra.Entities.Settings;
using Garsatra.Managers.Language;
using Garsatra.Properties;

namespace Garsatra.Settings
{
    /// <summary>
    ///     Interaction logic for Video.xaml
    /// </summary>
    public partial class Video
    {
        public Video()
        {
            InitializeComponent();
        }
    }
}
