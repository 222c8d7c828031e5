/*
 * Shows a one-time window after the first cloud drive is created. It checks the store's
 * LifetimeStatistics item when constructed, on each property change, and when the service becomes
 * Ready. On a local connection, with exactly one drive created, at most one found and the message
 * not yet shown, it marks the message shown. If the store then holds exactly one drive, it queues
 * a modal window for that drive on the dispatcher queue.
 */
using CloudDriveComm.Info;
using CloudDriveUI.UI;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using CoveUtil.OmniStore.Accessors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudDriveUI.DataInfo.Spawners
{
	public sealed class FirstDriveCreatedSpawner : BaseItemDataInfo<LifetimeStatistics>
	{
		public FirstDriveCreatedSpawner()
			: base(Main.Store)
		{
			CheckFirstDriveCreated();
			Main.ServiceStateChangedWeak += new EventHandler<Main.ServiceStateChangedEventArgs>(Main_ServiceStateChangedWeak);
		}

		protected override bool OnPropertyChanged(string propertyName)
		{
			CheckFirstDriveCreated();
			return base.OnPropertyChanged(propertyName);
		}

		private void Main_ServiceStateChangedWeak(object sender, Main.ServiceStateChangedEventArgs e)
		{
			if (e.NewServiceState == CloudDriveComm.Comm.ServiceStates.Ready)
			{
				CheckFirstDriveCreated();
			}
		}

		private void CheckFirstDriveCreated()
		{
			Store store = base.Store;
			// The check and the setting flag update happen inside the store lock context; the
			// window itself runs later from the queue.
			using (DisposableContext lockContext = store.UsingLockContext((Guid?)null, (TimeSpan?)null))
			{
				if (Item == null)
				{
					return;
				}
				if (Main.Computers.IsRemote)
				{
					return;
				}
				// Example: DrivesCreated 1 and DrivesFound 0 passes. DrivesCreated 2, or
				// DrivesFound 2, never does.
				bool flag = Item.DrivesCreated == 1L && Item.DrivesFound <= 1L && !Settings.Main.Item.Spawners_FirstCloudDriveMessageShown;
				if (flag)
				{
					// The flag is set before the drive count check, so if the store does not hold
					// exactly one drive, the message is not offered again.
					Settings.Main.Item.Spawners_FirstCloudDriveMessageShown = true;
					IList<CloudDriveInfo> drives = Main.Store.GetObjects<CloudDriveInfo>(false);
					if (drives.Count != 1)
					{
						return;
					}
					Main.DispatcherQueue.Enqueue("FirstDriveCreatedSpawner", new UpdateCallback(delegate
					{
						FirstDriveCreatedWindow window = new FirstDriveCreatedWindow();
						window.Owner = MainWindow.Instance;
						window.DataContext = new CloudDriveDataInfo(drives.First());
						window.ShowDialog();
					}), new object[0]);
				}
			}
		}
	}
}
