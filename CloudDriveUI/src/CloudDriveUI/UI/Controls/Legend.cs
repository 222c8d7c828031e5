using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents the legend.
    /// </summary>
    public sealed class Legend : System.Windows.Controls.ItemsControl {
        /// <summary>
        /// Initializes the <see cref="Legend"/> class.
        /// </summary>
        static Legend() {
            // Points the default style lookup at a style keyed on Legend, so the control does not
            // reuse the plain ItemsControl template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Legend),
                new FrameworkPropertyMetadata(typeof(Legend)));
            // The legend is display-only, so it is kept out of keyboard tab navigation. A style
            // can still set Focusable on an instance.
            System.Windows.UIElement.FocusableProperty.OverrideMetadata(typeof(Legend),
                new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Legend"/> class.
        /// </summary>
        public Legend() {
        }
    }
}
