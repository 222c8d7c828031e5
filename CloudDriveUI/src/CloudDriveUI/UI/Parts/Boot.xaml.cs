/*
 * Event handlers for the boot screen: opening the support link, showing the license dialog,
 * logging in to the computer being connected to, showing the stored serialization error, and
 * opening the cloud connection window. The handlers read shared state through Main, such as the
 * connecting computer and the serialization error text.
 */
namespace CloudDriveUI.UI.Parts
{
    using Licensing;
    using Binding;
    using Cove.GUI;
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
    using CloudDrive.Licensing;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    [DesignerGenerated]
    public sealed partial class Boot : UserControl
    {
        public Boot()
        {
            this.InitializeComponent();
        }

        private void SupportLink_Click(object sender, RoutedEventArgs e)
        {
            // Only a Hyperlink sender carries a target; any other sender is ignored.
            Hyperlink link = sender as Hyperlink;
            if (link != null)
            {
                Uri navigateUri = link.NavigateUri;
                Main.OpenWebsite(navigateUri);
            }
        }

        private void ButtonGetUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The data context must be a ServiceConnectionDataInfo, or this cast throws. The flag
            // is raised only while the modal dialog is open, because ShowDialog blocks until the
            // dialog closes.
            ServiceConnectionDataInfo item = (ServiceConnectionDataInfo) this.DataContext;
            item.IsShowingUpdateDialog = true;
            new LicenseDialog(LicenseProfileFactory.Create()).ShowDialog();
            item.IsShowingUpdateDialog = false;
        }

        private void LogInAsLink_Click(object sender, RoutedEventArgs e)
        {
            IComputer connectingComputer = Main.Computers.ConnectingComputer;
            // If no computer is being connected to, there is nothing to log in to, so the click
            // does nothing.
            if (connectingComputer != null)
            {
                AuthenticationDialog credentials = new AuthenticationDialog {
                    Target = "CLOUDDRIVE/" + connectingComputer.Name,
                    PersistVisible = true,
                    PersistChecked = true,
                    GenericVisible = false,
                    TitleText = ResourceUI.Boot_CloudDriveAuthentication,
                    DescriptionText = ResourceUI.Boot_EnterCredentials
                };
                if (credentials.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The credentials are persisted, and the connection switches to the computer's
                    // host and port before reauthenticating. The store refresh is queued in the
                    // background so the handler returns without waiting for it.
                    credentials.WillPersist = true;
                    CloudDriveComm.Comm.SwitchToRemoteConnectionType(connectingComputer.Host, connectingComputer.Port, credentials.Credentials);
                    Main.Reauthenticating();
                    new System.Action(() => Main.UpdateStore(false)).BeginInvoke(null, null);
                }
            }
        }

        private void SerializationDetails_Click_1(object sender, RoutedEventArgs e)
        {
            // The stored error text is wrapped in an Exception so the standard error dialog can
            // display it.
            MessageDialogs.ShowError(ResourceUI.Boot_SerializationErrorTitle, new Exception(Main.SerializationError));
        }

        private void ButtonConnectToCloud_OnClick(object TheSender, RoutedEventArgs TheE)
        {
            Window W = TeldeToCloudClientLibrary.UI.Factory.Create();
            // The window is registered and given its owner before ShowDialog, which blocks until
            // the window closes.
            WindowTracker.Register(W);
            W.Owner = (Window) MainWindow.Instance; // keep it on top of the app window
            W.ShowDialog();
        }
    }
}
