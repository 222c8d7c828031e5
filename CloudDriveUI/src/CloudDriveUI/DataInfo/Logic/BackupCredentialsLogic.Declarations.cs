namespace CloudDriveUI.DataInfo.Logic
{
    using System.Windows.Controls;

    /// <summary>
    /// The value keys and buttons of the backup page logic.
    /// </summary>
    internal sealed partial class BackupCredentialsLogic
    {
        private static readonly string TitleTextProperty;
        private static readonly string CredentialsTextProperty;
        private static readonly string IsCredentialsTextVisibleProperty;
        private static readonly string EncryptionCredentialsStateProperty;
        private static readonly string IsPrintedProperty;
        private static readonly string IsSavedProperty;

        private Button __ButtonPrint;
        private Button __ButtonSave;
    }
}
