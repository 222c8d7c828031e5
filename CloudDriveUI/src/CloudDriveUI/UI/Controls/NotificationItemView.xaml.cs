using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents a notification item.
    /// </summary>
    public sealed partial class NotificationItemView : System.Windows.Controls.UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationItemView"/> class.
        /// </summary>
        public NotificationItemView() {
            // Loads the XAML-defined content. Named elements are available only after this call.
            InitializeComponent();
        }
    }
}
