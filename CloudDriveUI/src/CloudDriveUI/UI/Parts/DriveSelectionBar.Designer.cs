namespace CloudDriveUI.UI.Parts
{
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using AW = System.Windows;
    using AWC = System.Windows.Controls;
    using AWP = System.Windows.Controls.Primitives;
    using System.Windows.Markup;

    public sealed partial class DriveSelectionBar : AWC.UserControl, IComponentConnector, IStyleConnector
    {

        [AccessedThroughProperty("SelectedDrive")]
        CloudDriveUI.DataInfo.CloudDriveDataInfo _SelectedDrive;
        AWP.ToggleButton ButtonDriveOptions;

        static DriveSelectionBar()
        {
            IsVerticalValue = true;
            return;
        }

        public DriveSelectionBar()
        {
            Loaded += DriveSelectionBar_Loaded;
            SizeChanged += DriveSelectionBar_SizeChanged;
            InitializeComponent();
            return;
        }
    }
}
