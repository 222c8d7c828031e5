using App.Validation2;
using CacheModels;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Unlocks a key-encrypted drive: the key is typed in either text form ("H" hex or "L"
	/// latin) that the backup document shows.
	/// </summary>
	internal sealed class EnterKeyLogic : ValidatedControlLogic<UI.EnterKeyWindow, DriveRecord>
	{
		private static readonly string KeyProperty = "Key";
		private static readonly string AutoUnlockProperty = "AutoUnlock";

		public EnterKeyLogic()
		{
			ValidateWeak += EnterKeyLogic_ValidateWeak;
		}

		public EnterKeyLogic(DriveRecord InitialState) : base(InitialState)
		{
			ValidateWeak += EnterKeyLogic_ValidateWeak;
		}

		public string DriveName
		{
			get { return InitialState == null ? null : InitialState.DriveName; }
		}

		private void EnterKeyLogic_ValidateWeak(object sender, ValidateEventArgs e)
		{
			string Key = GetValue<string>(KeyProperty);
			AccessKey Parsed;
			if (string.IsNullOrWhiteSpace(Key))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = "Enter the encryption key.";
			}
			else if (!AccessKey.TryParse(Key.Trim(), out Parsed))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = "The encryption key is not valid.";
			}
		}

		/// <summary>
		/// Call only while the key is valid; a key that does not parse throws.
		/// </summary>
		public EnterKeyState GetState()
		{
			var State = new EnterKeyState();
			State.Key = AccessKey.Parse(GetValue<string>(KeyProperty).Trim()).CopyKeyBytes();
			State.AutoUnlock = GetValue<bool>(AutoUnlockProperty);
			return State;
		}

		public sealed class EnterKeyState
		{
			public byte[] Key;
			public bool AutoUnlock;
		}
	}
}
