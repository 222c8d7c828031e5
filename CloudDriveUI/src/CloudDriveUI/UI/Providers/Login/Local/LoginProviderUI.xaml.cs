/*
 * Code-behind for the local login view, keeping its logic object as a resource under a fixed key.
 * Reads look the resource up, and assignments copy into it, so the same instance stays in use.
 */
#region Imports

using System.Collections.Generic;

#endregion

#pragma warning disable CS1591, CS0649, CS1998

namespace CloudDriveUI.UI.Providers.Login.Local
{
    /// <summary>
    /// LoginProviderUI
    /// </summary>
    public sealed partial class LoginProviderUI
    {
        internal global::CloudDriveUI.DataInfo.Logic.Providers.Login.LocalLoginProviderLogic Logic
        {
            get
            {
                // FindResource throws when no resource has this key.
                return (global::CloudDriveUI.DataInfo.Logic.Providers.Login.LocalLoginProviderLogic)this.FindResource("LocalLoginProviderLogic");
            }
            set
            {
                this.Logic.CopyFrom(value);
            }
        }

        public LoginProviderUI()
            : base()
        {
            this.InitializeComponent();
            global::Binding.WindowResourceRegistrar.Register(this, "LocalLoginProviderLogic", null);
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            // Forwards the credential map to the resource instance returned by the Logic getter.
            Logic.SetCredentialValues(Values);
        }
    }
}
