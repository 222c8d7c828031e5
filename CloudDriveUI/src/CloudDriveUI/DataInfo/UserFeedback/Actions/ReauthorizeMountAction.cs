/*
 * Lets the user sign in again for a cloud drive and then runs a ReauthorizeMount task with the new
 * credentials. PerformAction gathers the drive collection, the drive, its name and its provider
 * under the store lock, and creates a task target over the collection and drive there too. It then
 * builds a login provider, shows the Login window modally and, only on a true result, serializes
 * the login secret into a ReauthorizeMountTaskState and awaits the task. IsEnabled follows
 * RootTaskRunIsEnabled of a RootTasksDataInfo for the drive, with its changes forwarded through
 * OnChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CoveUtil.OmniStore;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI;
using CloudDriveUI.DataInfo.UserFeedback;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Providers.Login;
using LoginProviderFactory;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions
{
    internal sealed class ReauthorizeMountAction : ActionBase
    {

        private System.Guid CloudDriveUid;
        public override bool IsEnabled
        {
            get
            {
                return _RootTasks.RootTaskRunIsEnabled;
            }
        }

        public override string ActionName
        {
            get
            {
                return "Reauthorize...";
            }
        }

        /// <summary>
        /// Declared async void so it can await the task while keeping the base signature; the
        /// caller gets control back at the first await.
        /// </summary>
        public override async void PerformAction()
        {
            // Get the drive
            CloudDriveInfo CD;
            ProviderInfo Provider;
            string DriveName;
            TaskExtensions.TaskTarget<CloudDrivesInfo> TaskDataInfo;
            LoginProviderBase LoginProvider = null;

            using (Main.Store.UsingLockContext())
            {
                // Any missing piece (the drive collection, the drive or its provider) ends the
                // action without a message.
                var CDs = Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                if (CDs is null)
                {
                    return;
                }

                CD = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == CloudDriveUid);
                if (CD is null)
                {
                    return;
                }

                DriveName = CD.GetName(Main.Store);

                // Look for the provider that's associated with this disk
                Provider = Main.Store.GetObjects<ProviderInfo>().SingleOrDefault(P => P.ProviderUid == CD.ProviderUid);
                if (Provider is null)
                {
                    return;
                }

                // The task target is created inside the lock from the same CDs and CD read in this
                // block.
                TaskDataInfo = CDs.CreateTaskTarget(Main.Store, new IStorable[] { CDs, CD });
            }

            LoginProvider = LoginProviderFactory2.CreateProvider(Provider);
            if (LoginProvider is null)
            {
                return;
            }

            var Window = new Login(CD, LoginProvider, true)
            {
                Title = string.Format(ResourceUI.Login_ConnectTo, Provider.Name)
            };
            // Owner is set only when a main window exists, so the dialog can still open without
            // one.
            if (UI.MainWindow.Instance is not null)
            {
                Window.Owner = UI.MainWindow.Instance;
            }

            var Result = Window.ShowDialog();
            // A null result or false both mean cancel; only true continues to the task.
            if (!Result.HasValue || Result == false)
            {
                return;
            }

            var TaskState = new ReauthorizeMountTaskState()
            {
                CloudDriveUid = CloudDriveUid,
                ProviderSecretText = Window.LoginResult.Secret.Serialize(),
                DriveName = DriveName,
                ProviderName = Provider.Name
            };

            try
            {
                await TaskDataInfo.RunTaskWithoutProgress(Main.Store, "ReauthorizeMount", TaskState);
            }
            catch (Exception ex)
            {
                // The task error is shown, then execution falls through so the store is refreshed
                // whether the task succeeded or failed.
                MessageDialogs.ShowError(string.Format(ResourceUI.Login_ErrorConnectingTo, LoginProvider.Provider.Name), ex);
            }

            Main.UpdateStore();
        }

        private RootTasksDataInfo _RootTasks;
        private RootTasksDataInfo _RootTasks_
        {
            get
            {
                return _RootTasks;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new PropertyChangedEventHandler(RootTasks_PropertyChanged);
                if (_RootTasks is not null)
                {
                    _RootTasks.PropertyChanged -= eventHandler;
                }

                _RootTasks = value;
                if (_RootTasks is not null)
                {
                    _RootTasks.PropertyChanged += eventHandler;
                }
            }
        }

        public ReauthorizeMountAction(System.Guid CloudDriveUid)
        {
            this.CloudDriveUid = CloudDriveUid;
            _RootTasks_ = new(CloudDriveUid);
        }

        private void RootTasks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }
    }
}
