/*
 * Defines what every login provider supplies: it holds the ProviderInfo passed at construction and
 * requires a login result and a connection-name flag. It also gives do-nothing defaults for the
 * OAuth step, credential restore and both UI controls, so subclasses override only the parts their
 * sign-in needs.
 */
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Providers.Login;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using System.Web;
using System.Security.Authentication;
using System.Security.Cryptography;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.UI.Providers.Login
{
    public abstract class LoginProviderBase
    {
        public abstract bool CanGenerateConnectionName { get; }

        private ProviderInfo m_provider;
        public ProviderInfo Provider
        {
            get
            {
                return m_provider;
            }
        }

        public LoginProviderBase(ProviderInfo Provider)
        {
            this.m_provider = Provider;
        }

        /// <summary>
        /// Returns an already completed task, so callers can await it for any provider; the saved
        /// credentials are ignored.
        /// </summary>
        public virtual Task LoadCredentialsFromPreviousMountStateAsync(System.Collections.Generic.Dictionary<string, string> Credentials)
        {
            // We don't support this, by default.
            return Task.FromResult<object>(null);
        }
        public abstract Task<LoginResult> GetLoginResultAsync();

        /// <summary>
        /// A completed task, so providers without a web sign-in step finish at once.
        /// </summary>
        public virtual Task StartOAuthAsync(CloudDriveUI.UI.Login.ILoadActions Actions)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Never assigned in this class, so both base control getters return null unless a subclass
        /// overrides them.
        /// </summary>
        private System.Windows.Controls.UserControl m_preLoginUIControl = null;
        public virtual UserControl PreLoginUIControl
        {
            get
            {
                return m_preLoginUIControl;
            }
        }

        private System.Windows.Controls.UserControl m_loginUIControl = null;
        public virtual UserControl LoginUIControl
        {
            get
            {
                return m_loginUIControl;
            }
        }
    }
}
