/*
 * Code-behind for a login form whose constructor loads its XAML-defined controls.
 */
using System.Windows.Controls;

namespace CloudDriveUI.UI.Providers.Login.ObjectSpace
{
    public sealed partial class LoginProviderUI : UserControl
    {
        public LoginProviderUI()
        {
            InitializeComponent();
        }
    }
}
