/*
 * Runs a two-page dialog: the first page collects encryption credentials, the second collects
 * backup credentials, and one action button moves forward or finishes. A page state field decides
 * which child panel is visible, the button caption, and which child's validation enables the
 * button. When either child finishes validating, OnChanged is called. On advancing, the encryption
 * child's state goes to the backup child, and each child logic is stored under a named property
 * that LogicApplied later reads back onto the controls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using App.Validation2;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Parts;
namespace CloudDriveUI.DataInfo.Logic
{
	internal sealed partial class CreateKeyLogic : ValidatedControlLogic<CreateKeyWindow, BackupCredentialsModel>
	{
		#region " Public Interface "
		/// <summary>
		/// Any page state other than CreateKey gets the save caption, not only Backup.
		/// </summary>
		public string ButtonText
		{
			get
			{
				string ButtonText = default(string);
				if (_PageState == PageStates.CreateKey) {
					ButtonText = My.Resources.ResourceUI.General_NextButton;
				} else {
					ButtonText = My.Resources.ResourceUI.CreateKey_Save;
				}
				return ButtonText;
			}
		}

		public Visibility EncryptionCredentialsVisibility
		{
			get
			{
				if (_PageState == PageStates.CreateKey) {
					return Visibility.Visible;
				} else {
					return Visibility.Collapsed;
				}
			}
		}

		public Visibility BackupCredentialsVisibility
		{
			get
			{
				if (_PageState == PageStates.Backup) {
					return Visibility.Visible;
				} else {
					return Visibility.Collapsed;
				}
			}
		}

		#endregion
		#region " Logic "
		/// <summary>
		/// These names are the keys shared by SetValue in the click handler and GetValue in
		/// LogicApplied, so both sides must use the same strings.
		/// </summary>
		static CreateKeyLogic()
		{
			EncryptionCredentialsLogicProperty = "EncryptionCredentialsLogic";
			BackupCredentialsLogicProperty = "BackupCredentialsLogic";
		}

		/// <summary>
		/// On the first page, a null state from the encryption child returns early, so the page
		/// stays put and OnChanged is skipped. On the second page, the backup logic is stored,
		/// DialogResult is set to true and the window closes.
		/// </summary>
		private void _ButtonAction_Click(object sender, RoutedEventArgs e)
		{
			if (_PageState == PageStates.CreateKey) {
				var EncryptionCredentialsState = Control.EncryptionCredentials.Logic.GetState();
				if (EncryptionCredentialsState == null) {
					return;
				}
				_PageState = PageStates.Backup;
				Control.BackupCredentials.Logic.SetEncryptionCredentialsState(EncryptionCredentialsState);
				SetValue(EncryptionCredentialsLogicProperty, Control.EncryptionCredentials.Logic);
			} else {
				SetValue(BackupCredentialsLogicProperty, Control.BackupCredentials.Logic);
				Control.DialogResult = true;
				Control.Close();
			}
			OnChanged();
		}

		/// <summary>
		/// Reading this calls Validate on the current page's child each time, so it has side
		/// effects. It is false until a Control is attached.
		/// </summary>
		public bool IsActionEnabled
		{
			get
			{
				if (Control == null) {
					return false;
				} else if (_PageState == PageStates.CreateKey) {
					Control.EncryptionCredentials.Logic.Validate();
					return Control.EncryptionCredentials.Logic.IsValid;
				} else {
					Control.BackupCredentials.Logic.Validate();
					return Control.BackupCredentials.Logic.IsValid;
				}
			}
		}

		private Button __ButtonAction;
		/// <summary>
		/// The handler is taken off the old button before being put on the new one. Removing with a
		/// fresh delegate works because delegates with the same target and method compare equal.
		/// </summary>
		private Button _ButtonAction
		{
			get { return __ButtonAction; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				var eh = new RoutedEventHandler(_ButtonAction_Click);
				if (__ButtonAction != null) {
					__ButtonAction.Click -= eh;
				}
				__ButtonAction = value;
				if (__ButtonAction != null) {
					__ButtonAction.Click += eh;
				}
			}
		}

		private EncryptionCredentialsLogic __EncryptionCredentialsLogic;
		/// <summary>
		/// Validate_CompleteWeak is reached through the closed generic type rather than the
		/// instance, so the handler hears completions from any
		/// ValidatedControlLogic&lt;EncryptionCredentials, object&gt;, not just this child.
		/// </summary>
		private EncryptionCredentialsLogic _EncryptionCredentialsLogic
		{
			get { return __EncryptionCredentialsLogic; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				var eh = new EventHandler<EventArgs>(_EncryptionCredentialsLogic_Validate_CompleteWeak);
				if (__EncryptionCredentialsLogic != null) {
					ValidatedControlLogic<EncryptionCredentials, object>.Validate_CompleteWeak -= eh;
				}
				__EncryptionCredentialsLogic = value;
				if (__EncryptionCredentialsLogic != null) {
					ValidatedControlLogic<EncryptionCredentials, object>.Validate_CompleteWeak += eh;
				}
			}
		}

		private BackupCredentialsLogic __BackupCredentialsLogic;
		private BackupCredentialsLogic _BackupCredentialsLogic
		{
			get { return __BackupCredentialsLogic; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				var eh = new EventHandler<EventArgs>(_BackupCredentialsLogic_Validate_CompleteWeak);
				if (__BackupCredentialsLogic != null) {
					ValidatedControlLogic<BackupCredentials, DriveState>.Validate_CompleteWeak -= eh;
				}
				__BackupCredentialsLogic = value;
				if (__BackupCredentialsLogic != null) {
					ValidatedControlLogic<BackupCredentials, DriveState>.Validate_CompleteWeak += eh;
				}
			}
		}

		public CreateKeyLogic()
		{
		}

		public CreateKeyLogic(BackupCredentialsModel State) : base(State)
		{
		}

		/// <summary>
		/// Going through the wrapper setters attaches the click handler and both validation
		/// handlers.
		/// </summary>
		protected override void InitializeUI()
		{
			_ButtonAction = Control.ButtonAction;
			_EncryptionCredentialsLogic = Control.EncryptionCredentials.Logic;
			_BackupCredentialsLogic = Control.BackupCredentials.Logic;
		}

		/// <summary>
		/// Puts back the child logics saved by the click handler under the keys set in the static
		/// constructor.
		/// </summary>
		protected override void LogicApplied()
		{
			Control.EncryptionCredentials.Logic = GetValue<EncryptionCredentialsLogic>(EncryptionCredentialsLogicProperty);
			Control.BackupCredentials.Logic = GetValue<BackupCredentialsLogic>(BackupCredentialsLogicProperty);
		}

		/// <summary>
		/// Only the seven encryption fields are copied. Nothing from the backup child goes into the
		/// result.
		/// </summary>
		public CreateKeyState GetState()
		{
			var _state = new CreateKeyState();
			{
				var encryptionCredentialsState = Control.EncryptionCredentials.Logic.GetState();
				_state.AutoUnlock = encryptionCredentialsState.AutoUnlock;
				_state.EncryptionAlgorithm = encryptionCredentialsState.EncryptionAlgorithm;
				_state.EncryptionType = encryptionCredentialsState.EncryptionType;
				_state.Key = encryptionCredentialsState.Key;
				_state.PhraseIterations = encryptionCredentialsState.PhraseIterations;
				_state.PhraseSalt = encryptionCredentialsState.PhraseSalt;
				_state.ValidationIV = encryptionCredentialsState.ValidationIV;
			}
			return _state;
		}

		/// <summary>
		/// Both validation handlers only call OnChanged, so listeners can read IsActionEnabled and
		/// ButtonText again.
		/// </summary>
		private void _EncryptionCredentialsLogic_Validate_CompleteWeak(object sender, EventArgs e)
		{
			OnChanged();
		}

		private void _BackupCredentialsLogic_Validate_CompleteWeak(object sender, EventArgs e)
		{
			OnChanged();
		}
		#endregion

		#region " State Object "
		public sealed partial class CreateKeyState
		{
			public CreateKeyState()
			{
			}
		}
		#endregion
	}
}
