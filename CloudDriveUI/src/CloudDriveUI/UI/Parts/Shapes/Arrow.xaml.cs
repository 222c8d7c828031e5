using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Shapes
{
    /// <summary>
    /// Interaction logic for Arrow.xaml
    /// </summary>
    public sealed partial class Arrow : UserControl
    {
        public Arrow()
        {
            // The arrow shape is declared entirely in markup, so this call is required.
            InitializeComponent();
        }
    }
}
