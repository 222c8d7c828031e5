/*
 * Wraps one provider record from the shared store so the UI can bind to its logo, text,
 * experimental-provider warning, expansion state and sorted credential list, and lets the user log
 * in to it. Each getter takes the store lock and checks that the item is still in the store before
 * reading it, falling back to null, "?", Collapsed or false when it is gone. Login copies the
 * provider under the lock and then shows a modal login dialog. It then queues a "Connect" task on
 * the single drives-collection object and refreshes the store afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace CloudDriveUI.DataInfo
{
    public sealed class ProviderDataInfo : CoveUtil.DataInfo.BaseSpecificItemDataInfo<CloudDriveComm.Info.ProviderInfo>
    {

        public ImageSource Logo
        {
            get
            {
                // The lock is held across both the membership check and the read, so the item
                // cannot leave the store in between.
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;
                    // The image path is built from the provider name, so a provider named X loads
                    // "Providers/X.png".
                    return Main.GetImageSource("Providers/" + Item.Name + ".png");
                }
            }
        }

        public string Name
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return "?";
                    return Item.Name;
                }
            }
        }

        public string Description
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return "?";
                    return Item.Description;
                }
            }
        }

        public Visibility ExperimentalProviderVisibility
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Visibility.Collapsed;
                    // Both the Experimental and the Invisible levels show the same warning; every
                    // other level hides it.
                    if (Item.Visibility == CloudDriveComm.Info.ProviderInfo.ProviderVisibility.Experimental || Item.Visibility == CloudDriveComm.Info.ProviderInfo.ProviderVisibility.Invisible)
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
            }
        }

        public string ExperimentalProviderText
        {
            get
            {
                return My.Resources.ResourceUI.InvisibleProvider_InstructionText;
            }
        }

        public string ExperimentalProviderToolTip
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;
                    // A null or empty reason list falls back to a formatted default text that
                    // names the provider.
                    if (Item.VisibilityReasons != null && Item.VisibilityReasons.Any())
                    {
                        var SB = new System.Text.StringBuilder();
                        foreach (var Line in Item.VisibilityReasons)
                            SB.AppendLine(Line);
                        // With reasons "A" and "B" the result is "A", a line break and "B"; the
                        // trim drops the break that AppendLine adds after the last line.
                        return SB.ToString().TrimEnd('\r', '\n');
                    }
                    else
                        return string.Format(My.Resources.ResourceUI.Provider_InvisibleToolTip, Item.Name);
                }
            }
        }

        public IEnumerable<ProviderCredentialDataInfo> Credentials
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;
                    // ToArray runs the deferred Select and OrderBy while the lock is still held,
                    // so a new sorted set of wrappers is built on every read, each sharing this
                    // provider's NewDrive.
                    return Store.GetObjects<CloudDriveComm.Info.ProviderCredentialInfo>(Item).Select(PC => new ProviderCredentialDataInfo(PC, NewDrive)).OrderBy(CD => CD.Name).ToArray();
                }
            }
        }

        private IEnumerable<ProviderCredentialDataInfo> CredentialsValue;

        private NewDriveDataInfo NewDriveValue;

        public NewDriveDataInfo NewDrive
        {
            get
            {
                return NewDriveValue;
            }
        }

        public bool IsExpanded
        {
            get
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return false;
                    return Item.IsExpanded;
                }
            }
            set
            {
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return;
                    Item.IsExpanded = value;
                }
            }
        }

        public ProviderDataInfo(CloudDriveComm.Info.ProviderInfo Provider, NewDriveDataInfo NewDrive) : base(Main.Store, Provider)
        {
            NewDriveValue = NewDrive;
            // Links child ProviderCredentialInfo objects to the "Credentials" property, so changes
            // to them are tracked for that property.
            RegisterChildWatchType<CloudDriveComm.Info.ProviderCredentialInfo>("Credentials");
        }

        public async Task Login()
        {
            {
                CloudDriveComm.Info.ProviderInfo GuiProvider;
                Extensions.Tasks.TaskExtensions.TaskTarget<CloudDriveComm.Info.CloudDrivesInfo> Target;
                CloudDriveComm.Info.TaskStates.ConnectTaskState TaskState;

                // Only a reference to the item is taken under the lock, so the lock is not held
                // while the modal dialog is open.
                using (var C = Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return;
                    GuiProvider = Item;
                }
                // A null login provider means this provider type has no login UI, and nothing else
                // happens.
                var L = LoginProviderFactory.LoginProviderFactory2.CreateProvider(GuiProvider);
                if (L == null)
                    return;
                var LoginW = new UI.Login(null, L, false);
                LoginW.Title = string.Format(My.Resources.ResourceUI.Login_ConnectTo, GuiProvider.Name);
                if (UI.MainWindow.Instance != null)
                    LoginW.Owner = (Window)UI.MainWindow.Instance;
                // ShowDialog returns a nullable bool, and both null and false are treated as a
                // cancelled login.
                var R = LoginW.ShowDialog();
                if (R == null || R == false)
                    return;
                using (var C2 = Store.UsingLockContext())
                {
                    // SingleOrDefault throws if the store holds more than one CloudDrivesInfo;
                    // with none, the login result is dropped.
                    var CD = Main.Store.GetObjects<CloudDriveComm.Info.CloudDrivesInfo>().SingleOrDefault();
                    if (CD == null)
                        return;
                    Target = Extensions.Tasks.TaskExtensions.CreateTaskTarget(CD, Store, new CoveUtil.OmniStore.IStorable[] { CD });
                }
                // The login metadata and secret are serialized to text for the task, and the
                // secret name falls back to the user name when no connection name was given.
                TaskState = new CloudDriveComm.Info.TaskStates.ConnectTaskState() { ProviderMetadataText = LoginW.LoginResult.Metadata.Serialize(), ProviderSecretText = LoginW.LoginResult.Secret.Serialize(), ProviderUid = GuiProvider.ProviderUid, ProviderName = GuiProvider.Name, SecretName = LoginW.LoginResult.Secret.ConnectionName ?? LoginW.LoginResult.Secret.UserName };
                try
                {
                    // A cancelled task is ignored silently, while any other failure is reported
                    // with the provider's name.
                    await Extensions.Tasks.TaskExtensions.EnqueueTaskAsync(Target, Store, "Connect", TaskState, false);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    CloudDriveDialogs.MessageDialogs.ShowError(string.Format(My.Resources.ResourceUI.Login_ErrorConnectingTo, L.Provider.Name), ex);
                }

                // This runs after the task finishes or fails, but not after any of the early
                // returns above.
                Main.UpdateStore();
            }
        }
    }
}
