namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
  /// <summary>
  /// The value keys, field validators and saved state of the Azure Storage login logic.
  /// </summary>
  internal sealed partial class MicrosoftAzureStorageLoginProviderLogic
  {
    private static readonly string NameProperty;
    private static readonly string AccessKeyProperty;

    private bool _ValidationEnabled;
    private ValidationLogic[] ValidationLogics;
    private ValidationLogic __NameValidationLogic;
    private ValidationLogic __AccessKeyValidationLogic;

    public sealed partial class MicrosoftAzureStorageProviderState
    {
      public string Name;
      public string AccessKey;
    }
  }
}
