using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Unlocks a passphrase-encrypted drive; the service derives the key from the phrase.
	/// </summary>
	internal sealed class EnterPassphraseLogic : ValidatedControlLogic<UI.EnterPassphraseWindow, DriveIdentity>
	{
		private static readonly string PassphraseProperty = "Passphrase";
		private static readonly string AutoUnlockProperty = "AutoUnlock";

		public EnterPassphraseLogic()
		{
			ValidateWeak += EnterPassphraseLogic_ValidateWeak;
		}

		public EnterPassphraseLogic(DriveIdentity InitialState) : base(InitialState)
		{
			ValidateWeak += EnterPassphraseLogic_ValidateWeak;
		}

		public string DriveName
		{
			get { return InitialState == null ? null : InitialState.DriveName; }
		}

		private void EnterPassphraseLogic_ValidateWeak(object sender, ValidateEventArgs e)
		{
			if (string.IsNullOrEmpty(GetValue<string>(PassphraseProperty)))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = "Enter the password phrase.";
			}
		}

		public EnterPassphraseState GetState()
		{
			var State = new EnterPassphraseState();
			State.Passphrase = GetValue<string>(PassphraseProperty);
			State.AutoUnlock = GetValue<bool>(AutoUnlockProperty);
			return State;
		}

		public sealed class EnterPassphraseState
		{
			public string Passphrase;
			public bool AutoUnlock;
		}
	}
}
