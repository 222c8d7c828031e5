using Binding;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using Microsoft.VisualBasic.CompilerServices;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CloudDriveUI.UI.Providers.Login.MicrosoftAzureStorage
{
    [DesignerGenerated()]
    public sealed partial class LoginProviderUI : UserControl, IComponentConnector
    {

        internal MicrosoftAzureStorageLoginProviderLogic Logic
        {
            get
            {
                return (MicrosoftAzureStorageLoginProviderLogic)FindResource("Logic");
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

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            Logic.SetCredentialValues(Values);
        }
    }
}
