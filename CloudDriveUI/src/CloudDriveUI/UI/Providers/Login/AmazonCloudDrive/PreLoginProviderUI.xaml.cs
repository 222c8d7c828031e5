/*
 * Code-behind for the control shown before Amazon sign-in; beyond loading its markup, it only
 * opens the Amazon developer site when the link is clicked.
 */
namespace CloudDriveUI.UI.Providers.Login.AmazonCloudDrive
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    public sealed partial class PreLoginProviderUI : System.Windows.Controls.UserControl {

        public PreLoginProviderUI() {
            this.InitializeComponent();
        }

        private void LinkDeveloperConsole_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite("https://developer.amazon.com");
        }
    }
}
