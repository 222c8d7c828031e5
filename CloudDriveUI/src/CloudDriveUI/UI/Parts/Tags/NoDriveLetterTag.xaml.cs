/*
 * Sealed WPF user control that adds no members beyond a constructor which loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for NoDriveLetterTag.xaml
    /// </summary>
    public sealed partial class NoDriveLetterTag : UserControl
    {
        public NoDriveLetterTag()
        {
            InitializeComponent();
        }
    }
}
