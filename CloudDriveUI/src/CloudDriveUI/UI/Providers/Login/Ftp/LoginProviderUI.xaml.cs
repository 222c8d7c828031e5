/*
 * Code-behind for the FTP variant of the login view, with its logic object held as a resource
 * under a fixed key. Reads fetch that resource, and assignments copy values into it, so the
 * resource instance stays the same.
 */
#region Imports

using System.Collections.Generic;

#endregion

#pragma warning disable CS1591, CS0649, CS1998

namespace CloudDriveUI.UI.Providers.Login.Ftp
{
    /// <summary>
    /// LoginProviderUI
    /// </summary>
    public sealed partial class LoginProviderUI
    {
        internal global::CloudDriveUI.DataInfo.Logic.Providers.Login.FtpLoginProviderLogic Logic
        {
            get
            {
                return (global::CloudDriveUI.DataInfo.Logic.Providers.Login.FtpLoginProviderLogic)this.FindResource("FtpLoginProviderLogic");
            }
            set
            {
                // Copying keeps the resource instance in place instead of swapping it for value.
                this.Logic.CopyFrom(value);
            }
        }

        public LoginProviderUI()
            : base()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the XAML-declared resources already exist.
            global::Binding.WindowResourceRegistrar.Register(this, "FtpLoginProviderLogic", null);
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            Logic.SetCredentialValues(Values);
        }
    }
}
