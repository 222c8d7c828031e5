using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for Prefetch.xaml
    /// </summary>
    public sealed partial class Prefetch : UserControl
    {
        public Prefetch()
        {
            // The prefetch badge is defined wholly in markup, so this call is required.
            InitializeComponent();
        }
    }
}
