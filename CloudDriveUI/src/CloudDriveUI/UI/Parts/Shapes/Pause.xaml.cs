using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Shapes
{
    /// <summary>
    /// Interaction logic for Pause.xaml
    /// </summary>
    public sealed partial class Pause : UserControl
    {
        public Pause()
        {
            // Must run before use, since the pause shape exists only in the loaded markup.
            InitializeComponent();
        }
    }
}
