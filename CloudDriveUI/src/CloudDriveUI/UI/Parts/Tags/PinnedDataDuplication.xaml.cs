/*
 * Sealed WPF user control; its constructor loads the XAML layout, and the class defines no other
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for PinnedDataDuplication.xaml
    /// </summary>
    public sealed partial class PinnedDataDuplication : UserControl
    {
        public PinnedDataDuplication()
        {
            InitializeComponent();
        }
    }
}
