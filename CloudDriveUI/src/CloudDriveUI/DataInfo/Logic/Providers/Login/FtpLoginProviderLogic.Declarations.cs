using System.Windows.Controls;
using CloudDriveComm.Info.ProviderSecret;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
	/// <summary>
	/// The value keys, choice lists, buttons, field validators and saved state of the FTP login
	/// logic.
	/// </summary>
	internal sealed partial class FtpLoginProviderLogic
	{
		public enum AllServerTypes
		{
			Ftp,
			FtpSExplicit,
			FtpSImplicit,
			Sftp
		}

		public enum AllAuthenticationTypes
		{
			Anonymous,
			UserNamePassword,
			ClientCertificate,
			ClientCertificateUserNamePassword,
			UserNamePrivateKey,
			UserNamePasswordPrivateKey,
			UserNameCertificateKey,
			UserNamePasswordCertificateKey,
			WindowsUserNamePasswordDomain
		}

		private static readonly string ServerTypesProperty;
		private static readonly string SelectedServerTypeProperty;
		private static readonly string HostProperty;
		private static readonly string PortProperty;
		private static readonly string PassiveModeVisibilityProperty;
		private static readonly string IsPassiveModeProperty;
		private static readonly string DataPortVisibilityProperty;
		private static readonly string DataPortMinimumProperty;
		private static readonly string DataPortMaximumProperty;
		private static readonly string DataPortTooltipProperty;
		private static readonly string AuthenticationTypesProperty;
		private static readonly string SelectedAuthenticationTypeProperty;
		private static readonly string DomainVisibilityProperty;
		private static readonly string DomainProperty;
		private static readonly string DomainTooltipProperty;
		private static readonly string UserNameVisibilityProperty;
		private static readonly string PasswordVisibilityProperty;
		private static readonly string UserNameProperty;
		private static readonly string PasswordProperty;
		private static readonly string PasswordHintProperty;
		private static readonly string CertificateVisibilityProperty;
		private static readonly string CertificatePathProperty;
		private static readonly string CertificatePasswordProperty;
		private static readonly string CertificateTooltipProperty;
		private static readonly string KeyVisibilityProperty;
		private static readonly string KeyPathProperty;
		private static readonly string KeyPasswordProperty;
		private static readonly string KeyTooltipProperty;
		private static readonly string AcceptInvalidCertificateVisibilityProperty;
		private static readonly string IsAcceptingInvalidServerCertificateProperty;
		private static readonly string AcceptInvalidCertificateTooltipProperty;
		private static readonly string AcceptInvalidCertificateTooltipImageProperty;
		private static readonly string BrowsePathEnabledProperty;
		private static readonly string PathProperty;

		private bool _ValidationEnabled;
		private bool _ValidationPathLogicEnabled;
		private ValidationLogic[] _ValidationLogics;

		private Button _ButtonBrowseCertificate;
		private Button _ButtonBrowseKey;
		private Button _ButtonBrowsePath;

		private ValidationLogic __ValidationHostLogic;
		private ValidationLogic __ValidationPortLogic;
		private ValidationLogic __ValidationDataPortMinimumLogic;
		private ValidationLogic __ValidationDataPortMaximumLogic;
		private ValidationLogic __ValidationAuthenticationLogic;
		private ValidationLogic __ValidationDomainLogic;
		private ValidationLogic __ValidationUserNameLogic;
		private ValidationLogic __ValidationPasswordLogic;
		private ValidationLogic __ValidationCertificatePathLogic;
		private ValidationLogic __ValidationCertificatePasswordLogic;
		private ValidationLogic __ValidationKeyPathLogic;
		private ValidationLogic __ValidationPathLogic;

		public sealed partial class FtpLoginProviderState
		{
			public FtpProviderSecret Secret;
		}
	}
}
