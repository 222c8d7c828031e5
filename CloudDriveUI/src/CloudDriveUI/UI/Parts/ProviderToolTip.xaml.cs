/*
 * Plain sealed WPF user control; construction loads its XAML layout, and nothing else runs here.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// Interaction logic for ProviderToolTip.xaml
    /// </summary>
    public sealed partial class ProviderToolTip : UserControl
    {
        public ProviderToolTip()
        {
            InitializeComponent();
        }
    }
}
