using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents the new drive list.
    /// </summary>
    public sealed class NewDriveList : System.Windows.Controls.TreeView {
        /// <summary>
        /// The icon size dependency property.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(NewDriveList), new PropertyMetadata(48d));

        /// <summary>
        /// Gets or sets the size of the icon.
        /// </summary>
        /// <value>
        /// The size of the icon.
        /// </value>
        public double IconSize {
            // The value is stored as a double with a default of 48, so the conversion only
            // normalizes the boxed value read back from the property system.
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(GetValue(IconSizeProperty)); }
            set { SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Initializes the <see cref="NewDriveList"/> class.
        /// </summary>
        static NewDriveList() {
            // Makes the tree look up a default style keyed on NewDriveList in place of the stock
            // TreeView template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NewDriveList),
                new FrameworkPropertyMetadata(typeof(NewDriveList)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewDriveList"/> class.
        /// </summary>
        public NewDriveList() {
            // Sample data is used only in the designer, so the XAML preview shows one provider
            // with one account and its space options. At run time ItemsSource stays unset until
            // the owner binds it.
            if (Main.IsInDesignMode) {
                // Anonymous types are enough here because the template binds by property name:
                // Icon, ProviderName, Accounts, Email and Space.
                ItemsSource = new[] {
                    new { Icon = Main.GetImageSource("Providers/Google Cloud Storage.png"), ProviderName = "Google Cloud Storage", Accounts = new [] {
                        new { Email = "jordan@provider.example", Space = new [] { "100 GB", "1 TB" }},
                    }}
                };
            }
        }
    }
}
