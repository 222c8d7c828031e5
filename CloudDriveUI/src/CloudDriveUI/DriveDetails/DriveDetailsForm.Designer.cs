using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CloudDriveComm.Info;
using CloudDriveUI;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.DriveDetails
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	internal sealed class DriveDetailsForm : Form
	{
		private System.ComponentModel.IContainer components;

		[AccessedThroughProperty("PropertyGridDrive")]
		private PropertyGrid _PropertyGridDrive;

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveDetailsForm));
			this.PropertyGridDrive = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// Mono's PropertyGrid has no DisabledItemForeColor: there the read-only values show grey.
			try { this.SetDisabledItemForeColor(); } catch (MissingMethodException) { }
			this.PropertyGridDrive.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PropertyGridDrive.Location = new System.Drawing.Point(0, 0);
			this.PropertyGridDrive.Name = "PropertyGridDrive";
			this.PropertyGridDrive.Size = new System.Drawing.Size(584, 361);
			this.PropertyGridDrive.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 361);
			this.Controls.Add(this.PropertyGridDrive);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DriveDetails";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Drive Details";
			this.ResumeLayout(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDisabledItemForeColor()
		{
			this.PropertyGridDrive.DisabledItemForeColor = System.Drawing.SystemColors.ControlText;
		}

		internal PropertyGrid PropertyGridDrive
		{
			[global::System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._PropertyGridDrive;
			}
			[global::System.Diagnostics.DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._PropertyGridDrive = value;
			}
		}

		public DriveDetailsForm(global::CloudDriveComm.Info.CloudDriveInfo CloudDrive = null)
		{
			this.InitializeComponent();

			global::Binding.WindowStateManager.Register(this, null, null);

			this.PropertyGridDrive.SelectedObject = new global::CloudDriveUI.DriveDetails.DriveDetailsForm.DriveInfoModel(CloudDrive);
			global::CloudDriveUI.Main.ServiceStateChangedWeak += new EventHandler<global::CloudDriveUI.Main.ServiceStateChangedEventArgs>(this.OnServiceStateChanged);
		}

		private void OnServiceStateChanged(object sender, global::CloudDriveUI.Main.ServiceStateChangedEventArgs e)
		{
			if (e.NewServiceState != global::CloudDriveComm.Comm.ServiceStates.Ready)
			{
				this.Close();
			}
		}

		[global::System.ComponentModel.DefaultProperty("")]
		private sealed class DriveInfoModel
		{
			private global::CloudDriveComm.Info.CloudDriveInfo driveInfo;

			public DriveInfoModel(global::CloudDriveComm.Info.CloudDriveInfo CloudDrive)
			{
				this.driveInfo = CloudDrive;
			}

			[global::System.ComponentModel.Category("Overview"), global::System.ComponentModel.Description("The user assigned name of the drive.")]
			public string Name
			{
				get
				{
					return this.driveInfo.Name;
				}
			}

			[global::System.ComponentModel.Category("Overview"), global::System.ComponentModel.Description("The total size of the drive in bytes.")]
			public ulong Size
			{
				get
				{
					return this.driveInfo.Size;
				}
			}

			[global::System.ComponentModel.Category("Overview"), global::System.ComponentModel.Description("The Unique Identifier of the drive.")]
			public Guid Uid
			{
				get
				{
					return this.driveInfo.Uid;
				}
			}

			[global::System.ComponentModel.Category("Cache"), global::System.ComponentModel.Description("The recommended size of the drive's local cache.")]
			public ulong CacheSize
			{
				get
				{
					return this.driveInfo.CacheSize;
				}
			}

			[global::System.ComponentModel.Category("Cache"), global::System.ComponentModel.Description("When True, writing to the drive will overwrite existing cached data first, if possible, before expanding the cache. When False, writing to the drive will always expand the cache.")]
			public bool WriteCacheFixed
			{
				get
				{
					return this.driveInfo.WriteCacheFixed;
				}
			}

			[global::System.ComponentModel.Category("Cache"), global::System.ComponentModel.Description("The maximum allowed size of the write map. Any writes to the drive beyond this amount will be throttled.")]
			public ulong WriteMapMaximumSize
			{
				get
				{
					return this.driveInfo.WriteMapMaximumSize;
				}
			}

			[global::System.ComponentModel.Category("Cache"), global::System.ComponentModel.Description("The size of each chunk in the local on-disk cache.")]
			public ulong CacheChunkSize
			{
				get
				{
					return this.driveInfo.CacheChunkSize;
				}
			}

			[global::System.ComponentModel.Category("Chunks"), global::System.ComponentModel.Description("The size of each chunk that is used to store this drive's data on the provider.")]
			public ulong ChunkSize
			{
				get
				{
					return this.driveInfo.ChunkSize;
				}
			}

			[global::System.ComponentModel.Category("Chunks"), global::System.ComponentModel.Description("The size of the in-memory chunk cache that is used to optimize chunk processing in the chunk I/O pipeline.")]
			public ulong ChunkCacheSizeHint
			{
				get
				{
					return this.driveInfo.ChunkCacheSizeHint;
				}
			}

			[global::System.ComponentModel.Category("Chunks"), global::System.ComponentModel.Description("Is the on-disk cache itself stored in chunks? Legacy drives didn't do this and had a limit on the size of the local cache.")]
			public bool CacheMultipleChunks
			{
				get
				{
					return this.driveInfo.CacheMultipleChunks;
				}
			}

			[global::System.ComponentModel.Category("Chunks"), global::System.ComponentModel.Description("The number of chunks in the local on-disk cache.")]
			public ulong CacheChunkCount
			{
				get
				{
					return this.driveInfo.CacheChunkCount;
				}
			}

			[global::System.ComponentModel.Category("Provider"), global::System.ComponentModel.Description("The Unique Identifier of the I/O provider for this drive.")]
			public Guid ProviderUid
			{
				get
				{
					return this.driveInfo.ProviderUid;
				}
			}

			[global::System.ComponentModel.Category("Location"), global::System.ComponentModel.Description("The path of the local cloud part for this drive. A cloud part represents a mounted cloud drive and stores the drive's locally cached data, among other things.")]
			public string CloudPartPath
			{
				get
				{
					return this.driveInfo.CloudPartPath;
				}
			}

			[global::System.ComponentModel.Category("Location"), global::System.ComponentModel.Description("The kernel volume path of the volume that holds the local cloud part for this drive.")]
			public string CloudPartVolumePath
			{
				get
				{
					return this.driveInfo.CloudPartVolumePath;
				}
			}

			[global::System.ComponentModel.Category("Location"), global::System.ComponentModel.Description("The Virtual Disk Service (VDS) volume ID of the volume that holds the local cloud part for this drive.")]
			public Guid CloudPartVolumeId
			{
				get
				{
					return this.driveInfo.CloudPartVolumeId;
				}
			}

			[global::System.ComponentModel.Category("Location"), global::System.ComponentModel.Description("The drive's device number. Every drive is assigned a unique device number when the drive is first seen. This number can change after every reboot.")]
			public uint? StorageDeviceNumber
			{
				get
				{
					return this.driveInfo.StorageDeviceNumber;
				}
			}

			[global::System.ComponentModel.Category("Metadata"), global::System.ComponentModel.Description("The first time that this drive was seen by this system (in UTC).")]
			public DateTime FirstSeenTime
			{
				get
				{
					return this.driveInfo.FirstSeenTime;
				}
			}

			[global::System.ComponentModel.Category("Metadata"), global::System.ComponentModel.Description("Is this drive unmountable due to missing metadata?")]
			public bool IsDestroyed
			{
				get
				{
					return this.driveInfo.IsDestroyed;
				}
			}

			[global::System.ComponentModel.Category("Metadata"), global::System.ComponentModel.Description("Does the provider's data need to be cleaned up due to a recent drive shrink?")]
			public bool NeedsCleanup
			{
				get
				{
					return this.driveInfo.NeedsCleanup;
				}
			}

			[global::System.ComponentModel.Category("Metadata"), global::System.ComponentModel.Description("When was this drive created (in UTC)?")]
			public DateTime? CreatedTime
			{
				get
				{
					return this.driveInfo.CreatedTimeUtc;
				}
			}

			[global::System.ComponentModel.Category("Metadata"), global::System.ComponentModel.Description("The version of StableBit CloudDrive that was used to create this drive, if known.")]
			public string CreatedCloudDriveVersion
			{
				get
				{
					return this.driveInfo.CreatedCloudDriveVersion;
				}
			}

			[global::System.ComponentModel.Category("Mounting"), global::System.ComponentModel.Description("When was this drive last mounted (in UTC)?")]
			public DateTime LastMountedAt
			{
				get
				{
					return this.driveInfo.LastMountedAt;
				}
			}

			[global::System.ComponentModel.Category("Mounting"), global::System.ComponentModel.Description("What is the state of this drive's mounting process?")]
			public global::CloudDriveComm.Info.CloudDriveInfo.MountStates MountState
			{
				get
				{
					return this.driveInfo.MountState;
				}
			}

			[global::System.ComponentModel.Category("Mounting"), global::System.ComponentModel.Description("If the drive is unmountable, what's the reason?")]
			public global::CloudDriveComm.Info.CloudDriveInfo.UnmountableReasons UnmountableReason
			{
				get
				{
					return this.driveInfo.UnmountableReason;
				}
			}

			[global::System.ComponentModel.Category("Encryption"), global::System.ComponentModel.Description("The encryption algorithm used to encrypt this drive's data.")]
			public global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionAlgorithms EncryptionAlgorithm
			{
				get
				{
					return this.driveInfo.EncryptionAlgorithm;
				}
			}

			[global::System.ComponentModel.Category("Encryption"), global::System.ComponentModel.Description("The type of unlocking method used to unlock this drive (i.e. key derivation algorithm).")]
			public global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes EncryptionType
			{
				get
				{
					return this.driveInfo.EncryptionType;
				}
			}

			[global::System.ComponentModel.Category("Encryption"), global::System.ComponentModel.Description("The type of key that is used to unlock this drive (i.e. key expansion algorithm).")]
			public global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.KeyTypes KeyType
			{
				get
				{
					return this.driveInfo.KeyType;
				}
			}

			[global::System.ComponentModel.Category("Validation"), global::System.ComponentModel.Description("The validation algorithm used to validate data integrity, and optionally data authenticity for this drive.")]
			public global::CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.ChecksumAlgorithms ValidationAlgorithm
			{
				get
				{
					return this.driveInfo.ChecksumAlgorithm;
				}
			}

			[global::System.ComponentModel.Category("Unsafe Start"), global::System.ComponentModel.Description("If True, then the previous shut down of this drive was not a clean shut down (e.g. power loss).")]
			public bool UnsafeStart
			{
				get
				{
					return this.driveInfo.UnsafeStart;
				}
			}

			[global::System.ComponentModel.Category("Unsafe Start"), global::System.ComponentModel.Description("Did the cache perform unsafe recovery at last boot time?")]
			public bool UnsafeStartCache
			{
				get
				{
					return this.driveInfo.UnsafeStartCache;
				}
			}

			[global::System.ComponentModel.Category("Unsafe Start"), global::System.ComponentModel.Description("Did the pin map perform unsafe recovery at last boot time?")]
			public bool UnsafeStartPinMap
			{
				get
				{
					return this.driveInfo.UnsafeStartPinMap;
				}
			}

			[global::System.ComponentModel.Category("Unsafe Start"), global::System.ComponentModel.Description("Did the write map perform unsafe recovery at last boot time?")]
			public bool UnsafeStartWriteMap
			{
				get
				{
					return this.driveInfo.UnsafeStartWriteMap;
				}
			}

			[global::System.ComponentModel.Category("Unsafe Start"), global::System.ComponentModel.Description("Is the drive currently performing unsafe recovery?")]
			public bool UnsafeRecovering
			{
				get
				{
					return this.driveInfo.UnsafeRecovering;
				}
			}
		}
	}
}
