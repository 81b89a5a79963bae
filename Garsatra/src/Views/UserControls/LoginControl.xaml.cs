/*
 * Code-behind for the login user control; its constructor only loads the XAML-defined layout.
 */
using Garsatra.Infrastructure.Helpers;
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace Garsatra.Views.UserControls
{
    /// <summary>
    ///     Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        public LoginControl()
        {
            InitializeComponent();
        }
    }
}
