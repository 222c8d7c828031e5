using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// ProviderSetupPanel
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public sealed class ProviderSetupPanel : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public static readonly DependencyProperty IconSizeProperty;

        internal ProviderSetupPanel NewDriveProvider;

        internal Hyperlink LinkLogin;

        private bool _contentLoaded;

        static ProviderSetupPanel()
        {
            IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(ProviderSetupPanel), new PropertyMetadata(48.0));
        }

        public ProviderSetupPanel()
        {
            // 此调用是设计器所必需的。
            InitializeComponent();
        }

        public double IconSize
        {
            get
            {
                return (double)GetValue(IconSizeProperty);
            }
            set
            {
                SetValue(IconSizeProperty, value);
            }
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
            Uri resourceLocater = new Uri("/CloudDrive.UI;component/ui/parts/newdriveprovider.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.NewDriveProvider = (CloudDriveUI.UI.Parts.ProviderSetupPanel)target;
                return;
            }
            if (connectionId == 2)
            {
                this.LinkLogin = (System.Windows.Documents.Hyperlink)target;
                this.LinkLogin.Click += new RoutedEventHandler(this.LinkLogin_Click);
                return;
            }
            this._contentLoaded = true;
        }

        private async void LinkLogin_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                MethodInfo method = this.DataContext.GetType().GetMethod("Login", (BindingFlags.Public | BindingFlags.Instance));
                if (method != null)
                {
                    await (Task)method.Invoke(this.DataContext, null);
                }
            }
        }
    }
}
