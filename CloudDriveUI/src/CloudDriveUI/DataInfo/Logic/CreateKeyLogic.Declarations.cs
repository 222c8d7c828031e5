using System;
using CloudDriveComm.Info.ProviderMetadata;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// The value keys, the page the dialog is on and the result of the create-key logic.
	/// </summary>
	internal sealed partial class CreateKeyLogic
	{
		private enum PageStates
		{
			CreateKey,
			Backup
		}

		private static readonly string EncryptionCredentialsLogicProperty;
		private static readonly string BackupCredentialsLogicProperty;

		private PageStates _PageState = PageStates.CreateKey;

		public sealed partial class CreateKeyState
		{
			public bool AutoUnlock;
			public ProviderMetadataBase.EncryptionAlgorithms EncryptionAlgorithm;
			public ProviderMetadataBase.EncryptionTypes EncryptionType;
			public byte[] Key;
			public int PhraseIterations;
			public byte[] PhraseSalt;
			public byte[] ValidationIV;
		}
	}
}
