using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents the new drive list view.
    /// </summary>
    public sealed partial class NewDriveListView : System.Windows.Controls.UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewDriveListView"/> class.
        /// </summary>
        public NewDriveListView() {
            // Loads the XAML-defined content. Any named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
