using System;
using System.Windows;
using System.Windows.Documents;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// TrialBar
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public sealed class TrialBar : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        internal Hyperlink LinkLicenseLocal;

        private bool _contentLoaded;

        public TrialBar()
        {
            // 此调用是设计器所必需的。
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/CloudDrive.UI;component/ui/parts/trialbar.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.LinkLicenseLocal = (System.Windows.Documents.Hyperlink)target;
                this.LinkLicenseLocal.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.LinkLicense_RequestNavigate_1);
                return;
            }
            this._contentLoaded = true;
        }

        private void LinkLicense_RequestNavigate_1(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Licensing.LicenseDialog w = new Licensing.LicenseDialog(CloudDrive.Licensing.LicenseProfileFactory.Create());
            w.ShowDialog();
        }
    }
}
