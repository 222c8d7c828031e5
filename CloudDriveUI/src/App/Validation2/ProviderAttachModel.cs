/*
 * Groups a provider, its factory, a provider cloud drive and a credential for one attach.
 */
using CloudDriveComm.Info;

namespace App.Validation2
{
	internal sealed class ProviderAttachModel
	{
		public ProviderFactory CreateProvider { get; set; }
		public ProviderInfo Provider { get; set; }
		public ProviderCloudDriveInfo ProviderCloudDrive { get; set; }
		public ProviderCredentialInfo Credential { get; set; }
	}
}
