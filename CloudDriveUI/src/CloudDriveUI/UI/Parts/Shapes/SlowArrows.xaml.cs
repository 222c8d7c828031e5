using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Shapes
{
    /// <summary>
    /// Interaction logic for SlowArrows.xaml
    /// </summary>
    public sealed partial class SlowArrows : UserControl
    {
        public SlowArrows()
        {
            // Loads the arrows and any animation declared in markup; without it nothing renders.
            InitializeComponent();
        }
    }
}
