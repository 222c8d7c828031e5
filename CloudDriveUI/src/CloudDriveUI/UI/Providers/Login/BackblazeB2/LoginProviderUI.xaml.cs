/*
 * Code-behind for a login panel that takes a user name and, optionally, an existing bucket name.
 * Two radio handlers show or hide the bucket-name row, and the new-buckets choice also empties it.
 * InitializeCredentialValues refills the fields from saved values and switches to the
 * existing-bucket choice when a bucket name was saved.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Providers.Login.BackblazeB2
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
            // Checked can fire while InitializeComponent is still building the markup, before the
            // named fields are assigned, so the null test skips that early call.
            if (TextBlockBucketName != null)
            {
                TextBlockBucketName.Visibility = Visibility.Visible;
                TextBoxBucketName.Visibility = Visibility.Visible;
                TextBlockBucketNameHint.Visibility = Visibility.Visible;
            }
        }

        private void RadioButtonNewBuckets_Checked(object sender, RoutedEventArgs e)
        {
            if (TextBlockBucketName != null)
            {
                TextBlockBucketName.Visibility = Visibility.Hidden;
                TextBoxBucketName.Visibility = Visibility.Hidden;
                // Clearing the text keeps an earlier bucket name from surviving once the
                // new-buckets choice is made.
                TextBoxBucketName.Text = "";
                TextBlockBucketNameHint.Visibility = Visibility.Hidden;
            }
        }

        private void LinkBucketName_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite("https://secure.backblaze.com/b2_buckets.htm");
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            string userName;
            Values.TryGetValue("UserName", out userName);
            TextBoxUserName.Text = userName;

            string bucketName;
            bool hasBucketName = Values.TryGetValue("BucketName", out bucketName);
            TextBoxBucketName.Text = bucketName;

            // Only a present, non-empty name flips the radios; checking the existing-bucket button
            // raises its Checked handler, which shows the bucket row.
            if (hasBucketName && !string.IsNullOrEmpty(TextBoxBucketName.Text))
            {
                RadioButtonNewBuckets.IsChecked = false;
                RadioButtonExistingBucket.IsChecked = true;
            }
        }
    }
}
