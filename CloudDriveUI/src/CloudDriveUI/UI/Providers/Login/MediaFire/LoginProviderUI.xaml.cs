/*
 * Code-behind for the MediaFire login control; it only loads its XAML layout.
 */
namespace CloudDriveUI.UI.Providers.Login.MediaFire {
    
    public sealed partial class LoginProviderUI : System.Windows.Controls.UserControl {
        
        public LoginProviderUI() {
            InitializeComponent();
        }
    }
}
