/*
 * Switches the login form between a tenant-only mode and a tenant-plus-site mode by showing or
 * collapsing the site name box and the two hint texts. It also refills the tenant and site name
 * boxes from saved values, and selects the site mode when a non-empty site name was saved.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Providers.Login.OneDriveBusiness
{
    public sealed partial class LoginProviderUI : UserControl
    {
        public LoginProviderUI()
        {
            // This call is required by the designer.
            InitializeComponent();
        }

        private void RadioButtonOneDrive_Checked(object sender, RoutedEventArgs e)
        {
            // Skips the update while the named elements are still unassigned, which can happen if
            // this handler runs before InitializeComponent has finished.
            if (this.TextBlockSiteName != null)
            {
                this.TextBlockSiteName.Visibility = Visibility.Collapsed;
                this.TextBoxSiteName.Visibility = Visibility.Collapsed;
                // Clearing the box means a later switch to the site mode starts empty.
                this.TextBoxSiteName.Text = "";
                this.TextBlockSharePointHint.Visibility = Visibility.Collapsed;
                this.TextBlockOneDriveHint.Visibility = Visibility.Visible;
            }
        }

        private void RadioButtonSharePoint_Checked(object sender, RoutedEventArgs e)
        {
            this.TextBlockSiteName.Visibility = Visibility.Visible;
            this.TextBoxSiteName.Visibility = Visibility.Visible;
            this.TextBlockSharePointHint.Visibility = Visibility.Visible;
            this.TextBlockOneDriveHint.Visibility = Visibility.Collapsed;
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            string Tenant;
            Values.TryGetValue("Tenant", out Tenant);
            this.TextBoxTenant.Text = Tenant;

            string SiteName;
            bool HasSiteName = Values.TryGetValue("SiteName", out SiteName);
            this.TextBoxSiteName.Text = SiteName;
            // An absent or empty saved site name leaves the radio buttons as they are. Checking
            // the site button raises RadioButtonSharePoint_Checked, which reveals the site name
            // controls.
            if (HasSiteName && this.TextBoxSiteName.Text != "")
            {
                this.RadioButtonOneDrive.IsChecked = false;
                this.RadioButtonSharePoint.IsChecked = true;
            }
        }
    }
}
