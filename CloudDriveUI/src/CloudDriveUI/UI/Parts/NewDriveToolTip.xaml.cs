/*
 * Sealed WPF user control with no properties, handlers or state; its constructor only loads the
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// Interaction logic for NewDriveToolTip.xaml
    /// </summary>
    public sealed partial class NewDriveToolTip : UserControl
    {
        public NewDriveToolTip()
        {
            InitializeComponent();
        }
    }
}
