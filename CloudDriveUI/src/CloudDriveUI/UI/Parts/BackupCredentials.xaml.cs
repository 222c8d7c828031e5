using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using App.Validation2;
using Binding;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// Second page of the create-key dialog: the credentials must be printed or saved before the
    /// dialog can finish.
    /// </summary>
    internal sealed partial class BackupCredentials : UserControl
    {
        /// <summary>
        /// The setter copies into the XAML-declared resource instead of swapping it, so existing
        /// bindings see the new values.
        /// </summary>
        public BackupCredentialsLogic Logic { get { return (BackupCredentialsLogic)FindResource("BackupCredentialsLogic"); } set { Logic.CopyFrom(value); } }
        /// <summary>
        /// Set to the dialog's logic, which then hands its drive state on to this page.
        /// </summary>
        public DynamicLogic ParentLogic { get { return this.Logic.Parent; } set { this.Logic.Parent = value; } }

        public BackupCredentials()
        {
            InitializeComponent();
            WindowResourceRegistrar.Register(this, "BackupCredentialsLogic", null);
        }
    }
}
