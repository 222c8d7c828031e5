/*
 * Presents one cloud drive record from the shared object store to the WPF interface. It turns the
 * record's fields into display text, icons, visibility flags and command-enabled flags, and turns
 * user commands into dialogs or store tasks. Each read takes the store's lock context and first
 * checks that the drive is still in the store; if not, it returns a neutral value such as null,
 * false, Collapsed or Guid.Empty. Command methods copy what they need under the lock, release it,
 * then show a modal dialog or start a named task through TaskExtensions.StartTask. Change
 * notifications come from the store types registered in the constructor and from the lazily
 * created drive status object, and any change in that object re-raises every property here.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using App.Validation2;
using CacheModels;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Cloud.Metrics;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.Tags;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.DataInfo.UserFeedback.Actions;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Dialogs.Caution;
using CoveNative.Extensions;
using CoveNative.Info;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using Placeholders2;

#endregion

namespace CloudDriveUI.DataInfo
{
	/// <summary>
	/// Identity is the drive Uid. Equals compares Uids only when both items are still in the store,
	/// and ToString returns Title. Child data objects for statistics, status, mounting, bandwidth
	/// and unmounting are built on first read and then kept.
	/// </summary>
	public sealed class CloudDriveDataInfo : BaseSpecificItemDataInfo<CloudDriveInfo>, UI.Model.IDrive
	{
		private ProviderDataInfo _provider;
		/// <summary>
		/// Lazily created child wrappers. Each is built on the first access of its property and
		/// reused afterwards.
		/// </summary>
		private DiskStatisticsDataInfo _diskStatistics;
		private DriveStatusDataInfo _driveStatus;
		private CloudDriveStatusInfo _mounting;
		private CloudDriveStatusItem _unmountable;
		private BandwidthDataInfo _bandwidth;
		/// <summary>
		/// Backing field for IsSelected. Only the setter changes it, and the setter raises a
		/// notification only when the value actually differs.
		/// </summary>
		private bool _isSelected;

		public string Title
		{
			get
			{
				Store store = Store;

				// The membership check and the name read happen inside one lock context, so they
				// see the same store state. The same lock-then-check shape repeats in the
				// properties below.
				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						// A detached drive shows a placeholder instead of reading its name from
						// the store.
						return "?";
					}
					return Item.GetName(Store);
				}
			}
		}

		public string SizeText
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					return Str.ToHumanSize(Item.Size, false);
				}
			}
		}

		public string CacheSizeText
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					var cache = new CacheConfiguration(Item);
					// When a total cache size is known, it is shown alone. A total of 0 means the
					// smallest setting and is shown as the minimal label rather than as a size.
					if (cache.TotalCacheSize.HasValue)
					{
						var format = ResourceUI.CloudDrive_LocalCache;
						string arg;
						if (cache.TotalCacheSize.Value != 0)
						{
							arg = Str.ToHumanSize(cache.TotalCacheSize.Value, false);
						}
						else
						{
							arg = ResourceUI.General_Minimal;
						}
						return string.Format(format, arg);
					}
					// Without a total, the read cache size is shown followed by a plus sign,
					// because the full size is open-ended. A read size of 0 shows the minimal
					// label plus "+".
					var arg2 = ResourceUI.CloudDrive_LocalCache;
					string read;
					if (cache.ReadCacheSize != 0)
					{
						read = Str.ToHumanSize(cache.ReadCacheSize, false);
					}
					else
					{
						read = ResourceUI.General_Minimal;
					}
					return string.Format(arg2, read + "+");
				}
			}
		}

		public override string Key
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						// A detached drive gets a new random Guid string on every read. Its key
						// therefore never equals any other item's key, nor its own earlier key.
						return Guid.NewGuid().ToString();
					}
					return Item.Uid.ToString();
				}
			}
		}

		public string MetricsCloudObjectId
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					// Falls back to the all-zero Guid string when the drive is detached or has no
					// CloudDriveMetrics child. Otherwise the first metrics object supplies the
					// cloud object id for this drive.
					if (!Store.IsInStore(Item))
					{
						return Guid.Empty.ToString();
					}
					var metrics = Store.GetObjects<CloudDriveMetrics>(Item).FirstOrDefault();
					if (metrics == null)
					{
						return Guid.Empty.ToString();
					}
					return metrics.GetCloudObjectId(Item).ToString();
				}
			}
		}

		public ProviderDataInfo Provider
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					// Returns the cached wrapper when one exists. Otherwise a new ProviderDataInfo
					// is built on each call from the ProviderInfo whose ProviderUid matches the
					// drive.
					if (_provider != null)
					{
						return _provider;
					}
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					// SingleOrDefault throws if two providers in the store share the uid, and
					// yields null when none matches.
					var info = Store.GetObjects<ProviderInfo>(false).SingleOrDefault(a => a.ProviderUid == Item.ProviderUid);
					if (info != null)
					{
						return new ProviderDataInfo(info, new NewDriveDataInfo());
					}
					return null;
				}
			}
		}

		public string ProviderToolTip
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					// The tip combines the provider name, the drive's credential name and the
					// provider description on two lines. It is null when no matching provider
					// exists.
					if (Store.IsInStore(Item) && Provider != null)
					{
						return $"{Provider.Name} - {Item.CredentialName}\r\n{Provider.Description}";
					}
					return null;
				}
			}
		}

		public ImageSource LockSource
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					// One encryption type gets lock_bw_tag.png and every other type gets
					// lock_tag.png. LockVisibility hides the lock for that same type and for None.
					if (Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.Obfuscate)
					{
						return Main.GetImageSource("lock_bw_tag.png");
					}
					return Main.GetImageSource("lock_tag.png");
				}
			}
		}

		public Visibility LockVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return Visibility.Collapsed;
					}
					// The lock is shown only for the remaining encryption types, such as Key and
					// Passphrase, which PromptUnlock handles.
					if (Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.None || Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.Obfuscate)
					{
						return Visibility.Collapsed;
					}
					return Visibility.Visible;
				}
			}
		}

		public string LockToolTip
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					// When the drive has no KeyBlob child, the description is built as if the key
					// is not persisted.
					var kb = Store.GetFirstObject<KeyBlob>(Item);
					return Item.GetEncryptionDescriptionText(kb?.ShouldPersist ?? false);
				}
			}
		}

		public string SizeToolTip
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					// The chunk count is the size divided by the chunk size, rounded up: a 10 MB
					// drive with 4 MB chunks gives 2 whole chunks plus 1 for the 2 MB remainder,
					// so 3. A cache size hint of zero shows the Off label, and only one encryption
					// type adds an extra line.
					return string.Format(ResourceUI.CloudDrive_SizeTooltip, Str.ToHumanSize(Item.ChunkSize, false), new decimal(Item.Size / Item.ChunkSize) + ((Item.Size % Item.ChunkSize > 0) ? 1m : 0m), Item.GetValidationText(), (Item.ChunkCacheSizeHint != 0) ? Str.ToHumanSize(Item.ChunkCacheSizeHint, false) : ResourceUI.General_Off, (Item.EncryptionType != ProviderMetadataBase.EncryptionTypes.Obfuscate) ? "" : "\r\nData is obfuscated using AES 128-bit CBC.");
				}
			}
		}

		public string CacheSizeToolTip
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					// Only drives with a cache volume id get a tip. The volume is found among
					// BasicVolumeInfo objects by matching its VolumeProperties id, and the tip is
					// null when none matches.
					if (Store.IsInStore(Item) && Item.CloudPartVolumeId != Guid.Empty)
					{
						var volume = Store.GetObjects<BasicVolumeInfo>(true).FirstOrDefault(a => a.Value.VolumeProperties.id == Item.CloudPartVolumeId);
						if (volume == null)
						{
							return null;
						}
						var cache = new CacheConfiguration(Item);
						// A write cache size without a value is shown as the infinity sign. The
						// free space shown belongs to the cache volume, not to the drive.
						return string.Format(ResourceUI.CloudDrive_CacheSizeTooltip, volume.GetName(Store), cache.CacheTypeText, Str.ToHumanSize(cache.ReadCacheSize, false), cache.WriteCacheSize.HasValue ? Str.ToHumanSize(cache.WriteCacheSize.GetValueOrDefault(), false) : "∞", Str.ToHumanSize(volume.Value.FreeSpace, false), Item.CacheChunkCount);
					}
					return null;
				}
			}
		}

		public Visibility PreReleaseTagVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return Visibility.Collapsed;
					}
					// The pre-release tag appears when the drive records no creating version, and
					// an empty string counts as none.
					if (string.IsNullOrEmpty(Item.CreatedCloudDriveVersion))
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}
		}

		public Visibility CautionTagVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return Visibility.Collapsed;
					}
					var provider = Item.GetProvider(Store);
					if (provider == null)
					{
						return Visibility.Collapsed;
					}
					var cautions = Store.GetObjects<NoCaution>(false);
					// Visible only when the provider uid equals this fixed Guid and no NoCaution
					// object carries the matching caution Tag. The NoCaution watch in the
					// constructor refreshes this property when such objects change.
					if (provider.ProviderUid == Guid.Parse("{A2DABD1B-FE67-43B3-BCB4-B0ACC20AF7B1}") && !cautions.Any(a => a.Tag == GoogleDrive1.Tag))
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}
		}

		public Action CautionTagAction
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return null;
					}
					var provider = Item.GetProvider(Store);
					if (provider == null)
					{
						return null;
					}
					// Unlike the visibility check, the action is offered for that provider whether
					// or not a NoCaution record exists.
					if (provider.ProviderUid == Guid.Parse("{A2DABD1B-FE67-43B3-BCB4-B0ACC20AF7B1}"))
					{
						return GoogleDrive1.ShowCautionDialog;
					}
					return null;
				}
			}
		}

		public bool IsDriveLetterAssigned
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					var volumes = Item.GetBasicVolumes(Store);
					if (volumes != null && volumes.Any())
					{
						// A drive letter counts as assigned when any access path of any volume is
						// a root directory. A drive with no volumes reports false.
						return volumes.Any(v => v.AccessPaths.Any(p => p.sAccessPath.IsRootDirectory()));
					}
					return false;
				}
			}
		}

		public bool DriveLetterIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					var volumes = Item.GetBasicVolumes(Store);
					if (volumes != null && volumes.Any())
					{
						// When volumes exist, the toggle follows the status object's general
						// task-run flag.
						return DriveStatus.TaskRunIsEnabled;
					}
					return false;
				}
			}
		}

		public Visibility DriveLetterToggleVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						// Unlike the other visibility checks here, a detached drive leaves the
						// toggle visible. An attached drive with no volumes hides it.
						return Visibility.Visible;
					}
					var volumes = Item.GetBasicVolumes(Store);
					if (volumes != null && volumes.Any())
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}
		}

		public bool IsDataDuplicationEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					// Duplication counts as on only when more than one copy of each chunk is kept,
					// so a count of 0 or 1 means off.
					return Item.ChunkDuplicationCount > 1;
				}
			}
		}

		public bool DataDuplicationToggleIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.TaskRunIsEnabled;
				}
			}
		}

		public Visibility DataDuplicationVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return Visibility.Collapsed;
					}
					// A drive that already duplicates shows the setting. Otherwise it is shown
					// only when the checksum algorithm is neither None nor SHA1 and the matching
					// provider reports SupportsDataDuplication. A missing provider hides it.
					if (Item.ChunkDuplicationCount > 1)
					{
						return Visibility.Visible;
					}
					if (!(Item.ChecksumAlgorithm == ProviderMetadataBase.ChecksumAlgorithms.None || Item.ChecksumAlgorithm == ProviderMetadataBase.ChecksumAlgorithms.SHA1))
					{
						var provider = Store.GetObjects<ProviderInfo>(false).SingleOrDefault(a => a.ProviderUid == Item.ProviderUid);
						if (provider == null)
						{
							return Visibility.Collapsed;
						}
						if (provider.SupportsDataDuplication)
						{
							return Visibility.Visible;
						}
						return Visibility.Collapsed;
					}
					return Visibility.Collapsed;
				}
			}
		}

		public bool IsReadOnly
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return Item.IsReadOnly;
				}
			}
		}

		public bool UploadVerificationIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					// The option can be changed only when a provider record exists and that
					// provider does not force upload verification. A provider that forces it
					// disables the control.
					if (Store.IsInStore(Item) && Provider?.Item != null)
					{
						return !Item.IsNoProvider && !Provider.Item.ForceUploadVerification;
					}
					return false;
				}
			}
		}

		public DiskStatisticsDataInfo DiskStatistics
		{
			get
			{
				// The statistics wrapper is created only while the drive is in the store. A
				// detached drive returns null and leaves the field empty, so a later read can try
				// again.
				if (_diskStatistics == null)
				{
					Store store = Store;

					using (store.UsingLockContext())
					{
						if (!Store.IsInStore(Item))
						{
							return null;
						}
						_diskStatistics = new DiskStatisticsDataInfo(Item);
					}
				}
				return _diskStatistics;
			}
		}

		private DriveStatusDataInfo DriveStatusValue
		{
			get
			{
				return _driveStatus;
			}
			// The setter is synchronized on this instance, so one caller's unsubscribe, assign and
			// subscribe steps are not interleaved with another's.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The handler moves from the old status object to the new one, so only the current
				// instance can raise changes here.
				PropertyChangedEventHandler handler = OnDriveStatusChanged;
				if (_driveStatus != null)
				{
					_driveStatus.PropertyChanged -= handler;
				}
				_driveStatus = value;
				if (_driveStatus != null)
				{
					_driveStatus.PropertyChanged += handler;
				}
			}
		}

		public DriveStatusDataInfo DriveStatus
		{
			get
			{
				// Created on first read. This getter neither takes the store lock nor checks that
				// the drive is still in the store.
				if (DriveStatusValue == null)
				{
					DriveStatusValue = new DriveStatusDataInfo(Item);
				}
				return DriveStatusValue;
			}
		}

		public CloudDriveStatusInfo Mounting
		{
			get
			{
				if (_mounting == null)
				{
					// Built once from the item at first read, like Bandwidth below. Neither checks
					// store membership.
					_mounting = new CloudDriveStatusInfo(Item);
				}
				return _mounting;
			}
		}

		public CloudDriveStatusItem Unmountable
		{
			get
			{
				if (_unmountable == null)
				{
					// Unlike the other children, this one is built from this wrapper rather than
					// from the item.
					_unmountable = new CloudDriveStatusItem(this);
				}
				return _unmountable;
			}
		}

		public BandwidthDataInfo Bandwidth
		{
			get
			{
				if (_bandwidth == null)
				{
					_bandwidth = new BandwidthDataInfo(Item);
				}
				return _bandwidth;
			}
		}

		public bool ReadOnlyIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					// Like most command flags below, this needs a provider and the status object's
					// general task-run flag. CleanupIsEnabled uses the background-task flag
					// instead, and UnmountIsEnabled the root-task flag.
					return !Item.IsNoProvider && DriveStatus.TaskRunIsEnabled;
				}
			}
		}

		public bool CleanupIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.BackgroundTaskRunIsEnabled;
				}
			}
		}

		public bool UnmountIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.RootTaskRunIsEnabled;
				}
			}
		}

		public bool SetCacheSizeIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.TaskRunIsEnabled;
				}
			}
		}

		public bool ReauthorizeIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.TaskRunIsEnabled;
				}
			}
		}

		public bool ResizeIsEnabled
		{
			get
			{
				Store store = Store;

				bool result;
				using (store.UsingLockContext())
				{
					// Resizing also requires the drive to be writable.
					result = (Store.IsInStore(Item) && !Item.IsNoProvider && !Item.IsReadOnly && DriveStatus.TaskRunIsEnabled);
				}
				return result;
			}
		}

		public bool ClearCacheIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider && DriveStatus.TaskRunIsEnabled;
				}
			}
		}

		public bool PinningIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					// Pinning and I/O performance need only a provider, not any task-run flag.
					return !Item.IsNoProvider;
				}
			}
		}

		public bool IoPerformanceIsEnabled
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					return !Item.IsNoProvider;
				}
			}
		}

		public Visibility RemountVisibility
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return Visibility.Collapsed;
					}
					// Remount is offered only for drives with no provider, which is the case where
					// most other commands are disabled.
					if (Item.IsNoProvider)
					{
						return Visibility.Visible;
					}
					return Visibility.Collapsed;
				}
			}
		}

		public bool PinMetadata
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					CloudDriveOptions options;
					// Missing options read as false. The same holds for PinDirectories and
					// UploadVerification.
					if ((options = (Store.GetFirstObject<CloudDriveOptions>(Item))) == null)
					{
						return false;
					}
					return options.PinMetadata;
				}
			}
			set
			{
				CloudDriveOptions fullOptions;
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return;
					}
					// The options object is fetched under the lock, but the lock is released
					// before the flag is changed and sent with SetDiskOptions. The remote call
					// therefore does not run inside the lock.
					fullOptions = Store.GetFirstObject<CloudDriveOptions>(Item);
					if (fullOptions == null)
					{
						return;
					}
				}
				fullOptions.PinMetadata = value;
				try
				{
					Comm1.Create().SetDiskOptions(Item.Uid, fullOptions);
				}
				catch (Exception ex)
				{
					// A failed save shows an error dialog instead of throwing out of the setter. A
					// binding that sets this value sees no exception, and the getter keeps reading
					// the store.
					MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
				}
			}
		}

		public bool PinDirectories
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					CloudDriveOptions options;
					if ((options = (Store.GetFirstObject<CloudDriveOptions>(Item))) == null)
					{
						return false;
					}
					return options.PinDirectories;
				}
			}
			set
			{
				CloudDriveOptions fullOptions;
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return;
					}
					fullOptions = Store.GetFirstObject<CloudDriveOptions>(Item);
					if (fullOptions == null)
					{
						return;
					}
				}
				fullOptions.PinDirectories = value;
				try
				{
					Comm1.Create().SetDiskOptions(Item.Uid, fullOptions);
				}
				catch (Exception ex)
				{
					MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
				}
			}
		}

		public bool UploadVerification
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return false;
					}
					CloudDriveOptions options;
					if ((options = (Store.GetFirstObject<CloudDriveOptions>(Item))) == null)
					{
						return false;
					}
					// This setting maps to the I/O manager's write verification option.
					return options.IoManagerWriteVerification;
				}
			}
			set
			{
				CloudDriveOptions fullOptions;
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return;
					}
					fullOptions = Store.GetFirstObject<CloudDriveOptions>(Item);
					if (fullOptions == null)
					{
						return;
					}
				}
				fullOptions.IoManagerWriteVerification = value;
				try
				{
					Comm1.Create().SetDiskOptions(Item.Uid, fullOptions);
				}
				catch (Exception ex)
				{
					MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
				}
			}
		}

		public Guid? Uid
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						// A detached drive reports Guid.Empty rather than null, even though the
						// type is nullable.
						return Guid.Empty;
					}
					return Item.Uid;
				}
			}
		}

		public bool IsAutoSelectable => true;

		public DateTime AutoSelectTimestamp
		{
			get
			{
				Store store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						// Detached drives report the earliest possible time, so by this timestamp
						// they are the oldest.
						return DateTime.MinValue;
					}
					return Item.LastMountedAt;
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (value != _isSelected)
				{
					_isSelected = value;
					// Raised only on a real change, so setting the same value again stays silent.
					RaiseChanged(new string[1]
					{
						"IsSelected"
					});
				}
			}
		}

		public CloudDriveDataInfo(CloudDriveInfo CloudDrive)
			: base(Main.Store, CloudDrive)
		{
			// Store changes to these object types make this wrapper raise property changes. The
			// child watches cover objects attached to this drive, and the overloads that take a
			// string pass the name of the property that depends on that type.
			RegisterWatchType<CloudDriveInfo>();
			RegisterWatchType<BasicDiskInfo>();
			RegisterWatchType<UnallocatedDiskInfo>();
			RegisterWatchType<BasicVolumeInfo>();
			RegisterChildWatchType<CloudDriveOptions>();
			RegisterChildWatchType<CloudDriveMetrics>("MetricsCloudObjectId");
			base.NoFilter = true;
			CoalescePropertyChanges = true;
			RegisterWatchType<NoCaution>("CautionTagVisibility");
			RequireMarshalToUiThread = true;
		}

		private void OnDriveStatusChanged(object sender, PropertyChangedEventArgs e)
		{
			// Many enabled flags read DriveStatus, so any status change refreshes every property
			// instead of tracking which ones depend on it.
			RaiseChangedAll();
		}

		public override bool Equals(object obj)
		{
			Store store = Store;

			using (store.UsingLockContext())
			{
				CloudDriveDataInfo info;
				if ((info = (obj as CloudDriveDataInfo)) == null)
				{
					return false;
				}
				// Two wrappers are equal only when both items are still in the store and share a
				// Uid. A detached item is never equal to anything, including itself.
				if (Store.IsInStore(Item) && Store.IsInStore(info.Item))
				{
					return Item.Uid == info.Item.Uid;
				}
				return false;
			}
		}

		public void Unmount()
		{
			ProviderInfo provider;
			ulong uploadBytesRemaining = 0uL;
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item) || Item == null)
				{
					return;
				}
				driveId = Store.GetObjectId(Item);
				var diskStatistics = Store.GetFirstObject<DiskStatisticsInfo>(Item);
				var ioManagerStatistics = Store.GetFirstObject<IoManagerStatisticsInfo>(Item);
				if (diskStatistics == null)
				{
					return;
				}
				// Bytes still to upload are the allocated write map minus the bytes already
				// written: 1000 allocated and 400 written leave 600. If more was written than
				// allocated, the value stays 0, which also keeps the checked subtraction from
				// overflowing.
				if (ioManagerStatistics != null && ioManagerStatistics.WrittenBytes <= diskStatistics.WriteMapAllocated)
				{
					uploadBytesRemaining = checked(diskStatistics.WriteMapAllocated - ioManagerStatistics.WrittenBytes);
				}
				provider = Store.GetObjects<ProviderInfo>(false).FirstOrDefault(a => a.ProviderUid == Item.ProviderUid);
			}
			// The dialog opens after the lock is released. The provider may be null when none
			// matches the drive.
			UnmountDialog.ShowUnmountDialog(driveId, uploadBytesRemaining, provider);
		}

		public void Reauthorize()
		{
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				driveId = Item.Uid;
			}
			// Only the Uid is captured under the lock, and the action runs outside it.
			new ReauthorizeAction(driveId).PerformAction();
		}

		public void Resize()
		{
			CloudDriveInfo cloudDrive;
			Guid driveId;
			var data = new MountSettings();
			Store store = Store;

			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				cloudDrive = Item;
				driveId = Store.GetObjectId(Item);
				data.MountedDriveName = Item.GetName(Store);
				var diskStatistics = Store.GetFirstObject<DiskStatisticsInfo>(Item);
				// A drive without disk statistics shows no resize flow at all.
				if (diskStatistics == null)
				{
					return;
				}
			}
			var sizeInfo = new ShrinkSizeController();
			// The shrink controller must confirm first. A refusal ends the flow before the resize
			// window opens.
			if (sizeInfo.ConfirmShrink(driveId))
			{
				data.CloudDrive = cloudDrive;
				data.ShrinkSize = sizeInfo.ShrinkSize;
				ResizeWindow val = new ResizeWindow(new ResizeLogic(data));
				if (MainWindow.Instance != null)
				{
					val.Owner = MainWindow.Instance;
				}
				bool? result = val.ShowDialog();
				if (result.HasValue && result.Value)
				{
					// The store is read again after the modal window closes, because the drive may
					// have left it while the window was open. The task starts only if the drive is
					// still there.
					store = Store;

					using (store.UsingLockContext())
					{
						cloudDrive = Item;
						if (!Store.IsInStore(cloudDrive))
						{
							return;
						}
						ResizeTaskState state = val.Logic.GetState().TaskState;
						// The task state chosen in the window is started as a Resize task on the
						// drive, and Main.UpdateStore(false) is called after the lock is released.
						TaskExtensions.StartTask(cloudDrive, Store, "Resize", state, false, new IStorable[] { cloudDrive });
					}
					Main.UpdateStore(false);
				}
			}
		}

		public void Destroy()
		{
			Store store = Store;

			Guid cloudPartUid;
			string cloudPartName;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				cloudPartUid = Item.Uid;
				cloudPartName = Item.GetName(Store);
			}
			// Destroy only builds the task details and hands them to the destroy dialog; no task
			// is started here.
			var details = new DestroyTaskState
			{
				CloudPartUid = cloudPartUid,
				DriveName = cloudPartName
			};
			DestroyDialogs.ShowDestroyDialog(details);
		}

		public void ClearCache()
		{
			Store store = Store;

			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				var info = Item;
				// Clearing the cache keeps pinned metadata. Unlike SetCacheSize, it starts its
				// task without a dialog and without a following UpdateStore call.
				var e = new ClearCacheTaskState
				{
					UnpinMetadata = false,
					DriveName = info.GetName(Store)
				};
				TaskExtensions.StartTask(info, Store, "ClearCache", e, false, new IStorable[] { info });
			}
		}

		public void SetCacheSize()
		{
			var data = new MountedDriveModel();
			Store store = Store;

			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				data.MountedDriveName = Item.GetName(Store);
				data.CloudDrive = Item;
			}
			// The window works from the drive name and record taken under the lock. The
			// SetCacheSize task starts only when the dialog returns true and the drive is still
			// present.
			SetCacheSizeWindow val = new SetCacheSizeWindow(new SetCacheSizeLogic(data));
			if (MainWindow.Instance != null)
			{
				val.Owner = MainWindow.Instance;
			}
			bool? result = val.ShowDialog();
			if (result.HasValue && result.Value)
			{
				store = Store;

				using (store.UsingLockContext())
				{
					if (!Store.IsInStore(Item))
					{
						return;
					}
					TaskExtensions.StartTask(Item, Store, "SetCacheSize", val.Logic.GetState().TaskState, false, new IStorable[] { Item });
				}
			}
		}

		public void Cleanup()
		{
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				driveId = Store.GetObjectId(Item);
			}
			DriveDismisser.Cleanup(driveId);
		}

		internal void SetReadOnly()
		{
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				// These commands pass the store's object id for the drive, while Reauthorize,
				// Destroy and the unlock paths pass Item.Uid.
				driveId = Store.GetObjectId(Item);
			}
			ReadOnlyDialogs.ChangeReadOnly(driveId, null, false);
		}

		internal void SetDriveLetterEnabled()
		{
			bool noneHasRootAccessPath;
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				driveId = Store.GetObjectId(Item);
				var volumes = Item.GetBasicVolumes(Store);
				if (volumes == null || !volumes.Any())
				{
					return;
				}
				// True when no volume has a root access path. The dialog is told whether the drive
				// currently lacks a letter; a drive with no volumes gets no dialog.
				noneHasRootAccessPath = volumes.All(v => !v.AccessPaths.Any(p => p.sAccessPath.IsRootDirectory()));
			}
			DriveLetterDialogs.ChangeDriveLetter(driveId, noneHasRootAccessPath, false);
		}

		internal void SetDataDuplication()
		{
			Store store = Store;

			Guid driveId;
			bool duplicate;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				driveId = Store.GetObjectId(Item);
				// The dialog receives the state to switch to. A count of 1 or less yields true,
				// meaning turn duplication on, and a count of 2 yields false.
				duplicate = Item.ChunkDuplicationCount <= 1;
			}
			DataDuplicationDialogs.ChangeDataDuplication(driveId, duplicate);
		}

		internal void Remount()
		{
			Store store = Store;

			Guid driveId;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				driveId = Store.GetObjectId(Item);
			}
			ReconnectPrompt.ShowReconnectDialog(driveId);
		}

		public void PromptUnlock()
		{
			Store store = Store;

			ProviderMetadataBase.EncryptionTypes type;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				type = Item.EncryptionType;
			}
			// Key drives open the key window below and passphrase drives open the passphrase
			// window. Any other type, None included, throws.
			if (type != ProviderMetadataBase.EncryptionTypes.Key)
			{
				if (type == ProviderMetadataBase.EncryptionTypes.Passphrase)
				{
					EnterPassphraseWindow enterPassphrase = new EnterPassphraseWindow();
					DriveIdentity state2 = new DriveIdentity
					{
						DriveName = Item.Name,
						DriveUid = Item.Uid
					};
					EnterPassphraseLogic enterPassphrase2 = new EnterPassphraseLogic(state2);
					// The window's own logic object copies its starting state from a fresh logic
					// built with the drive's name and Uid.
					enterPassphrase.Logic.CopyFrom(enterPassphrase2);
					if (MainWindow.Instance != null)
					{
						enterPassphrase.Owner = MainWindow.Instance;
					}
					bool? val = enterPassphrase.ShowDialog();
					if (val.HasValue && val.Value)
					{
						// On confirmation, the passphrase and the auto-unlock choice become the
						// unlock task's details. Cancelling does nothing.
						EnterPassphraseLogic.EnterPassphraseState state = enterPassphrase.Logic.GetState();
						UnlockTaskState details2 = new UnlockTaskState
						{
							CloudDriveUid = Item.Uid,
							Passphrase = state.Passphrase,
							SaveEncryptionKey = state.AutoUnlock,
							DriveName = Item.GetName(Store)
						};
						StartUnlock(details2);
					}
					return;
				}
				throw new Exception("Unknown encryption type.");
			}
			EnterKeyWindow form = new EnterKeyWindow();
			EnterKeyLogic enterKey = new EnterKeyLogic(new DriveRecord
			{
				DriveName = Item.Name,
				DriveUid = Item.Uid
			});
			form.Logic.CopyFrom(enterKey);
			if (MainWindow.Instance != null)
			{
				form.Owner = MainWindow.Instance;
			}
			bool? val2 = form.ShowDialog();
			if (val2.HasValue && val2.Value)
			{
				// Same flow as the passphrase branch, except that the entered key takes the
				// passphrase's place.
				EnterKeyLogic.EnterKeyState state3 = form.Logic.GetState();
				UnlockTaskState details = new UnlockTaskState
				{
					CloudDriveUid = Item.Uid,
					Key = state3.Key,
					SaveEncryptionKey = state3.AutoUnlock,
					DriveName = Item.GetName(Store)
				};
				StartUnlock(details);
			}
		}

		private void StartUnlock(UnlockTaskState details)
		{
			Store store = Store;

			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				CloudDrivesInfo daemon;
				// The unlock task runs on the single CloudDrivesInfo object rather than on the
				// drive, with both passed as related items. If there is none, nothing starts, and
				// SingleOrDefault throws if there is more than one.
				if ((daemon = (Store.GetObjects<CloudDrivesInfo>(false).SingleOrDefault())) == null)
				{
					return;
				}
				TaskExtensions.StartTask(daemon, Store, "Unlock", details, false, new IStorable[] { Item, daemon });
			}
			// Called only after the lock is released and a task has been started.
			Main.UpdateStore(false);
		}

		public void RetryMount()
		{
			Store store = Store;

			Guid cloudDriveUid;
			string cloudDriveName;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				cloudDriveUid = Item.Uid;
				cloudDriveName = Item.GetName(Store);
				// Follows the same pattern as StartUnlock. The task targets the single
				// CloudDrivesInfo object and names the drive by Uid and display name.
				var daemon = Store.GetObjects<CloudDrivesInfo>(false).SingleOrDefault();
				if (daemon == null)
				{
					return;
				}
				TaskExtensions.StartTask(daemon, Store, "RetryMount", new RetryMountTaskState
				{
					CloudDriveUid = cloudDriveUid,
					DriveName = cloudDriveName
				}, false, new IStorable[] { Item, daemon });
			}
			Main.UpdateStore(false);
		}

		public void ReauthorizeMount()
		{
			Store store = Store;

			Guid cloudDriveUid;
			using (store.UsingLockContext())
			{
				if (!Store.IsInStore(Item))
				{
					return;
				}
				cloudDriveUid = Item.Uid;
			}
			// Uses ReauthorizeMountAction, which is a different action from the ReauthorizeAction
			// that Reauthorize uses.
			new ReauthorizeMountAction(cloudDriveUid).PerformAction();
		}

		public override string ToString()
		{
			// Title takes the store lock itself, so a detached drive prints as "?".
			return Title;
		}
	}
}
