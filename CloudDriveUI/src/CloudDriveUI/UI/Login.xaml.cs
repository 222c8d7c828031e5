/*
 * Runs a login window that takes a cloud-drive provider through its sign-in steps and keeps the
 * result. On load it may show the provider's pre-login control and wait on a TaskCompletionSource
 * until the action button completes it. It then loads stored credentials and starts OAuth, passing
 * itself so the provider can call back to show the web or local OAuth panel. Last, it shows the
 * provider's login control or saves at once. SwitchPanelState shows at most one panel and records
 * the state that ButtonAction_Click dispatches on. Save fills in a connection name when the
 * provider leaves the user name blank, then closes with DialogResult true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CloudDriveComm.Info;
using CloudDriveUI.UI.Providers.Login;
using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Parts.Login;
using Binding;
using LoginProviderFactory;

namespace CloudDriveUI.UI
{
	/// <summary>
	/// Interaction logic for Login.xaml
	/// </summary>
	public partial class Login : Window, Login.ILoadActions, Login.IActionControl
	{
		/// <summary>
		/// Holds whatever Save stored; until Save succeeds it holds the field's default.
		/// </summary>
		public LoginResult LoginResult
		{
			get
			{
				return LoginResultValue;
			}
		}

		private CloudDriveInfo _CloudDrive;
		private LoginProviderBase _LoginProvider;
		private bool _SkipName;
		/// <summary>
		/// Login_Loaded awaits this task, and ButtonAction_Click completes it when the pre-login
		/// panel is showing.
		/// </summary>
		private TaskCompletionSource<bool> _PreLoginTask = new TaskCompletionSource<bool>();

		private LoginResult LoginResultValue;

		private enum PanelStates
		{
			None,
			PreLoginUIControl,
			OAuth2Web,
			OAuth2Local,
			LoginUIControl,
			Error,
			Progress
		}
		/// <summary>
		/// ButtonAction_Click uses this value to decide what a click means.
		/// </summary>
		private PanelStates _CurrentPanelState = PanelStates.None;

		public Login(CloudDriveInfo CloudDrive = null, LoginProviderBase LoginProvider = null, bool SkipName = false)
		{
			this.Loaded += Login_Loaded;

			InitializeComponent();

			WindowStateManager.Register(this, null, null, false);
			WindowTracker.Register(this);

			// Swapping in an empty provider keeps _LoginProvider non-null for every method below.
			if (LoginProvider == null)
			{
				LoginProvider = new EmptyLoginProvider();
			}

			_CloudDrive = CloudDrive;
			_LoginProvider = LoginProvider;
			_SkipName = SkipName;

			if (LoginProvider.Provider != null && LoginProvider.Provider.ConnectHelp != null)
			{
				PanelHelpLink.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				PanelHelpLink.Visibility = System.Windows.Visibility.Collapsed;
			}

			// Provider is checked for null here, as in the help-link test above.
			if (LoginProvider.Provider != null)
			{
				ImageProviderLogo1.Source = Main.GetImageSource("Providers/" + LoginProvider.Provider.Name + "-large.png");
			}
			ImageProviderLogo2.Source = ImageProviderLogo1.Source;

			// The name box appears only when a name is wanted and the provider can't make one; it
			// is then prefilled, for example with "Connection 3".
			if (!_SkipName && !_LoginProvider.CanGenerateConnectionName)
			{
				TextBoxConnectionName.Text = GetDefaultConnectionName();
			}
			else
			{
				PanelConnectionName.Visibility = System.Windows.Visibility.Collapsed;
			}

			// The account name is shown only when a drive was passed and its CredentialName has
			// non-blank text.
			if (!string.IsNullOrWhiteSpace(_CloudDrive?.CredentialName))
			{
				PanelOAuth2Local.TextBlockAccountName.Text = _CloudDrive?.CredentialName;
				PanelOAuth2Local.TextBlockAccountName.Visibility = System.Windows.Visibility.Visible;

				PanelOAuth2Web.TextBlockAccountName.Text = _CloudDrive?.CredentialName;
				PanelOAuth2Web.TextBlockAccountName.Visibility = System.Windows.Visibility.Visible;

				TextBlockAccountName.Text = _CloudDrive?.CredentialName;
				TextBlockAccountName.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// This is async void, so every failure is caught here and shown in the error panel instead
		/// of escaping.
		/// </summary>
		private async void Login_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!Main.IsInDesignMode)
				{
					if (_LoginProvider.PreLoginUIControl != null)
					{
						PanelPreLoginUI.Children.Add(_LoginProvider.PreLoginUIControl);
						SwitchPanelState(PanelStates.PreLoginUIControl);
						// Resumes only after the user presses Connect.
						await _PreLoginTask.Task;
					}

					SwitchPanelState(PanelStates.Progress);

					// A null drive or null values make the comparison false, so like an empty list
					// they skip loading.
					if (_CloudDrive?.CredentialValues?.Count > 0)
					{
						await _LoginProvider.LoadCredentialsFromPreviousMountStateAsync(_CloudDrive.CredentialValues);
					}

					// The window is passed as ILoadActions, letting the provider switch to the web
					// or local OAuth panel while this call runs.
					await _LoginProvider.StartOAuthAsync(this);

					if (_LoginProvider.LoginUIControl != null)
					{
						PanelLoginUI.Children.Add(_LoginProvider.LoginUIControl);
						SwitchPanelState(PanelStates.LoginUIControl);
					}
					else
					{
						// With no provider control, the LoginUIControl state is still used so the
						// user gets a Save button.
						if (_LoginProvider.CanGenerateConnectionName == false && _SkipName == false)
						{
							SwitchPanelState(PanelStates.LoginUIControl);
						}
						else
						{
							// Nothing is left to ask, so the result is saved straight away.
							await Save();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorHeader.Text = "Error: " + ex.GetType().ToString();
				ErrorMessage.Text = ex.Message;
				SwitchPanelState(PanelStates.Error);
			}
		}

		private void LinkHelp_Click(object sender, RoutedEventArgs e)
		{
			Main.OpenWebsite(_LoginProvider.Provider.ConnectHelp);
		}

		public event Action PerformAction;

		/// <summary>
		/// Every panel is collapsed first, so only the chosen one stays visible; None leaves them
		/// all hidden and the button as it was.
		/// </summary>
		private void SwitchPanelState(PanelStates PanelState)
		{
			PanelPreLoginUI.Visibility = System.Windows.Visibility.Collapsed;
			PanelLoginUI.Visibility = System.Windows.Visibility.Collapsed;
			PanelOAuth2Web.Visibility = System.Windows.Visibility.Collapsed;
			PanelOAuth2Local.Visibility = System.Windows.Visibility.Collapsed;
			PanelError.Visibility = System.Windows.Visibility.Collapsed;
			PanelProgress.Visibility = System.Windows.Visibility.Collapsed;

			switch (PanelState)
			{
				case PanelStates.PreLoginUIControl:
					PanelPreLoginUI.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Content = "_Connect";
					break;
				case PanelStates.OAuth2Web:
					PanelOAuth2Web.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Collapsed;
					break;
				case PanelStates.OAuth2Local:
					PanelOAuth2Local.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Collapsed;
					break;
				case PanelStates.LoginUIControl:
					PanelLoginUI.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Content = "_Save";
					break;
				case PanelStates.Error:
					PanelError.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Collapsed;
					break;
				case PanelStates.Progress:
					PanelProgress.Visibility = System.Windows.Visibility.Visible;
					ButtonAction.Visibility = System.Windows.Visibility.Collapsed;
					break;
			}

			_CurrentPanelState = PanelState;
		}

		/// <summary>
		/// Lets provider controls reuse the button without changing the panel state, so clicks
		/// outside the pre-login and login states raise PerformAction.
		/// </summary>
		public void EnableAction(string ActionName)
		{
			ButtonAction.Visibility = System.Windows.Visibility.Visible;
			ButtonAction.Content = ActionName;
		}
		public void DisableAction()
		{
			ButtonAction.Visibility = System.Windows.Visibility.Collapsed;
		}

		private async void ButtonAction_Click(object sender, RoutedEventArgs e)
		{
			// Moving focus to the button makes a focused text box lose focus, which is when WPF by
			// default pushes TextBox.Text to its binding.
			ButtonAction.Focus();

			switch (_CurrentPanelState)
			{
				case PanelStates.PreLoginUIControl:
					_PreLoginTask.SetResult(true);
					break;
				case PanelStates.LoginUIControl:
					await Save();
					break;
				default:
					PerformAction?.Invoke();
					break;
			}
		}

		private async Task Save()
		{
			try
			{
				SwitchPanelState(PanelStates.Progress);

				LoginResultValue = await _LoginProvider.GetLoginResultAsync();

				// A user name from the provider wins; otherwise the trimmed box text is used (for
				// example "  Work  " becomes "Work"); an empty box gives null when naming is
				// skipped, or else a generated default.
				if (string.IsNullOrWhiteSpace(LoginResultValue.Secret.UserName))
				{
					if (!string.IsNullOrWhiteSpace(TextBoxConnectionName.Text))
					{
						LoginResultValue.Secret.UserName = TextBoxConnectionName.Text.Trim();
					}
					else
					{
						if (_SkipName)
						{
							LoginResultValue.Secret.UserName = null;
						}
						else
						{
							LoginResultValue.Secret.UserName = GetDefaultConnectionName();
						}
					}
				}

				DialogResult = true;
				Close();
			}
			catch (ApplicationException ex)
			{
				SwitchPanelState(PanelStates.LoginUIControl);
				CloudDriveDialogs.MessageDialogs.ShowMessage(ex.Message, null);
			}
			catch (Exception ex)
			{
				ErrorHeader.Text = "Error: " + ex.GetType().ToString();
				ErrorMessage.Text = ex.Message;
				SwitchPanelState(PanelStates.Error);
			}
		}

		public interface ILoadActions
		{
			Task<string> PerformWebOAuth2Async(Uri OAuth2UriNoState);
			Task<OAuth2Local.ConnectResponse> PerformLocalOAuth2Async(Uri OAuth2UriNoStateNoRedirect, bool AllowRandomPorts);
		}

		public interface IActionControl
		{
			void EnableAction(string ActionName);
			void DisableAction();
			event Action PerformAction;
		}

		/// <summary>
		/// Shows the web OAuth panel, waits for its authorization string, then reveals the
		/// authorized marker.
		/// </summary>
		public async Task<string> PerformWebOAuth2Async(Uri OAuth2UriNoState)
		{
			SwitchPanelState(PanelStates.OAuth2Web);

			string Authorization = await PanelOAuth2Web.ConnectAsync(OAuth2UriNoState);

			PanelAuthorized.Visibility = System.Windows.Visibility.Visible;

			return Authorization;
		}

		public async Task<OAuth2Local.ConnectResponse> PerformLocalOAuth2Async(Uri OAuth2UriNoStateNoRedirect, bool AllowRandomPorts)
		{
			SwitchPanelState(PanelStates.OAuth2Local);

			// AllowRandomPorts picks which set of ports the local OAuth panel may use.
			OAuth2Local.ConnectResponse OAuth2Response = await PanelOAuth2Local.ConnectAsync(OAuth2UriNoStateNoRedirect, AllowRandomPorts ?
				OAuth2Local.AllowedPorts.RandomServicePorts : OAuth2Local.AllowedPorts.StandardHttpPorts);

			PanelAuthorized.Visibility = System.Windows.Visibility.Visible;

			return OAuth2Response;
		}

		/// <summary>
		/// Returns "" when the provider names connections itself; otherwise counts up from 1 to the
		/// first "Connection N" not already used for this provider.
		/// </summary>
		private string GetDefaultConnectionName()
		{
			if (_LoginProvider.CanGenerateConnectionName)
			{
				return "";
			}

			CoveUtil.OmniStore.Store Store = Main.Store;

			using (var Context = Store.UsingLockContext())
			{
				// Select is lazy, so each Contains check below re-reads the store, and that stays
				// inside the lock context.
				var ConnectionNames = Store.GetObjects<ProviderCredentialInfo>(_LoginProvider.Provider).Select(C => C.Name);
				int Number = 1;
				string FinalName;

				do
				{
					// With "Connection 1" and "Connection 2" present, the loop returns "Connection
					// 3"; "#,0" adds the culture's group separator, so 1000 becomes "Connection
					// 1,000" under a comma-grouping culture.
					FinalName = "Connection " + Number.ToString("#,0");
					Number += 1;
				} while (ConnectionNames.Contains(FinalName));

				return FinalName;
			}
		}
	}
}
