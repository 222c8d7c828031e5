namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
  /// <summary>
  /// The value keys, field validators and saved state of the OpenDrive login logic.
  /// </summary>
  internal sealed partial class OpenDriveLoginProviderLogic
  {
    private static readonly string UserNameProperty;
    private static readonly string PasswordProperty;

    private bool _ValidationEnabled;
    private ValidationLogic[] ValidationLogics;
    private ValidationLogic __UserNameValidationLogic;
    private ValidationLogic __PasswordValidationLogic;

    public sealed partial class OpenDriveLoginProviderState
    {
      public string UserName;
      public string Password;
    }
  }
}
