/*
 * Sealed WPF user control whose code-behind holds no logic; its constructor just loads the XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for DataDuplication.xaml
    /// </summary>
    public sealed partial class DataDuplication : UserControl
    {
        public DataDuplication()
        {
            InitializeComponent();
        }
    }
}
