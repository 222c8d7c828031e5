/*
 * Code-behind for a WPF login view whose logic object is a resource under a fixed key. The Logic
 * getter looks it up each time, and the setter copies into that same instance rather than
 * replacing it.
 */
#region Imports

using System.Collections.Generic;

#endregion

#pragma warning disable CS1591, CS0649, CS1998

namespace CloudDriveUI.UI.Providers.Login.FileShare
{
    /// <summary>
    ///     LoginProviderUI
    /// </summary>
    public sealed partial class LoginProviderUI
    {
        internal global::CloudDriveUI.DataInfo.Logic.Providers.Login.FileShareLoginProviderLogic Logic
        {
            get
            {
                // FindResource throws when no resource has this key.
                return (global::CloudDriveUI.DataInfo.Logic.Providers.Login.FileShareLoginProviderLogic)FindResource("FileShareLoginProviderLogic");
            }
            set
            {
                Logic.CopyFrom(value);
            }
        }

        public LoginProviderUI()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML-declared resources already exist.
            global::Binding.WindowResourceRegistrar.Register(this, "FileShareLoginProviderLogic", null);
        }

        public void InitializeCredentialValues(IDictionary<string, string> Values)
        {
            // Forwards the credential map to the resource instance returned by the Logic getter.
            Logic.SetCredentialValues(Values);
        }
    }
}
