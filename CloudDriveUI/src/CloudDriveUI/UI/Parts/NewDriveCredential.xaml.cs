using System;
using System.Reflection;
using System.Windows;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// NewDriveCredential
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public sealed class NewDriveCredential : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        internal CloudDriveUI.UI.Controls.FlatButton ButtonLogOut;

        internal CloudDriveUI.UI.Controls.FlatButton ButtonRefresh;

        internal System.Windows.Documents.Hyperlink LinkCreate;

        private bool _contentLoaded;

        public NewDriveCredential()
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
            Uri resourceLocater = new Uri("/CloudDrive.UI;component/ui/parts/newdrivecredential.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.ButtonLogOut = (CloudDriveUI.UI.Controls.FlatButton)target;
                this.ButtonLogOut.Click += new RoutedEventHandler(this.ButtonLogOut_Click);
                return;
            }
            if (connectionId == 2)
            {
                this.ButtonRefresh = (CloudDriveUI.UI.Controls.FlatButton)target;
                this.ButtonRefresh.Click += new RoutedEventHandler(this.ButtonRefresh_Click);
                return;
            }
            if (connectionId == 3)
            {
                this.LinkCreate = (System.Windows.Documents.Hyperlink)target;
                this.LinkCreate.Click += new RoutedEventHandler(this.LinkCreate_Click);
                return;
            }
            this._contentLoaded = true;
        }

        private void LinkCreate_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                MethodInfo method = this.DataContext.GetType().GetMethod("Create", (BindingFlags.Public | BindingFlags.Instance));
                if (method != null)
                {
                    method.Invoke(this.DataContext, null);
                }
            }
        }

        private void ButtonLogOut_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                MethodInfo method = this.DataContext.GetType().GetMethod("LogOut", (BindingFlags.Public | BindingFlags.Instance));
                if (method != null)
                {
                    method.Invoke(this.DataContext, null);
                }
            }
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                MethodInfo method = this.DataContext.GetType().GetMethod("Refresh", (BindingFlags.Public | BindingFlags.Instance));
                if (method != null)
                {
                    method.Invoke(this.DataContext, null);
                }
            }
        }
    }
}
