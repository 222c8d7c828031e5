/*
 * Sealed WPF user control that only builds its XAML-defined visual tree when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// Interaction logic for ProviderCredentialToolTip.xaml
    /// </summary>
    public sealed partial class ProviderCredentialToolTip : UserControl
    {
        public ProviderCredentialToolTip()
        {
            // Without this call the control would render empty.
            InitializeComponent();
        }
    }
}
