/*
 * Code-behind for a XAML user control; the constructor only loads the markup.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Controls
{
    [DesignerGenerated()]
    public sealed partial class PoolSelectionBarView : global::System.Windows.Controls.UserControl
    {
        public PoolSelectionBarView() : base()
        {
            InitializeComponent();
        }
    }
}
