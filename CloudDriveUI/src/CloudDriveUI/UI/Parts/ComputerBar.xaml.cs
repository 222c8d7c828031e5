/*
 * Handles the computer picker bar: a toggle button opens a context menu of known computers, and
 * choosing one connects to it. A detected endpoint is also saved as the computer to connect to at
 * startup. Other buttons switch back to the local connection, or turn on remote control by sending
 * a changed copy of the stored options. Store reads and changes happen inside a lock context, and
 * Main.UpdateStore refreshes the store only after that lock is disposed.
 */
namespace CloudDriveUI.UI.Parts
{
    using CloudDriveComm;
    using CloudDriveComm.Info;
    using CloudDriveDialogs;
    using CloudDriveUI;
    using Main = CloudDriveUI.Main;
    using CloudDriveUI.DataInfo;
    using CloudDriveUI.My.Resources;
    using CloudDriveUI.UI;
    using CloudDriveUI.UI.Controls;
    using CloudDriveUI.UI.Model;
    using CoveUtil;
    using CoveUtil.OmniStore;
    using Microsoft.VisualBasic.CompilerServices;
    using Placeholders2;
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    [DesignerGenerated]
    public sealed partial class ComputerBar : UserControl
    {
        public ComputerBar()
        {
            this.InitializeComponent();
        }

        private void ButtonComputers_Checked(object sender, RoutedEventArgs e)
        {
            ContextMenu resource = (ContextMenu) this.FindResource("MenuComputers");
            resource.ItemsSource = ((ComputersDataInfo) this.ButtonComputers.DataContext).Computers;
            resource.PlacementTarget = this.ButtonComputers;
            resource.Placement = PlacementMode.Custom;
            // Centers the menu under the button. For a 100-wide button and a 160-wide menu, x is
            // (100 - 160) / 2 = -30 and y is the button's height.
            resource.CustomPopupPlacementCallback = delegate (Size PopupSize, Size TargetSize, Point Offset) {
                return new CustomPopupPlacement[] { new CustomPopupPlacement(new Point((TargetSize.Width - PopupSize.Width) / 2.0, TargetSize.Height), PopupPrimaryAxis.None) };
            };
            resource.IsOpen = true;
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            // Unchecking the button lets the next click check it again and reopen the menu.
            this.ButtonComputers.IsChecked = false;
        }

        private void Computer_Click_1(object sender, RoutedEventArgs e)
        {
            IComputer dataContext = (e.Source as FrameworkElement).DataContext as IComputer;
            DetectedEndpointComputer detectedComputer = dataContext as DetectedEndpointComputer;
            // Only a detected endpoint that has an item saves its address for connecting at
            // startup; any other choice clears the saved target.
            if (detectedComputer != null)
            {
                CloudDriveComm.Info.RemoteControl.DetectedEndpoint item = detectedComputer.Item;
                if (item != null)
                {
                    Settings.Main.Item.RemoteControl_ConnectToAtStartup = item.Value.Address.ToString();
                }
                else
                {
                    Settings.Main.Item.RemoteControl_ConnectToAtStartup = null;
                }
            }
            else
            {
                Settings.Main.Item.RemoteControl_ConnectToAtStartup = null;
            }
            dataContext.Connect();
        }

        private void ButtonSwitchToLocal_Click_1(object sender, RoutedEventArgs e)
        {
            DisposableContext context = Main.Store.UsingLockContext(null, null);
            try
            {
                CloudDriveComm.Comm.SwitchToLocalConnectionType();
                Main.Store.ResetChanges();
                Settings.Main.Item.RemoteControl_ConnectToAtStartup = null;
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
            Main.UpdateStore(false);
        }

        private void ButtonTurnOnRemoteControl_Click_1(object sender, RoutedEventArgs e)
        {
            Options options;
            DisposableContext context = Main.Store.UsingLockContext(null, null);
            try
            {
                var firstObject = Main.Store.GetFirstObject<Options>(false);
                if (firstObject == null)
                {
                    // With no Options object in the store there is nothing to change; the finally
                    // block still releases the lock.
                    return;
                }
                // The clone lets the remote-control flag change without altering the object held
                // in the store.
                options = (Options) firstObject.Clone();
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
            options.EnableRemoteControl = true;
            try
            {
                // A failure while sending the options or while refreshing the store is shown in an
                // error dialog instead of propagating.
                var comm = CloudDriveComm.Comm1.Create();
                comm.SetOptions(options);
                Main.UpdateStore(false);
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
            }
        }
    }
}
