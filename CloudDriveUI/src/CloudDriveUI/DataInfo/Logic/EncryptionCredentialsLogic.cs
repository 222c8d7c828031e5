using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using App.Validation2;
using CacheModels;
using CloudDriveComm.Info.ProviderMetadata;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// First page of the create-key dialog: the drive is encrypted either with a random 256-bit
	/// key or with a key derived from a password phrase that is typed twice.
	/// </summary>
	internal sealed class EncryptionCredentialsLogic : ValidatedControlLogic<UI.Parts.EncryptionCredentials, object>
	{
		private static readonly string UseKeyProperty = "UseKey";
		private static readonly string KeyProperty = "Key";
		private static readonly string PhraseProperty = "Phrase";
		private static readonly string PhraseConfirmationProperty = "PhraseConfirmation";
		private static readonly string IsPhraseVisibleProperty = "IsPhraseVisible";
		private static readonly string AutoUnlockProperty = "AutoUnlock";
		private static readonly string PhraseSaltProperty = "PhraseSalt";
		private static readonly string ValidationIVProperty = "ValidationIV";
		private static readonly string CreatedAtUtcProperty = "CreatedAtUtc";

		/// <summary>
		/// PBKDF2 settings of a phrase-derived key. The salt is long enough for the two lines it
		/// takes on the backup document.
		/// </summary>
		private const int PhraseIterations = 100000;
		private const int PhraseSaltLength = 64;

		public EncryptionCredentialsLogic()
		{
			ValidateWeak += EncryptionCredentialsLogic_ValidateWeak;
		}

		public bool UseKey
		{
			get { return GetValue<bool>(UseKeyProperty); }
			set { SetValue(UseKeyProperty, value); }
		}

		public bool UsePassphrase
		{
			get { return !UseKey; }
			set { UseKey = !value; }
		}

		public Visibility KeyVisibility
		{
			get { return UseKey ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility PassphraseVisibility
		{
			get { return UseKey ? Visibility.Collapsed : Visibility.Visible; }
		}

		/// <summary>
		/// The key in the short text form the user can copy.
		/// </summary>
		public string KeyText
		{
			get
			{
				var Key = GetValue<byte[]>(KeyProperty);
				return Key == null ? "" : new AccessKey(Key).ToShortText();
			}
		}

		private Button __ButtonGenerateKey;
		private Button _ButtonGenerateKey
		{
			get { return __ButtonGenerateKey; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var eh = new RoutedEventHandler(_ButtonGenerateKey_Click);
				if (__ButtonGenerateKey != null)
					__ButtonGenerateKey.Click -= eh;
				__ButtonGenerateKey = value;
				if (__ButtonGenerateKey != null)
					__ButtonGenerateKey.Click += eh;
			}
		}

		private void _ButtonGenerateKey_Click(object sender, RoutedEventArgs e)
		{
			SetValue(KeyProperty, RandomBytes(32));
		}

		/// <summary>
		/// The key, salt and IV are made once, so every GetState describes the same credentials
		/// that the backup page prints.
		/// </summary>
		protected override void InitializeUI()
		{
			AddIfAbsent(UseKeyProperty, true);
			AddIfAbsent(KeyProperty, RandomBytes(32));
			AddIfAbsent(AutoUnlockProperty, false);
			AddIfAbsent(PhraseSaltProperty, RandomBytes(PhraseSaltLength));
			AddIfAbsent(ValidationIVProperty, RandomBytes(16));
			AddIfAbsent(CreatedAtUtcProperty, DateTime.UtcNow);
			_ButtonGenerateKey = Control.ButtonGenerateKey;
		}

		private void EncryptionCredentialsLogic_ValidateWeak(object sender, ValidateEventArgs e)
		{
			if (UseKey)
			{
				if (GetValue<byte[]>(KeyProperty) == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Generate a key.";
				}
			}
			else
			{
				string Phrase = GetValue<string>(PhraseProperty);
				if (string.IsNullOrWhiteSpace(Phrase))
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Enter a password phrase.";
				}
				else if (!string.Equals(Phrase, GetValue<string>(PhraseConfirmationProperty)))
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "The password phrases do not match.";
				}
			}
		}

		/// <summary>
		/// Null while the page is invalid. A phrase-derived key is PBKDF2 of the phrase with the
		/// salt and iteration count that go into the drive's metadata.
		/// </summary>
		public EncryptionCredentialsState GetState()
		{
			Validate();
			if (!IsValid)
				return null;

			var State = new EncryptionCredentialsState();
			State.AutoUnlock = GetValue<bool>(AutoUnlockProperty);
			State.EncryptionAlgorithm = ProviderMetadataBase.EncryptionAlgorithms.Aes256CbcZeroIV;
			State.ValidationIV = GetValue<byte[]>(ValidationIVProperty);
			State.CreatedAtUtc = GetValue<DateTime>(CreatedAtUtcProperty);
			if (UseKey)
			{
				State.EncryptionType = ProviderMetadataBase.EncryptionTypes.Key;
				State.Key = GetValue<byte[]>(KeyProperty);
				State.IsCredentialVisible = true;
			}
			else
			{
				State.EncryptionType = ProviderMetadataBase.EncryptionTypes.Passphrase;
				State.Phrase = GetValue<string>(PhraseProperty);
				State.PhraseIterations = PhraseIterations;
				State.PhraseSalt = GetValue<byte[]>(PhraseSaltProperty);
				using (var Kdf = new Rfc2898DeriveBytes(State.Phrase, State.PhraseSalt, State.PhraseIterations))
				{
					State.Key = Kdf.GetBytes(32);
				}
				State.IsCredentialVisible = GetValue<bool>(IsPhraseVisibleProperty);
			}
			return State;
		}

		private static byte[] RandomBytes(int Count)
		{
			var Bytes = new byte[Count];
			using (var Rng = RandomNumberGenerator.Create())
			{
				Rng.GetBytes(Bytes);
			}
			return Bytes;
		}

		public sealed class EncryptionCredentialsState
		{
			public bool AutoUnlock;
			public ProviderMetadataBase.EncryptionAlgorithms EncryptionAlgorithm;
			public ProviderMetadataBase.EncryptionTypes EncryptionType;
			public byte[] Key;
			public int PhraseIterations;
			public byte[] PhraseSalt;
			public byte[] ValidationIV;
			public DateTime CreatedAtUtc;
			public bool IsCredentialVisible;
			public string Phrase;
		}
	}
}
