using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for ReadOnlyTag.xaml
    /// </summary>
    public sealed partial class ReadOnlyTag : UserControl
    {
        /// <summary>
        /// Loads the read-only badge markup; without it the control draws nothing.
        /// </summary>
        public ReadOnlyTag()
        {
            InitializeComponent();
        }
    }
}
