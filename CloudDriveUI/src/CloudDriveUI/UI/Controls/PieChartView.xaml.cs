/*
 * Code-behind for the pie-chart view; it just loads its XAML through InitializeComponent, with no
 * logic.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Controls
{
    [DesignerGenerated()]
    public sealed partial class PieChartView : UserControl
    {
        public PieChartView()
        {
            this.InitializeComponent();
        }
    }
}
