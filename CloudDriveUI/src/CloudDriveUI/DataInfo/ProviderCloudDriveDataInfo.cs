/*
 * Wraps one ProviderCloudDriveInfo from the shared store for display, and offers attach and delete
 * commands for that drive. Every getter takes the store lock and first checks that the item is
 * still in the store, returning a placeholder when it is not. Attach reads the parent credential
 * and provider under the lock, then releases it before showing any dialog. On success it starts a
 * "CreateCloudPart" task on the single CloudDrivesInfo and refreshes the store. Delete fills a
 * delete task state under the lock and passes it, with the current attachment, to a dialog.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderMetadata;
using CoveUtil.OmniStore;
using CoveUtil.DataInfo;

namespace CloudDriveUI.DataInfo
{
    /// <summary>
    /// The drive record is held as Item by the base class and always read through Store under its
    /// lock context.
    /// </summary>
    public sealed class ProviderCloudDriveDataInfo : BaseSpecificItemDataInfo<ProviderCloudDriveInfo>
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through NewDrive.
        /// </summary>
        private NewDriveDataInfo NewDriveValue;
        /// <summary>
        /// Plain backing storage for IsExpanded; the setter raises no change notification.
        /// </summary>
        private bool _IsExpanded;

        public string Name
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    // The item may have been removed from the store since this wrapper was built,
                    // so "?" is shown instead of reading stale data.
                    if (!this.Store.IsInStore(this.Item)) return "?";
                    if (this.Item.IsDestroyed) return My.Resources.ResourceUI.ProviderCloudDrive_DestroyedDrive;

                    // Label priority is the drive name, then the attached computer's name, then
                    // the size alone. For example, a drive named "Backup" gives "Backup (<size>)",
                    // and an unnamed drive attached to "PC1" gives "PC1 (<size>)".
                    if (this.Item.Name != "") return this.Item.Name + " (" + CoveUtil.Str.ToHumanSize(this.Item.Size) + ")";
                    else if (this.Item.Attachment != null && this.Item.Attachment.ComputerName != "") return this.Item.Attachment.ComputerName + " (" + CoveUtil.Str.ToHumanSize(this.Item.Size) + ")";
                    return CoveUtil.Str.ToHumanSize(this.Item.Size);
                }
            }
        }
        public NewDriveDataInfo NewDrive { get { return NewDriveValue; } }
        /// <summary>
        /// Could be used to color the drive different if it's in use on some other computer.
        /// </summary>
        public Brush Background
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    // Destroyed is checked before Attachment, so a destroyed drive gets
                    // InvalidBrush even if it still has an attachment.
                    if (!this.Store.IsInStore(this.Item)) return Brushes.Transparent;
                    if (this.Item.IsDestroyed) return Themes.StaticStyles.InvalidBrush;
                    if (this.Item.Attachment != null) return Themes.StaticStyles.InUseBrush;

                    return Brushes.Transparent;
                }
            }
        }

        public string Description
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    if (!this.Store.IsInStore(this.Item)) return null;

                    StringBuilder sb = new StringBuilder();
                    // Only one of the three branches runs. An attachment wins over the destroyed
                    // flag, and the final branch covers a drive that is neither. The name appears
                    // in parentheses only when it is not empty.
                    if (this.Item.Attachment != null)
                    {
                        sb.AppendFormat("A {0} drive{1} was attached to {2} on {3} at {4}.", CoveUtil.Str.ToHumanSize(this.Item.Size), (this.Item.Name == "") ? "" : (" (" + this.Item.Name + ")"),
                            this.Item.Attachment.ComputerName, this.Item.Attachment.AttachedAt.ToLocalTime().ToShortDateString(), this.Item.Attachment.AttachedAt.ToLocalTime().ToShortTimeString());
                        sb.AppendLine();
                    }
                    else if (this.Item.IsDestroyed)
                    {
                        sb.AppendFormat("A drive{0} that is destroyed.", (this.Item.Name == "") ? "" : (" (" + this.Item.Name + ")"));
                        sb.AppendLine();
                    }
                    else // Free
                    {
                        sb.AppendFormat("A {0} drive{1} is not attached to any computer.", CoveUtil.Str.ToHumanSize(this.Item.Size), (this.Item.Name == "") ? "" : (" (" + this.Item.Name + ")"));
                        sb.AppendLine();
                    }

                    if (this.Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.Obfuscate)
                    {
                        switch (this.Item.EncryptionAlgorithm)
                        {
                            case ProviderMetadataBase.EncryptionAlgorithms.AES256:
                                sb.AppendLine("Data is obfuscated using AES 256-bit CBC.");
                                break;

                            case ProviderMetadataBase.EncryptionAlgorithms.AES128:
                                sb.AppendLine("Data is obfuscated using AES 128-bit CBC.");
                                break;
                        }
                    }
                    else
                    {
                        switch (this.Item.EncryptionAlgorithm)
                        {
                            case ProviderMetadataBase.EncryptionAlgorithms.AES256:
                                sb.AppendLine("Full drive encryption is enabled using AES 256-bit CBC.");
                                break;

                            case ProviderMetadataBase.EncryptionAlgorithms.AES128:
                                sb.AppendLine("Full drive encryption is enabled using AES 128-bit CBC.");
                                break;
                        }
                    }

                    // Each branch ends with AppendLine, so the trailing newline is trimmed to keep
                    // the tooltip text from ending in a blank line.
                    return sb.ToString().TrimEnd('\r', '\n');
                }
            }
        }

        public ImageSource LockSource
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    if (!this.Store.IsInStore(this.Item)) return null;

                    // Any type other than Obfuscate gets lock_tag.png, including None;
                    // LockVisibility hides the icon in that case.
                    if (this.Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.Obfuscate)
                        return Main.GetImageSource("lock_bw_tag.png");
                    else
                        return Main.GetImageSource("lock_tag.png");
                }
            }
        }

        public Visibility LockVisibility
        {
            get
            {
                using (this.Store.UsingLockContext())
                {
                    // When the item is gone, this returns Visible while LockSource returns null,
                    // so no image is drawn.
                    if (!this.Store.IsInStore(this.Item)) return Visibility.Visible;

                    if (this.Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.None ||
                        this.Item.EncryptionType == ProviderMetadataBase.EncryptionTypes.Obfuscate)
                        return Visibility.Collapsed;
                    else
                        return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Keep track of whether our expansion is expanded or not.
        /// </summary>
        public bool IsExpanded { get { return _IsExpanded; } set { _IsExpanded = value; } }

        /// <summary>
        /// Binds to the global Main.Store and registers ProviderCloudDriveInfo with the base
        /// class's watch mechanism.
        /// </summary>
        public ProviderCloudDriveDataInfo(ProviderCloudDriveInfo Drive, NewDriveDataInfo NewDrive)
            : base(Main.Store, Drive)
        {
            this.RegisterWatchType<ProviderCloudDriveInfo>();

            this.NewDriveValue = NewDrive;
        }

        public void Attach()
        {
            // Created outside the lock so its fields can still be read after the lock is released
            // for the dialogs.
            App.Validation2.ProviderAttachModel ViewModel = new App.Validation2.ProviderAttachModel();
            using (this.Store.UsingLockContext())
            {
                if (!this.Store.IsInStore(this.Item)) return;

                // The parent chain is drive, then credential, then provider; if either link is
                // missing the method returns without any message.
                ProviderCredentialInfo Credential = this.Store.GetParent<ProviderCredentialInfo>(this.Item);
                if (Credential == null) return;
                ProviderInfo Provider = this.Store.GetParent<ProviderInfo>(Credential);
                if (Provider == null) return;

                Guid ProviderUid = Provider.ProviderUid;

                // Builds the provider implementation from the catalog by the provider's uid.
                ViewModel.CreateProvider = ProviderCatalog.ProviderFactory.CreateProvider(ProviderUid);

                ViewModel.Provider = Provider;
                ViewModel.ProviderCloudDrive = this.Item;
                ViewModel.Credential = Credential;
            }

            // This drive might be destroyed, so we won't attach it.
            if (ViewModel.ProviderCloudDrive.IsDestroyed)
            {
                CloudDriveDialogs.MessageDialogs.ShowMessage(My.Resources.ResourceUI.ProviderCloudDrive_CantAttachDestroyedDrive, null);
                return;
            }

            // A drive that is already attached needs confirmation; declining aborts the attach.
            if (ViewModel.ProviderCloudDrive.Attachment != null && !CloudDriveDialogs.AttachmentConfirmation.Show(ViewModel.ProviderCloudDrive.Attachment))
                return;

            // Owner is set only when a main window instance exists, so the dialog can also open
            // without an owner.
            Window ParentWindow = CloudDriveUI.UI.MainWindow.Instance;

            CloudDriveUI.UI.AttachWindow attach = new CloudDriveUI.UI.AttachWindow(new DataInfo.Logic.AttachLogic(ViewModel));
            if (ParentWindow != null)
                attach.Owner = ParentWindow;
            attach.Title = My.Resources.ResourceUI.Attach_AttachDrive;
            bool? result = attach.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true continues, so a cancelled
            // or closed dialog does nothing.
            if (result.HasValue && result.Value)
            {
                using (this.Store.UsingLockContext())
                {
                    // SingleOrDefault returns null when there is no CloudDrivesInfo, and then the
                    // method returns without calling UpdateStore. It throws if the store holds
                    // more than one.
                    CloudDrivesInfo CloudDrives = Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                    if (CloudDrives == null) return;

                    // The task state comes from the dialog's attach logic, and CloudDrives is
                    // passed both as the task owner and as the only storable argument.
                    TaskExtensions.StartTask(CloudDrives, this.Store, "CreateCloudPart", attach.Logic.GetState().TaskState, false,
                        new IStorable[] { CloudDrives });
                }

                // Called after the lock is released so the store can refresh with the new task.
                Main.UpdateStore();
            }
        }

        public void Delete()
        {
            // Filled under the lock from the drive and its parents, then used by the dialog after
            // the lock is released.
            CloudDriveComm.Info.TaskStates.DeleteCloudDriveTaskState TaskState = new CloudDriveComm.Info.TaskStates.DeleteCloudDriveTaskState();
            AttachmentInfo Attachment;
            using (this.Store.UsingLockContext())
            {
                if (!this.Store.IsInStore(this.Item)) return;

                // The uids and metadata text are copied into the task state, so the dialog does
                // not need to read the store again.
                String ProviderMetadataText = this.Item.ProviderMetadataText;
                ProviderCredentialInfo credential = this.Store.GetParent<ProviderCredentialInfo>(this.Item);
                ProviderInfo provider = this.Store.GetParent<ProviderInfo>(credential);
                Guid credentialSecretUid = credential.CredentialUid;
                Guid providerUid = provider.ProviderUid;

                TaskState.CloudPartUid = this.Item.CloudPartUid;
                TaskState.ProviderSecretUid = credentialSecretUid;
                TaskState.ProviderUid = providerUid;
                TaskState.ProviderMetadataText = ProviderMetadataText;

                // The dialog receives the current attachment, so deleting a drive in use can be
                // handled there; it runs after the store lock is released.
                Attachment = this.Item.Attachment;
            }

            CloudDriveDialogs.DeleteCloudDriveDialogs.ShowDeleteDialog(TaskState, Attachment);

            // Runs whether or not the user confirmed the delete in the dialog.
            Main.UpdateStore();
        }
    }
}
