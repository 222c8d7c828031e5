namespace App.Validation2
{
	/// <summary>
	/// Initial state of the create-key dialog. Its DriveState is handed on to the backup page,
	/// whose InitialState has that type.
	/// </summary>
	internal sealed class BackupCredentialsModel
	{
		public DriveState BackupCredentialsInitialState { get; set; } = new DriveState();
	}
}
