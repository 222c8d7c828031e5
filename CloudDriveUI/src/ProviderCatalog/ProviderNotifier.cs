using CloudDriveComm.Info;
using CloudDriveDialogs;
using CloudDriveUI.My.Resources;

namespace ProviderCatalog
{
    /// <summary>
    /// Tells the user that a provider takes no new drives from here.
    /// </summary>
    static class ProviderNotifier
    {
        public static void BringAttention(ProviderInfo Provider)
        {
            MessageDialogs.ShowMessage(string.Format(ResourceUI.NoNewDrivesAllowed_Text, Provider.Name));
        }
    }
}
