using Binding;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using Microsoft.VisualBasic.CompilerServices;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CloudDriveUI.UI.Providers.Login.OpenDrive
{
    [DesignerGenerated()]
    public sealed partial class LoginProviderUI : UserControl, IComponentConnector
    {

        internal OpenDriveLoginProviderLogic Logic
        {
            get
            {
                return (OpenDriveLoginProviderLogic)FindResource("Logic");
            }

            set
            {
                Logic.CopyFrom(value);
            }
        }

        public LoginProviderUI()
        {
            InitializeComponent();
            WindowResourceRegistrar.Register(this, "Logic", null);
        }
    }
}
