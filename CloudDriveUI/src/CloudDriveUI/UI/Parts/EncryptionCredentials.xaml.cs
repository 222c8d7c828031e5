/*
 * Code-behind for a user control whose logic object is a resource named
 * "EncryptionCredentialsLogic", which the constructor registers through WindowResourceRegistrar
 * after the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CloudDriveUI.DataInfo.Logic;
using App.Validation2;
using Binding;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// Interaction logic for EncryptionCredentials.xaml
    /// </summary>
    internal sealed partial class EncryptionCredentials : UserControl
    {
        /// <summary>
        /// The setter never replaces the resource; it calls CopyFrom on the instance FindResource
        /// returns, so bindings to that object keep working.
        /// </summary>
        public EncryptionCredentialsLogic Logic { get { return (EncryptionCredentialsLogic)FindResource("EncryptionCredentialsLogic"); } set { Logic.CopyFrom(value); } }
        public DynamicLogic ParentLogic { get { return this.Logic.Parent; } set { this.Logic.Parent = value; } }

        public EncryptionCredentials()
        {
            InitializeComponent();
            WindowResourceRegistrar.Register(this, "EncryptionCredentialsLogic", null);
        }
    }
}
