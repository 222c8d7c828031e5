using System;
using CloudDriveComm.Info;

namespace App.Validation2
{
	/// <summary>
	/// What the create dialog starts from: the provider's defaults, the provider and the
	/// credential the new drive is kept with.
	/// </summary>
	internal sealed class ProviderState
	{
		public ProviderFactory CreateProvider { get; set; }
		public ProviderInfo Provider { get; set; }
		public Guid ProviderSecretUid { get; set; }
	}
}
