/*
 * Sealed WPF user control without properties or handlers; only the constructor runs, loading its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for NoConnection.xaml
    /// </summary>
    public sealed partial class NoConnection : UserControl
    {
        public NoConnection()
        {
            InitializeComponent();
        }
    }
}
