/*
 * Code-behind for a login panel that asks either for a project ID, when new buckets are to be
 * created, or for an existing bucket name. Each radio handler shows one row and hides and empties
 * the other, so at most one of the two fields keeps text after a switch.
 * InitializeCredentialValues refills the fields from saved values and gives the project ID
 * priority: it reads a bucket name only when no non-empty project ID was saved.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Providers.Login.GoogleCloudStorage
{
    /// <summary>
    /// Interaction logic for LoginProviderUI.xaml
    /// </summary>
    public sealed partial class LoginProviderUI : UserControl
    {
        public LoginProviderUI()
        {
            InitializeComponent();
        }

        private void RadioButtonExistingBucket_Checked(object sender, RoutedEventArgs e)
        {
            // This guards against Checked firing during InitializeComponent, before the named
            // elements exist.
            if (TextBlockProjectId != null)
            {
                TextBlockProjectId.Visibility = Visibility.Hidden;
                TextBoxProjectId.Visibility = Visibility.Hidden;
                TextBoxProjectId.Text = "";
                TextBlockProjectIdHint.Visibility = Visibility.Hidden;

                TextBlockBucketName.Visibility = Visibility.Visible;
                TextBoxBucketName.Visibility = Visibility.Visible;
                TextBlockBucketNameHint.Visibility = Visibility.Visible;
            }
        }

        private void RadioButtonNewBuckets_Checked(object sender, RoutedEventArgs e)
        {
            if (TextBlockProjectId != null)
            {
                TextBlockBucketName.Visibility = Visibility.Hidden;
                TextBoxBucketName.Visibility = Visibility.Hidden;
                TextBoxBucketName.Text = "";
                TextBlockBucketNameHint.Visibility = Visibility.Hidden;

                TextBlockProjectId.Visibility = Visibility.Visible;
                TextBoxProjectId.Visibility = Visibility.Visible;
                TextBlockProjectIdHint.Visibility = Visibility.Visible;
            }
        }

        private void LinkBucketName_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite("https://console.cloud.google.com/storage");
        }

        private void LinkProjectId_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite("https://console.cloud.google.com");
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            string projectId;
            bool hasProjectId = Values.TryGetValue("ProjectId", out projectId);
            TextBoxProjectId.Text = projectId;

            // For example, with ProjectId "p" and BucketName "b" saved, the bucket box and the
            // radios stay unchanged. If ProjectId is missing or empty, "b" is loaded instead.
            if (!hasProjectId || string.IsNullOrEmpty(TextBoxProjectId.Text))
            {
                string bucketName;
                bool hasBucketName = Values.TryGetValue("BucketName", out bucketName);
                TextBoxBucketName.Text = bucketName;

                // Checking the existing-bucket button runs its handler, which hides the project
                // row and shows the bucket row.
                if (hasBucketName && !string.IsNullOrEmpty(TextBoxBucketName.Text))
                {
                    RadioButtonNewBuckets.IsChecked = false;
                    RadioButtonExistingBucket.IsChecked = true;
                }
            }
        }
    }
}
