using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for PreRelease.xaml
    /// </summary>
    public sealed partial class PreRelease : UserControl
    {
        public PreRelease()
        {
            // Loads the pre-release badge markup; this class adds no other logic.
            InitializeComponent();
        }
    }
}
