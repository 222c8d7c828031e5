using System.Windows.Controls;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
    /// <summary>
    /// The value keys, field validators and saved state of the file share login logic.
    /// </summary>
    internal sealed partial class FileShareLoginProviderLogic
    {
        private static readonly string DomainProperty;
        private static readonly string UserNameProperty;
        private static readonly string PasswordProperty;
        private static readonly string PathProperty;

        private bool _ValidationEnabled;
        private Button _ButtonBrowse;
        private ValidationLogic __UserNameValidationLogic;
        private ValidationLogic __PasswordValidationLogic;
        private ValidationLogic __PathValidationLogic;

        public sealed partial class FileShareLoginProviderState
        {
            public string Domain;
            public string UserName;
            public string Password;
            public string Path;
        }
    }
}
