/*
 * Drives a login form for FTP, FTPS and SFTP connections. It keeps the form's values in a keyed
 * store through GetValue and SetValue, and it derives the authentication choices and the visible
 * fields from the selected server type and authentication type. InitializeUI must run first: it
 * sets defaults, wires the three browse buttons, attaches a check to each field's validation
 * control and collects those controls into the list that whole-form validation walks in a fixed
 * order. Field checks stay silent until validation is switched on, by EnableValidation or by the
 * first press of the folder browse button. SetCredentialValues fills the form from saved
 * name/value pairs, and GetState turns the entries into an FtpProviderSecret, which is also used
 * to list remote folders while browsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using App.Validation2;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveDialogs;
using CoveNative.Extensions;
using CoveUtil.DataInfo;
using Hashing;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;
	using System.Windows.Controls;
	
	using System.Windows.Threading;

	using CloudDriveUI.UI.Providers.Login.Ftp;
	using CloudDriveUI.UI;
	internal sealed partial class FtpLoginProviderLogic : ValidatedControlLogic<LoginProviderUI, object>
	{
		/// <summary>
		/// Each string is the key of one stored value used with GetValue and SetValue. Several keys
		/// equal the names of properties below, such as SelectedServerType and
		/// SelectedAuthenticationType. Others, such as Host, Port, UserName or CertificatePath,
		/// have no property here and are read and written only by key.
		/// </summary>
		static FtpLoginProviderLogic()
		{
			ServerTypesProperty = "ServerTypes";
			SelectedServerTypeProperty = "SelectedServerType";
			HostProperty = "Host";
			PortProperty = "Port";
			PassiveModeVisibilityProperty = "PassiveModeVisibility";
			IsPassiveModeProperty = "IsPassiveMode";
			DataPortVisibilityProperty = "DataPortVisibility";
			DataPortMinimumProperty = "DataPortMinimum";
			DataPortMaximumProperty = "DataPortMaximum";
			DataPortTooltipProperty = "DataPortTooltip";
			AuthenticationTypesProperty = "AuthenticationTypes";
			SelectedAuthenticationTypeProperty = "SelectedAuthenticationType";
			DomainVisibilityProperty = "DomainVisibility";
			DomainProperty = "Domain";
			DomainTooltipProperty = "DomainTooltip";
			UserNameVisibilityProperty = "UserNameVisibility";
			PasswordVisibilityProperty = "PasswordVisibility";
			UserNameProperty = "UserName";
			PasswordProperty = "Password";
			PasswordHintProperty = "PasswordHint";
			CertificateVisibilityProperty = "CertificateVisibility";
			CertificatePathProperty = "CertificatePath";
			CertificatePasswordProperty = "CertificatePassword";
			CertificateTooltipProperty = "CertificateTooltip";
			KeyVisibilityProperty = "KeyVisibility";
			KeyPathProperty = "KeyPath";
			KeyPasswordProperty = "KeyPassword";
			KeyTooltipProperty = "KeyTooltip";
			AcceptInvalidCertificateVisibilityProperty = "AcceptInvalidCertificateVisibility";
			IsAcceptingInvalidServerCertificateProperty = "IsAcceptingInvalidServerCertificate";
			AcceptInvalidCertificateTooltipProperty = "AcceptInvalidCertificateTooltip";
			AcceptInvalidCertificateTooltipImageProperty = "AcceptInvalidCertificateTooltipImage";
			BrowsePathEnabledProperty = "BrowsePathEnabled";
			PathProperty = "Path";
		}
		public FtpLoginProviderLogic() : base()
		{
			// The whole-form check hangs on this object's own ValidateWeak event. Validation
			// starts off, so an empty form shows no errors. The path check starts on and is
			// switched off only briefly, by the folder browse button.
			this.ValidateWeak += new EventHandler<ValidatedControlLogic<LoginProviderUI, object>.ValidateEventArgs>(this.FtpLoginProviderLogic_ValidateWeak);
			this._ValidationPathLogicEnabled = true;
			this._ValidationEnabled = false;
		}
		public IEnumerable<DisplayDataItem<AllServerTypes>> ServerTypes
		{
			get
			{
				// A new array is built on every read, so two reads give distinct item instances.
				// Code that looks items up, such as SetCredentialValues, matches on the Item enum
				// value rather than on the instance. InitializeUI takes the first entry, FTP, as
				// the default.
				var ReturnValue = new[] { new DisplayDataItem<AllServerTypes>(AllServerTypes.Ftp, x => { return "FTP"; }), new DisplayDataItem<AllServerTypes>(AllServerTypes.FtpSExplicit, x => { return "Explicit FTP + SSL (FTPS)"; }), new DisplayDataItem<AllServerTypes>(AllServerTypes.FtpSImplicit, x => { return "Implicit FTP + SSL (not recommended)"; }), new DisplayDataItem<AllServerTypes>(AllServerTypes.Sftp, x => { return "SSH + FTP (SFTP)"; }) };
				return ReturnValue;
				;
			}
		}
		public DisplayDataItem<AllServerTypes> SelectedServerType
		{
			get
			{
				return this.GetValue<DisplayDataItem<AllServerTypes>>(FtpLoginProviderLogic.SelectedServerTypeProperty);
				;
			}
			set
			{
				// The Equals guard means that setting the current item again neither stores it nor
				// re-picks the authentication type.
				if (!System.Object.Equals(this.SelectedServerType, value))
				{
					this.SetValue(FtpLoginProviderLogic.SelectedServerTypeProperty, value);
					// An authentication type is filled in when none is selected yet, or when the
					// new server type's list does not offer the existing selection.
					var ExistingAuthenticationType = this.GetValue<DisplayDataItem<AllAuthenticationTypes>>(FtpLoginProviderLogic.SelectedAuthenticationTypeProperty);
					var CurrentAuthenticationTypes = this.AuthenticationTypes;
					// Example: switching from SFTP with "User name with private key" to FTP finds
					// no UserNamePrivateKey in the FTP list, so Anonymous, the first FTP entry, is
					// selected. Switching from FTP with "User name / password" to SFTP keeps the
					// existing selection object, because SFTP also offers UserNamePassword.
					if (ExistingAuthenticationType == null || (CurrentAuthenticationTypes != null && !CurrentAuthenticationTypes.Any(x => x.Item == ExistingAuthenticationType.Item)))
					{
						// AuthenticationTypes is null only when the new server type is null, and
						// then the authentication selection is cleared as well.
						this.SetValue(FtpLoginProviderLogic.SelectedAuthenticationTypeProperty, CurrentAuthenticationTypes == null ? null : CurrentAuthenticationTypes.FirstOrDefault());
					}
				}
			}
		}
		public IEnumerable<DisplayDataItem<AllAuthenticationTypes>> AuthenticationTypes
		{
			get
			{
				var ReturnValue = default(IEnumerable<DisplayDataItem<AllAuthenticationTypes>>);
				// The list is rebuilt from the stored server type on every read. With no server
				// type the result is null, and the SelectedServerType setter turns that into a
				// null authentication selection.
				var CurrentServerType = this.GetValue<DisplayDataItem<AllServerTypes>>(FtpLoginProviderLogic.SelectedServerTypeProperty);
				if (CurrentServerType == null)
				{
					ReturnValue = null;
				}
				else
				{
					switch (CurrentServerType.Item)
					{
						// Plain FTP offers only anonymous login and user name / password.
						case AllServerTypes.Ftp:
							ReturnValue = new DisplayDataItem<AllAuthenticationTypes>[] { new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.Anonymous, x => { return "Anonymous"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePassword, x => { return "User name / password"; }) };
							break;
						// Both FTPS variants share one list of four choices, which adds the two
						// client certificate options to the FTP pair.
						case AllServerTypes.FtpSExplicit:
						case AllServerTypes.FtpSImplicit:
							ReturnValue = new DisplayDataItem<AllAuthenticationTypes>[] { new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.Anonymous, x => { return "Anonymous"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePassword, x => { return "User name / password"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.ClientCertificate, x => { return "Client certificate (no login)"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.ClientCertificateUserNamePassword, x => { return "Client certificate with user name / password"; }) };
							break;
						// SFTP offers no anonymous login. Its six choices combine a user name with
						// a password, a private key or a certificate, or use the Kerberos domain
						// login.
						case AllServerTypes.Sftp:
							ReturnValue = new DisplayDataItem<AllAuthenticationTypes>[] { new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePassword, x => { return "User name / password"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePrivateKey, x => { return "User name with private key"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePasswordPrivateKey, x => { return "User name / password with private key"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNameCertificateKey, x => { return "User name with certificate"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.UserNamePasswordCertificateKey, x => { return "User name / password with certificate"; }), new DisplayDataItem<AllAuthenticationTypes>(AllAuthenticationTypes.WindowsUserNamePasswordDomain, x => { return "Windows domain / user name / password (Kerberos)"; }) };
							break;
						default:
							// Any other server type value throws. The SelectedServerType setter
							// reads this property, so a new server type needs a case here before
							// it can be selected.
							throw new NotSupportedException("Unknown server type");
					}
				}
				return ReturnValue;
				;
			}
		}
		public DisplayDataItem<AllAuthenticationTypes> SelectedAuthenticationType
		{
			get
			{
				return this.GetValue<DisplayDataItem<AllAuthenticationTypes>>(FtpLoginProviderLogic.SelectedAuthenticationTypeProperty);
				;
			}
			set
			{
				// Only a real change is stored. Nothing else is recomputed here; visibility and
				// tooltip properties read the stored value each time they are read.
				if (!System.Object.Equals(this.SelectedAuthenticationType, value))
				{
					this.SetValue(FtpLoginProviderLogic.SelectedAuthenticationTypeProperty, value);
				}
			}
		}
		public System.Windows.Visibility PassiveModeVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentServerType = this.SelectedServerType;
				// Passive mode applies to the three FTP-based types only. It is collapsed for SFTP
				// and when no server type is selected.
				ReturnValue = (CurrentServerType == null ? System.Windows.Visibility.Collapsed : (((AllServerTypes) CurrentServerType.Item) == AllServerTypes.Ftp || ((AllServerTypes) CurrentServerType.Item) == AllServerTypes.FtpSExplicit || ((AllServerTypes) CurrentServerType.Item) == AllServerTypes.FtpSImplicit ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility DataPortVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				// This depends only on the stored passive flag and not on the server type. The
				// data port range fields show whenever passive mode is off.
				ReturnValue = (this.GetValue<bool>(IsPassiveModeProperty) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility DomainVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// The domain field appears only for the Windows domain (Kerberos) choice.
				ReturnValue = (CurrentSelectedAuthenticationType == null ? System.Windows.Visibility.Collapsed : (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.WindowsUserNamePasswordDomain ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility UserNameVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// User name shows for every authentication type except Anonymous and
				// ClientCertificate. _ValidationUserNameLogic_ValidateWeak tests the same set, so
				// the two lists must change together.
				ReturnValue = (CurrentSelectedAuthenticationType == null ? System.Windows.Visibility.Collapsed : ((((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.UserNamePassword || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.ClientCertificateUserNamePassword) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordPrivateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePrivateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordCertificateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNameCertificateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.WindowsUserNamePasswordDomain ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed)));
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility PasswordVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// Password shows for the five types that carry one, the same set
				// _ValidationPasswordLogic_ValidateWeak checks. UserNamePrivateKey and
				// UserNameCertificateKey show a user name but no password.
				ReturnValue = (CurrentSelectedAuthenticationType == null ? System.Windows.Visibility.Collapsed : ((((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePassword) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.ClientCertificateUserNamePassword) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.WindowsUserNamePasswordDomain) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordPrivateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordCertificateKey) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed)));
				return ReturnValue;
				;
			}
		}
		public string PasswordHint
		{
			get
			{
				// No hint is computed; the value is always the empty string.
				string ReturnValue = "";
				;
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility CertificateVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// Certificate fields show for the two FTPS client certificate types and the two
				// SFTP certificate types, the same four that the certificate path and certificate
				// password checks test.
				ReturnValue = (CurrentSelectedAuthenticationType == null ? System.Windows.Visibility.Collapsed : ((((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificate || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificateUserNamePassword || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordCertificateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNameCertificateKey) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed)));
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility KeyVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// Key fields show only for the two private key types, the same pair
				// _ValidationKeyPathLogic_ValidateWeak tests.
				ReturnValue = (CurrentSelectedAuthenticationType == null ? System.Windows.Visibility.Collapsed : (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordPrivateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePrivateKey) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
				return ReturnValue;
				;
			}
		}
		public System.Windows.Visibility AcceptInvalidCertificateVisibility
		{
			get
			{
				var ReturnValue = default(System.Windows.Visibility);
				var CurrentServerType = this.SelectedServerType;
				// Only the two FTPS variants offer the invalid-certificate option, since plain FTP
				// and SFTP present no TLS server certificate here.
				ReturnValue = (CurrentServerType == null ? System.Windows.Visibility.Collapsed : (((AllServerTypes) CurrentServerType.Item) == AllServerTypes.FtpSExplicit || ((AllServerTypes) CurrentServerType.Item) == AllServerTypes.FtpSImplicit ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
				return ReturnValue;
				;
			}
		}
		public bool BrowsePathEnabled
		{
			get
			{
				var ReturnValue = default(bool);
				// This is false until InitializeUI has filled _ValidationLogics. Before validation
				// is on it is true, so the first click can start validation. After that each
				// control is validated in list order until one other than the path check fails. An
				// empty path therefore never disables the button that fills it. Reading this
				// property runs Validate on every control it reaches.
				if (this._ValidationLogics != null && this._ValidationLogics.Any())
				{
					if (!this._ValidationEnabled)
					{
						ReturnValue = true;
					}
					else
					{
						ReturnValue = true;
						foreach (var ValidationLogic in this._ValidationLogics)
						{
							ValidationLogic.Validate();
							if (ValidationLogic != this._ValidationPathLogic && !ValidationLogic.IsValid)
							{
								ReturnValue = false;
								break;
							}
						}
					}
				}
				else
				{
					ReturnValue = false;
				}
				return ReturnValue;
				;
			}
		}
		public System.Windows.Media.ImageSource AcceptInvalidCertificateTooltipImage
		{
			get
			{
				var ReturnValue = default(System.Windows.Media.ImageSource);
				// An info icon shows while invalid certificates are rejected, and a warning icon
				// once the user chooses to accept them.
				ReturnValue = (this.GetValue<bool>(IsAcceptingInvalidServerCertificateProperty) == false ? Main.GetImageSource("info2_16.png") : Main.GetImageSource("warnings_16.png"));
				return ReturnValue;
				;
			}
		}
		public string CertificateTooltip
		{
			get
			{
				var ReturnValue = default(string);
				var Text = new StringBuilder();
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				// A null selection gives a null tooltip. Any type outside the two certificate
				// groups below gets a fixed "Unknown authentication type." text.
				if (CurrentSelectedAuthenticationType == null)
				{
					ReturnValue = null;
				}
				else if (CurrentSelectedAuthenticationType.Item == AllAuthenticationTypes.ClientCertificate || CurrentSelectedAuthenticationType.Item == AllAuthenticationTypes.ClientCertificateUserNamePassword)
				{
					// Tooltip text for the FTPS client certificate choices. The last line uses
					// Append, so the text has no trailing line break.
					Text.AppendLine("When connecting to a FTPS server, in addition to the server certificate,").AppendLine("the server can optionally ask the client for its certificate. If the client").AppendLine("doesn't specify one, the server can decide to deny the connection. A client").AppendLine("certificate is not required for all FTPS connections, but in order to provide").AppendLine("for greater security, it can be required depending on how the FTPS server that").AppendLine("you're connecting to is configured.").AppendLine().AppendLine("In order to use a client certificate, you will need a PKCS #12 (.p12/.pfx)").AppendLine("certificate file and the password to open it. The PKCS #12 file contains the").Append("X.509 public key certificates and the X.509 private keys.");
					ReturnValue = Text.ToString();
				}
				else if (CurrentSelectedAuthenticationType.Item == AllAuthenticationTypes.UserNamePasswordCertificateKey || CurrentSelectedAuthenticationType.Item == AllAuthenticationTypes.UserNameCertificateKey)
				{
					// Tooltip text for the SFTP certificate choices, built the same way.
					Text.AppendLine("Some SFTP servers require certificates for authentication.").AppendLine().AppendLine("If your server requires a certificate, you will need a PKCS #12 (.p12/.pfx)").AppendLine("certificate file and the password to open it. The PKCS #12 file contains the").Append("X.509 public key certificates and the X.509 private keys.");
					ReturnValue = Text.ToString();
				}
				else
				{
					ReturnValue = "Unknown authentication type.";
				}
				return ReturnValue;
				;
			}
		}
		private Button ButtonBrowseCertificate
		{
			get
			{
				return _ButtonBrowseCertificate;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// A new delegate works for removal because delegates built from the same instance
				// and method compare equal, so -= detaches the handler attached by the previous
				// assignment. Assigning null only detaches. Synchronized makes the setter lock
				// this instance.
				var WeakDelegate = new RoutedEventHandler(this.ButtonBrowseCertificate_Click);
				if (_ButtonBrowseCertificate != null)
				{
					_ButtonBrowseCertificate.Click -= WeakDelegate;
				}
				_ButtonBrowseCertificate = value;
				if (_ButtonBrowseCertificate != null)
				{
					_ButtonBrowseCertificate.Click += WeakDelegate;
				}
			}
		}
		private Button ButtonBrowseKey
		{
			get
			{
				return _ButtonBrowseKey;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same detach-then-attach pattern as ButtonBrowseCertificate, for the key browse
				// handler.
				var WeakDelegate = new RoutedEventHandler(this.ButtonBrowseKey_Click);
				if (_ButtonBrowseKey != null)
				{
					_ButtonBrowseKey.Click -= WeakDelegate;
				}
				_ButtonBrowseKey = value;
				if (_ButtonBrowseKey != null)
				{
					_ButtonBrowseKey.Click += WeakDelegate;
				}
			}
		}
		private Button ButtonBrowsePath
		{
			get
			{
				return _ButtonBrowsePath;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same pattern again, for the folder browse handler.
				var WeakDelegate = new RoutedEventHandler(this.ButtonBrowsePath_Click);
				if (_ButtonBrowsePath != null)
				{
					_ButtonBrowsePath.Click -= WeakDelegate;
				}
				_ButtonBrowsePath = value;
				if (_ButtonBrowsePath != null)
				{
					_ButtonBrowsePath.Click += WeakDelegate;
				}
			}
		}
		private void ButtonBrowsePath_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// On the first press validation is turned on for good, with the path check suppressed,
			// because the path is what the dialog will pick. The finally block restores the path
			// flag even if Validate throws. Later presses skip this block and open the dialog
			// directly.
			if (!this._ValidationEnabled)
			{
				this._ValidationEnabled = true;
				this._ValidationPathLogicEnabled = false;
				try
				{
					this.Validate();
				}
				finally
				{
					this._ValidationPathLogicEnabled = true;
				}
				;
				// If any other field fails, its reason is shown and no dialog opens, because
				// listing folders needs working connection settings.
				if (!this.IsValid)
				{
					MessageDialogs.ShowMessage(this.InvalidReason, null);
					return;
				}
			}
			;
			var EnumerateFolders = new CloudDriveUI.UI.EnumerateFolders();
			EnumerateFolders.Title = "Select Folder";
			var CurrentPath = this.GetValue<string>(FtpLoginProviderLogic.PathProperty);
			// The starting path is normalized before use. Example: " \backup\ " becomes "/backup/"
			// and then "/backup". A lone "/" is kept so the root stays reachable, while "//" trims
			// down to "".
			CurrentPath = CurrentPath.Trim().Replace('\\', '/');
			if (Operators.CompareString(CurrentPath, "/", false) != 0)
			{
				CurrentPath = CurrentPath.TrimEnd('/');
			}
			// GetState builds the secret from the values entered now, so the folder listing
			// connects with them. For certificate or key logins it reads those files from disk at
			// this point.
			var Secret = this.GetState().Secret;
			// The dialog's tree starts from one directory item with no parent, named by the
			// normalized path.
			EnumerateFolders.DataContext = new ItemHolder<FtpFoldersDataInfo[]>(new[] { new FtpFoldersDataInfo(null, new FolderInfo() {IsDirectory = true, Name = CurrentPath}, Secret) });
			if (MainWindow.Instance != null)
			{
				EnumerateFolders.Owner = MainWindow.Instance;
			}
			;
			var DialogResult = EnumerateFolders.ShowDialog();
			// Together with the inner test, the path is written only when ShowDialog returns true
			// and a folder is selected. A false or null result leaves the path unchanged.
			if (!DialogResult.HasValue || DialogResult.GetValueOrDefault())
			{
				if (EnumerateFolders.SelectedItem != null && DialogResult.HasValue)
				{
					this.SetValue(FtpLoginProviderLogic.PathProperty, EnumerateFolders.SelectedItem.FullPath);
				}
			}
		}
		private void ButtonBrowseCertificate_Click(object sender, RoutedEventArgs e)
		{
			var OpenFileDialog = new Cove.GUI.FileDialogHelper();
			OpenFileDialog.Title = "Select certificate";
			// Only PKCS #12 files are offered. The chosen path is stored as returned, and the
			// certificate path check later verifies it.
			OpenFileDialog.SetFilter("PKCS #12 (*.p12, *.pfx)|*.p12;*.pfx");
			if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.SetValue(FtpLoginProviderLogic.CertificatePathProperty, OpenFileDialog.GetFileName());
			}
		}
		private void ButtonBrowseKey_Click(object sender, RoutedEventArgs e)
		{
			var OpenFileDialog = new Cove.GUI.FileDialogHelper();
			OpenFileDialog.Title = "Select private key";
			// Three filter entries; the first two share the .pem and .der extensions and differ
			// only in their label.
			OpenFileDialog.SetFilter("PKCS #8 (*.pem, *.der)|*.pem;*.der|OpenSSH (*.pem, *.der)|*.pem;*.der|PuTTY (*.ppk)|*.ppk");
			if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.SetValue(FtpLoginProviderLogic.KeyPathProperty, OpenFileDialog.GetFileName());
			}
		}
		private ValidationLogic _ValidationHostLogic
		{
			get
			{
				return __ValidationHostLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Each field's validation control raises ValidateWeak, and this subscribes the
				// matching check below. It uses the same detach-then-attach pattern as the
				// buttons, so reassigning the control moves the handler.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationHostLogic_ValidateWeak);
				if (__ValidationHostLogic != null)
				{
					__ValidationHostLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationHostLogic = value;
				if (__ValidationHostLogic != null)
				{
					__ValidationHostLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationPortLogic
		{
			get
			{
				return __ValidationPortLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the port range check to the port control in the same way.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationPortLogic_ValidateWeak);
				if (__ValidationPortLogic != null)
				{
					__ValidationPortLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationPortLogic = value;
				if (__ValidationPortLogic != null)
				{
					__ValidationPortLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationDataPortMinimumLogic
		{
			get
			{
				return __ValidationDataPortMinimumLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the data port minimum check; the minimum and maximum controls each
				// report only on their own field.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationDataPortMinimumLogic_ValidateWeak);
				if (__ValidationDataPortMinimumLogic != null)
				{
					__ValidationDataPortMinimumLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationDataPortMinimumLogic = value;
				if (__ValidationDataPortMinimumLogic != null)
				{
					__ValidationDataPortMinimumLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationDataPortMaximumLogic
		{
			get
			{
				return __ValidationDataPortMaximumLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the data port maximum check, which mirrors the minimum one.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationDataPortMaximumLogic_ValidateWeak);
				if (__ValidationDataPortMaximumLogic != null)
				{
					__ValidationDataPortMaximumLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationDataPortMaximumLogic = value;
				if (__ValidationDataPortMaximumLogic != null)
				{
					__ValidationDataPortMaximumLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationAuthenticationLogic
		{
			get
			{
				return __ValidationAuthenticationLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the check that requires an authentication type to be selected.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationAuthenticationLogic_ValidateWeak);
				if (__ValidationAuthenticationLogic != null)
				{
					__ValidationAuthenticationLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationAuthenticationLogic = value;
				if (__ValidationAuthenticationLogic != null)
				{
					__ValidationAuthenticationLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationDomainLogic
		{
			get
			{
				return __ValidationDomainLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// No handler is attached, so nothing here can mark the domain invalid. The control
				// is still in _ValidationLogics and is validated with the others.
				__ValidationDomainLogic = value;
			}
		}
		private ValidationLogic _ValidationUserNameLogic
		{
			get
			{
				return __ValidationUserNameLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the user name check.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationUserNameLogic_ValidateWeak);
				if (__ValidationUserNameLogic != null)
				{
					__ValidationUserNameLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationUserNameLogic = value;
				if (__ValidationUserNameLogic != null)
				{
					__ValidationUserNameLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationPasswordLogic
		{
			get
			{
				return __ValidationPasswordLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the password check.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationPasswordLogic_ValidateWeak);
				if (__ValidationPasswordLogic != null)
				{
					__ValidationPasswordLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationPasswordLogic = value;
				if (__ValidationPasswordLogic != null)
				{
					__ValidationPasswordLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationCertificatePathLogic
		{
			get
			{
				return __ValidationCertificatePathLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the certificate path check, which also reads and opens the file.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationCertificatePathLogic_ValidateWeak);
				if (__ValidationCertificatePathLogic != null)
				{
					__ValidationCertificatePathLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationCertificatePathLogic = value;
				if (__ValidationCertificatePathLogic != null)
				{
					__ValidationCertificatePathLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationCertificatePasswordLogic
		{
			get
			{
				return __ValidationCertificatePasswordLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the certificate password check.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationCertificatePasswordLogic_ValidateWeak);
				if (__ValidationCertificatePasswordLogic != null)
				{
					__ValidationCertificatePasswordLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationCertificatePasswordLogic = value;
				if (__ValidationCertificatePasswordLogic != null)
				{
					__ValidationCertificatePasswordLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationKeyPathLogic
		{
			get
			{
				return __ValidationKeyPathLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the private key check, which also loads the key.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationKeyPathLogic_ValidateWeak);
				if (__ValidationKeyPathLogic != null)
				{
					__ValidationKeyPathLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationKeyPathLogic = value;
				if (__ValidationKeyPathLogic != null)
				{
					__ValidationKeyPathLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private ValidationLogic _ValidationPathLogic
		{
			get
			{
				return __ValidationPathLogic;
				;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Attaches the path check, the one that _ValidationPathLogicEnabled can switch
				// off.
				var WeakDelegate = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._ValidationPathLogic_ValidateWeak);
				if (__ValidationPathLogic != null)
				{
					__ValidationPathLogic.ValidateWeak -= WeakDelegate;
				}
				__ValidationPathLogic = value;
				if (__ValidationPathLogic != null)
				{
					__ValidationPathLogic.ValidateWeak += WeakDelegate;
				}
			}
		}
		private void _ValidationHostLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			// A host that is blank or whitespace-only fails. No format check is made on the name
			// or address.
			if (this._ValidationEnabled && string.IsNullOrWhiteSpace(this.GetValue<string>(FtpLoginProviderLogic.HostProperty)))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = "Server address must be specified. It can either be a domain name or an IP address.";
			}
		}
		private void _ValidationPortLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				// A blank port is null and passes, meaning the default port. Example: 0 and 65536
				// fail, while 21 and 65535 pass.
				var Port = this.GetValue<int?>(FtpLoginProviderLogic.PortProperty);
				if (Port.HasValue)
				{
					if (Port.Value < 1 || Port.Value >= 65536)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Invalid port specified. Port number must be 1 to 65535, or left blank for the default.";
					}
				}
			}
		}
		private void _ValidationDataPortMinimumLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			// The check is skipped entirely in passive mode, so leftover range numbers never block
			// a passive connection.
			if (this._ValidationEnabled && !this.GetValue<bool>(FtpLoginProviderLogic.IsPassiveModeProperty))
			{
				var DataPortMinimum = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMinimumProperty);
				var DataPortMaximum = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMaximumProperty);
				// Both blank passes, which leaves the choice to random free ports, as the data
				// port tooltip says.
				if (DataPortMinimum.HasValue || DataPortMaximum.HasValue)
				{
					if (DataPortMinimum.HasValue)
					{
						if (DataPortMinimum.Value < 1 || DataPortMinimum.Value >= 65536)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Invalid port specified. Port number must be 1 to 65535, or left blank for the default.";
							return;
						}
					}
					else
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Invalid data port range specified. The minimum and maximum port numbers must be entered together, or left blank together.";
						return;
					}
					// At this point the minimum is known to be set. Examples: minimum 6000 with
					// maximum 5000 fails on ordering, and the maximum control reports the same.
					// Minimum 5000 with a blank maximum passes here, but the maximum control
					// reports that both must be entered.
					if (DataPortMinimum.HasValue && DataPortMaximum.HasValue)
					{
						if (DataPortMaximum.Value < DataPortMinimum.Value)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Invalid data port range specified. The minimum port must be <= to the maximum port.";
							return;
						}
					}
				}
			}
		}
		private void _ValidationDataPortMaximumLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			// This mirrors the minimum check. It is skipped in passive mode, and it flags a blank
			// maximum when a minimum is given.
			if (this._ValidationEnabled && !this.GetValue<bool>(FtpLoginProviderLogic.IsPassiveModeProperty))
			{
				var DataPortMinimum = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMinimumProperty);
				var DataPortMaximum = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMaximumProperty);
				if (DataPortMinimum.HasValue || DataPortMaximum.HasValue)
				{
					// A blank maximum with a set minimum is reported here, not by the minimum
					// control. Example: minimum 5000 with a blank maximum gives the "entered
					// together" reason on this field only.
					if (DataPortMaximum.HasValue)
					{
						if (DataPortMaximum.Value < 1 || DataPortMaximum.Value >= 65536)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Invalid port specified. Port number must be 1 to 65535, or left blank for the default.";
							return;
						}
					}
					else
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Invalid data port range specified. The minimum and maximum port numbers must be entered together, or left blank together.";
						return;
					}
					if (DataPortMinimum.HasValue && DataPortMaximum.HasValue)
					{
						if (DataPortMaximum.Value < DataPortMinimum.Value)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Invalid data port range specified. The minimum port must be <= to the maximum port.";
							return;
						}
					}
				}
			}
		}
		private void _ValidationAuthenticationLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				// GetState reads SelectedAuthenticationType.Item, so a selection must exist before
				// a secret can be built.
				if (this.SelectedAuthenticationType == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Select an authentication type.";
					return;
				}
			}
		}
		private void _ValidationUserNameLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				var CurrentAuthenticationType = this.SelectedAuthenticationType;
				if (CurrentAuthenticationType != null)
				{
					// The same seven types that show the user name field. A whitespace-only user
					// name fails.
					if (((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.UserNamePassword || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificateUserNamePassword || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.UserNamePasswordPrivateKey || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.UserNamePrivateKey || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.UserNamePasswordCertificateKey || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.UserNameCertificateKey || ((AllAuthenticationTypes) CurrentAuthenticationType.Item) == AllAuthenticationTypes.WindowsUserNamePasswordDomain)
					{
						if (string.IsNullOrWhiteSpace(this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty)))
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "User name is required.";
						}
					}
				}
			}
		}
		private void _ValidationPasswordLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				if (CurrentSelectedAuthenticationType != null)
				{
					// The same five types that show the password field. A whitespace-only password
					// fails.
					if (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.UserNamePassword || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificateUserNamePassword || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.WindowsUserNamePasswordDomain || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.UserNamePasswordPrivateKey || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.UserNamePasswordCertificateKey)
					{
						if (string.IsNullOrWhiteSpace(this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty)))
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Password is required.";
						}
					}
				}
			}
		}
		private void _ValidationCertificatePathLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				if (CurrentSelectedAuthenticationType != null)
				{
					// The same four certificate types that show the certificate fields.
					if (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificate || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificateUserNamePassword || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordCertificateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNameCertificateKey))
					{
						var CertificatePath = this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty);
						// Checks run in order: blank path, missing file, unreadable file, then
						// whether the PFX opens with the password. The first failure sets the
						// reason. The path is trimmed for these checks.
						if (string.IsNullOrWhiteSpace(CertificatePath))
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "A client certificate is required.";
						}
						else if (CertificatePath.Trim().FileExists() == false)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Client certificate file not found.";
						}
						else
						{
							var CertificateFile = default(byte[]);
							try
							{
								CertificateFile = System.IO.File.ReadAllBytes(CertificatePath.Trim());
							}
							catch (System.Exception ex)
							{
								// The Visual Basic runtime's error state is set while the
								// exception is turned into a reason, then cleared before
								// returning.
								Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
								var CertificateFileReadException = ex;
								e.Result.IsValid = false;
								e.Result.InvalidReason = "Cannot read client certificate file. " + CertificateFileReadException.Message;
								Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
								return;
							}
							var CertificatePassword = this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty);
							// CompareString treats null as empty, so a null or empty password
							// skips the open test, and the certificate password check reports it
							// instead. A whitespace-only password still runs LoadPfx, trimmed to
							// "".
							if (Operators.CompareString(CertificatePassword, "", false) != 0)
							{
								try
								{
									// The loaded chain is discarded; only whether the file opens
									// with this password matters here.
									Rebex.Security.Certificates.CertificateChain.LoadPfx(CertificateFile, CertificatePassword.Trim());
								}
								catch (System.Exception ex)
								{
									Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
									var CertificatePfxException = ex;
									e.Result.IsValid = false;
									e.Result.InvalidReason = "Unable to validate client certificate file. " + CertificatePfxException.Message;
									Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
								}
							}
						}
					}
				}
			}
		}
		private void _ValidationCertificatePasswordLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				if (CurrentSelectedAuthenticationType != null)
				{
					if (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == AllAuthenticationTypes.ClientCertificate || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.ClientCertificateUserNamePassword) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordCertificateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNameCertificateKey))
					{
						// This fails when a certificate path is present and the password is blank.
						// CompareString counts a null path as empty. Example: path set and
						// password "  " gives "Enter the certificate password."; with an empty
						// path this check stays quiet and the path check reports.
						if (Operators.CompareString(this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty), "", false) != 0 && string.IsNullOrWhiteSpace(this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty)))
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Enter the certificate password.";
						}
					}
				}
			}
		}
		private void _ValidationKeyPathLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (this._ValidationEnabled)
			{
				var CurrentSelectedAuthenticationType = this.SelectedAuthenticationType;
				if (CurrentSelectedAuthenticationType != null)
				{
					// Only the two private key types are checked here. The SSH certificate types
					// go through the certificate checks instead.
					if (((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePasswordPrivateKey) || ((AllAuthenticationTypes) CurrentSelectedAuthenticationType.Item) == (AllAuthenticationTypes.UserNamePrivateKey))
					{
						var KeyPath = this.GetValue<string>(FtpLoginProviderLogic.KeyPathProperty);
						if (string.IsNullOrWhiteSpace(KeyPath))
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "A private key is required.";
						}
						else if (KeyPath.Trim().FileExists() == false)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = "Client private key file not found.";
						}
						else
						{
							var KeyFile = default(byte[]);
							try
							{
								KeyFile = System.IO.File.ReadAllBytes(KeyPath.Trim());
							}
							catch (System.Exception ex)
							{
								Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
								var PathReadException = ex;
								e.Result.IsValid = false;
								e.Result.InvalidReason = "Cannot read key file. " + PathReadException.Message;
								Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
								return;
							}
							// The password is passed untrimmed here. InitializeUI's default of ""
							// stands for an unencrypted key.
							var KeyPassword = this.GetValue<string>(FtpLoginProviderLogic.KeyPasswordProperty);
							try
							{
								// Loading the key with the given password is the test, and the
								// object is discarded. Any exception, such as an unknown format or
								// a wrong password, becomes the reason.
								var PrivateKey = new Rebex.Net.SshPrivateKey(KeyFile, KeyPassword);
							}
							catch (System.Exception ex)
							{
								Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
								var PathValidateException = ex;
								e.Result.IsValid = false;
								e.Result.InvalidReason = "Unable to validate key file. " + PathValidateException.Message;
								Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
							}
						}
					}
				}
			}
		}
		private void _ValidationPathLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			// The path is required only while both flags are on. The browse button clears the
			// second flag so its own pre-check ignores the path.
			if (this._ValidationEnabled && this._ValidationPathLogicEnabled && string.IsNullOrWhiteSpace(this.GetValue<string>(FtpLoginProviderLogic.PathProperty)))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = "Specify a path.";
			}
		}
		private void FtpLoginProviderLogic_ValidateWeak(object sender, ValidatedControlLogic<LoginProviderUI, object>.ValidateEventArgs e)
		{
			// The whole-form check walks the controls in the order InitializeUI lists them, and
			// the first failure supplies the reason. Example: with host and user name both blank,
			// the host reason is reported. A null entry fails without a reason.
			if (this._ValidationEnabled && this._ValidationLogics != null)
			{
				foreach (var ValidationLogic in this._ValidationLogics)
				{
					if (ValidationLogic == null)
					{
						e.Result.IsValid = false;
						return;;
					}
					ValidationLogic.Validate();
					if (!ValidationLogic.IsValid)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = ValidationLogic.InvalidReason;
						return;;
					}
				}
			}
			;
		}
		public void EnableValidation()
		{
			// Turns the field checks on. Nothing shown here turns them off again.
			this._ValidationEnabled = true;
		}
		protected override void OnChanged()
		{
			// The base runs first, then each field control is revalidated so its displayed error
			// follows every change once validation is on. Null entries are skipped.
			// _ValidationLogics must already be assigned when validation is on.
			base.OnChanged();
			if (this._ValidationEnabled)
			{
				foreach (var ValidationLogic in this._ValidationLogics)
				{
					if (ValidationLogic != null)
					{
						ValidationLogic.Validate();
					}
				}
			}
		}
		protected override void InitializeUI()
		{
			// The server type is always reset to FTP rather than kept, and through the setter this
			// also selects Anonymous. SetCredentialValues can change it afterwards.
			this.SelectedServerType = this.ServerTypes.FirstOrDefault();
			// AddIfAbsent keeps any value already stored and fills only missing ones: no port,
			// passive mode on, no data port range, invalid certificates rejected, and an empty
			// path.
			this.AddIfAbsent(FtpLoginProviderLogic.PortProperty, default(int?));
			this.AddIfAbsent(FtpLoginProviderLogic.IsPassiveModeProperty, true);
			this.AddIfAbsent(FtpLoginProviderLogic.DataPortMinimumProperty, default(int?));
			this.AddIfAbsent(FtpLoginProviderLogic.DataPortMaximumProperty, default(int?));
			this.AddIfAbsent(FtpLoginProviderLogic.IsAcceptingInvalidServerCertificateProperty, false);
			this.AddIfAbsent(FtpLoginProviderLogic.PathProperty, "");
			// An unencrypted key needs no password, and GetState trims this value.
			this.AddIfAbsent(FtpLoginProviderLogic.KeyPasswordProperty, "");
			// Tooltip texts are stored before the control's buttons and validation controls are
			// taken.
			this.InitializeTooltips();
			// Assigning these properties attaches the click handlers, through their setters.
			this.ButtonBrowseCertificate = this.Control.ButtonBrowseCertificate;
			this.ButtonBrowseKey = this.Control.ButtonBrowseKey;
			this.ButtonBrowsePath = this.Control.ButtonBrowsePath;
			// Each assignment subscribes the matching check to that control's ValidateWeak event.
			this._ValidationAuthenticationLogic = this.Control.ValidationAuthentication.Logic;
			this._ValidationCertificatePathLogic = this.Control.ValidationCertificatePath.Logic;
			this._ValidationDataPortMaximumLogic = this.Control.ValidationDataPortMaximum.Logic;
			this._ValidationDataPortMinimumLogic = this.Control.ValidationDataPortMinimum.Logic;
			this._ValidationDomainLogic = this.Control.ValidationDomain.Logic;
			this._ValidationHostLogic = this.Control.ValidationHost.Logic;
			this._ValidationKeyPathLogic = this.Control.ValidationKeyPath.Logic;
			this._ValidationPasswordLogic = this.Control.ValidationPassword.Logic;
			this._ValidationPortLogic = this.Control.ValidationPort.Logic;
			this._ValidationUserNameLogic = this.Control.ValidationUserName.Logic;
			this._ValidationCertificatePasswordLogic = this.Control.ValidationCertificatePassword.Logic;
			this._ValidationPathLogic = this.Control.ValidationPath.Logic;
			// This order decides which reason the whole-form check reports first.
			// BrowsePathEnabled walks the same order, skipping the path entry.
			this._ValidationLogics = new [] { this._ValidationAuthenticationLogic, this._ValidationHostLogic, this._ValidationPortLogic, this._ValidationDataPortMaximumLogic, this._ValidationDataPortMinimumLogic, this._ValidationDomainLogic, this._ValidationUserNameLogic, this._ValidationPasswordLogic, this._ValidationCertificatePathLogic, this._ValidationCertificatePasswordLogic, this._ValidationKeyPathLogic, this._ValidationPathLogic };
			// This validates the fields immediately only if validation is already on; otherwise
			// only the base OnChanged has an effect.
			this.OnChanged();
		}
		private void InitializeTooltips()
		{
			var Text = new StringBuilder();
			Text.AppendLine("When initiating a file transfer operation from the server using Active mode,").AppendLine("StableBit CloudDrive will open up a port and wait for the server to connect to it.").AppendLine("Firewalls, or more typically NAT routers, can block this connection and cause").AppendLine("the transfer to fail.").AppendLine().AppendLine("To remedy this problem, you can specify a range of ports that you've specifically").AppendLine("set up with your firewall / NAT router for FTP use.").AppendLine().AppendLine("If you don't specify a range, random free ports will be chosen for file transfers.").AppendLine().Append("Alternatively, you can enable passive mode to avoid this issue.");
			// These four tooltips are fixed text, while CertificateTooltip is computed from the
			// current selection.
			this.SetValue(FtpLoginProviderLogic.DataPortTooltipProperty, Text.ToString());
			Text = new StringBuilder();
			Text.AppendLine("When using Kerberos or NTLM authentication, if the domain is not specified,").AppendLine("it will be determined from the user name. If that's not possible,").Append("then the default domain will be used.");
			this.SetValue(FtpLoginProviderLogic.DomainTooltipProperty, Text.ToString());
			Text = new StringBuilder();
			Text.AppendLine("When connecting to a SFTP server, instead of using a user name / password,").AppendLine("it may be more advantageous to use a public / private key pair in order").AppendLine("to authenticate.").AppendLine().AppendLine("In order to use a private key, you will need a PKCS #8, OpenSSH, or a PuTTY").AppendLine("formatted RSA or DSA private key.").AppendLine().AppendLine("If the private key is encrypted with a password, you will need to specify it").Append("as well.");
			this.SetValue(FtpLoginProviderLogic.KeyTooltipProperty, Text.ToString());
			Text = new StringBuilder();
			Text.AppendLine("When connecting to a FTPS server, the certificate provided by the server").AppendLine("is always validated against the machine's certificate store. If the").AppendLine("certificate fails the validation check for any reason, the connection to the").AppendLine("server will be refused.").AppendLine().AppendLine("This is done for your security in order to protect you against man in the").AppendLine("middle attacks. However, it can also be caused by the server being misconfigured,").AppendLine("or if the server is using a self-signed certificate.").AppendLine().AppendLine("In order to connect to such servers, you can disable the certificate validation").Append("check, but this is not recommended.");
			this.SetValue(FtpLoginProviderLogic.AcceptInvalidCertificateTooltipProperty, Text.ToString());
		}
		public void SetCredentialValues(IDictionary<string, string> Values)
		{
			// A missing key leaves the current value unchanged.
			if (Values.ContainsKey(HostProperty))
			{
				this.SetValue(FtpLoginProviderLogic.HostProperty, Values[HostProperty]);
			}
			int Port;
			// The port is set only if it parses. Example: "2121" sets 2121, while "abc" leaves the
			// port as it was.
			if (Values.ContainsKey(PortProperty) && Int32.TryParse(Values[PortProperty], out Port))
			{
				this.SetValue(FtpLoginProviderLogic.PortProperty, Port);
			}
			if (Values.ContainsKey(PathProperty))
			{
				this.SetValue(FtpLoginProviderLogic.PathProperty, Values[PathProperty]);
			}
			// Both keys must be present and both must parse as enum values; otherwise the server
			// type stays as it is.
			if (Values.ContainsKey(@"ConnectionType") && Values.ContainsKey(@"EncryptionType"))
			{
				var RawConnectionType = Values[@"ConnectionType"];
				var RawEncryptionType = Values[@"EncryptionType"];
				FtpProviderSecret.ConnectionTypes ConnectionType;
				FtpProviderSecret.EncryptionTypes EncryptionType;
				if (Enum.TryParse(RawConnectionType, out ConnectionType) && Enum.TryParse(RawEncryptionType, out EncryptionType))
				{
					// Each pair maps to one server type, found by its Item value in a new
					// ServerTypes list. Setting it runs the setter, which may re-pick the
					// authentication type.
					if (ConnectionType == FtpProviderSecret.ConnectionTypes.Ftp && EncryptionType == FtpProviderSecret.EncryptionTypes.Ftp)
					{
						this.SelectedServerType = this.ServerTypes.FirstOrDefault(x => x.Item == AllServerTypes.Ftp);
					}
					else if (ConnectionType == FtpProviderSecret.ConnectionTypes.Ftp && EncryptionType == FtpProviderSecret.EncryptionTypes.FtpSExplicit)
					{
						this.SelectedServerType = this.ServerTypes.FirstOrDefault(x => x.Item == AllServerTypes.FtpSExplicit);
					}
					else if (ConnectionType == FtpProviderSecret.ConnectionTypes.Ftp && EncryptionType == FtpProviderSecret.EncryptionTypes.FtpSImplicit)
					{
						this.SelectedServerType = this.ServerTypes.FirstOrDefault(x => x.Item == AllServerTypes.FtpSImplicit);
					}
					else if (ConnectionType == FtpProviderSecret.ConnectionTypes.Sftp)
					{
						// Any SFTP connection selects SFTP whatever its encryption value. A
						// combination not listed leaves the selection unchanged.
						this.SelectedServerType = this.ServerTypes.FirstOrDefault(x => x.Item == AllServerTypes.Sftp);
					}
				}
			}
		}
		public FtpLoginProviderState GetState()
		{
			var ReturnValue = new FtpLoginProviderState();
			// The store's lock context is held for the whole build and released by the using
			// block.
			using (var Locker = Main.Store.UsingLockContext())
			{
				{
					var J = new FtpProviderSecret();
					ReturnValue.Secret = J;
					J.Host = this.GetValue<string>(FtpLoginProviderLogic.HostProperty);
					J.Port = this.GetValue<int?>(FtpLoginProviderLogic.PortProperty);
					// The stored path must not be null; InitializeUI defaults it to "". Unlike the
					// browse dialog, a lone "/" trims to "" here. Example: " \data\ " becomes
					// "/data".
					J.Path = this.GetValue<string>(FtpLoginProviderLogic.PathProperty).Trim().Replace('\\', '/').TrimEnd('/');
					J.IsPassive = this.GetValue<bool>(FtpLoginProviderLogic.IsPassiveModeProperty);
					// The data port range is copied only in active mode; in passive mode the
					// secret keeps its own defaults.
					if (J.IsPassive == false)
					{
						J.DataPortMin = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMinimumProperty);
						J.DataPortMax = this.GetValue<int?>(FtpLoginProviderLogic.DataPortMaximumProperty);
					}
					J.IgnoreInvalidServerCertificate = this.GetValue<bool>(FtpLoginProviderLogic.IsAcceptingInvalidServerCertificateProperty);
					var SelectedServerType = this.SelectedServerType;
					// With no server type none of the branches below match, so ConnectionType and
					// ConnectionName stay unset.
					var CurrentServerType = (SelectedServerType == null ? (AllServerTypes?) null : ((AllServerTypes?) SelectedServerType.Item));
					if (CurrentServerType == AllServerTypes.Ftp)
					{
		J.ConnectionType = FtpProviderSecret.ConnectionTypes.Ftp;
		J.ConnectionName = "[FTP] " + J.Host;
					}
					else if (CurrentServerType == AllServerTypes.FtpSExplicit || CurrentServerType == AllServerTypes.FtpSImplicit)
					{
		// Both FTPS variants use connection type Ftp with the "[FTPS]" prefix. EncryptionType
		// below tells them apart.
		J.ConnectionType = FtpProviderSecret.ConnectionTypes.Ftp;
		J.ConnectionName = "[FTPS] " + J.Host;
					}
					else if (CurrentServerType == AllServerTypes.Sftp)
					{
		J.ConnectionType = FtpProviderSecret.ConnectionTypes.Sftp;
		J.ConnectionName = "[SFTP] " + J.Host;
					}
					// There is no Sftp case, so SFTP keeps the secret's default EncryptionType. A
					// server type must be selected, because Item is read directly.
					switch (((AllServerTypes) this.SelectedServerType.Item))
					{
						case AllServerTypes.Ftp:
			J.EncryptionType = FtpProviderSecret.EncryptionTypes.Ftp;
							break;
						case AllServerTypes.FtpSExplicit:
			J.EncryptionType = FtpProviderSecret.EncryptionTypes.FtpSExplicit;
							break;
						case AllServerTypes.FtpSImplicit:
			J.EncryptionType = FtpProviderSecret.EncryptionTypes.FtpSImplicit;
							break;
					}
					// Each case sets LoginType, copies only the fields it uses and appends a
					// suffix to ConnectionName. Example: SFTP, host "myhost", user "backup" with
					// user name / password gives "[SFTP] myhost (backup)".
					switch (((AllAuthenticationTypes) this.SelectedAuthenticationType.Item))
					{
						case AllAuthenticationTypes.Anonymous:
			J.LoginType = FtpProviderSecret.LoginTypes.Anonymous;
			J.ConnectionName = J.ConnectionName + " (anonymous)";
							break;
						case AllAuthenticationTypes.UserNamePassword:
			J.LoginType = FtpProviderSecret.LoginTypes.UserNamePassword;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.Password = this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty);
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.ClientCertificate:
			J.LoginType = FtpProviderSecret.LoginTypes.ClientCertificate;
			// The certificate file is read from disk now, using the stored path untrimmed, and its
			// bytes rather than its path go into the secret.
			J.ClientCertificatePkcs12 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty));
			J.ClientCertificatePassword = this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty).Trim();
			J.ConnectionName = J.ConnectionName + " (certificate)";
							break;
						case AllAuthenticationTypes.ClientCertificateUserNamePassword:
			// A certificate combined with user name and password uses the UserNamePassword login
			// type, with the certificate bytes attached.
			J.LoginType = FtpProviderSecret.LoginTypes.UserNamePassword;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.Password = this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty);
			J.ClientCertificatePkcs12 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty));
			J.ClientCertificatePassword = this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty).Trim();
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.UserNamePasswordPrivateKey:
			J.LoginType = FtpProviderSecret.LoginTypes.SshPrivateKey;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.Password = this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty);
			J.ClientPrivateKeyPkcs8 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.KeyPathProperty));
			// A null key password becomes "" before trimming, so an unencrypted key stores an
			// empty password.
			J.ClientPrivateKeyPassword = (this.GetValue<string>(FtpLoginProviderLogic.KeyPasswordProperty) ?? "").Trim();
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.UserNamePrivateKey:
			// A key with no login password: the user name and key are stored, and Password is left
			// unset.
			J.LoginType = FtpProviderSecret.LoginTypes.SshPrivateKeyNoLogin;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.ClientPrivateKeyPkcs8 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.KeyPathProperty));
			J.ClientPrivateKeyPassword = (this.GetValue<string>(FtpLoginProviderLogic.KeyPasswordProperty) ?? "").Trim();
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.UserNamePasswordCertificateKey:
			// An SSH certificate with a password. The SshCertificate type is shared with the next
			// case, which differs only in having no Password.
			J.LoginType = FtpProviderSecret.LoginTypes.SshCertificate;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.Password = this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty);
			J.ClientCertificatePkcs12 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty));
			J.ClientCertificatePassword = this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty).Trim();
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.UserNameCertificateKey:
			// Same login type as above, without a password.
			J.LoginType = FtpProviderSecret.LoginTypes.SshCertificate;
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.ClientCertificatePkcs12 = System.IO.File.ReadAllBytes(this.GetValue<string>(FtpLoginProviderLogic.CertificatePathProperty));
			J.ClientCertificatePassword = this.GetValue<string>(FtpLoginProviderLogic.CertificatePasswordProperty).Trim();
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
						case AllAuthenticationTypes.WindowsUserNamePasswordDomain:
			J.LoginType = FtpProviderSecret.LoginTypes.WindowsUserNamePasswordDomain;
			// The domain is copied as typed and may be empty; the domain tooltip describes how it
			// is resolved then.
			J.Domain = this.GetValue<string>(FtpLoginProviderLogic.DomainProperty);
			J.UserName = this.GetValue<string>(FtpLoginProviderLogic.UserNameProperty);
			J.Password = this.GetValue<string>(FtpLoginProviderLogic.PasswordProperty);
			J.ConnectionName = J.ConnectionName + " (" + J.UserName + ")";
							break;
					}
				}
			}
			return ReturnValue;
		}
		public sealed partial class FtpLoginProviderState
		{
			/// <summary>
			/// GetState creates the state with this constructor and then assigns Secret.
			/// </summary>
			public FtpLoginProviderState() : base()
			{
			}
		}
	}
}
