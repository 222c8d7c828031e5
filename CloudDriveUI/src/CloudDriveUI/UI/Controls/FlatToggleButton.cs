using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents the flat toggle button.
    /// </summary>
    public sealed class FlatToggleButton : System.Windows.Controls.Primitives.ToggleButton {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlatToggleButton"/> class.
        /// </summary>
        public FlatToggleButton() {
        }

        /// <summary>
        /// Initializes the <see cref="FlatToggleButton"/> class.
        /// </summary>
        static FlatToggleButton() {
            // Without this override the control would pick up the ToggleButton theme style; this
            // makes WPF look up a default style keyed on FlatToggleButton in the theme resources.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlatToggleButton),
                new FrameworkPropertyMetadata(typeof(FlatToggleButton)));
        }
    }
}
