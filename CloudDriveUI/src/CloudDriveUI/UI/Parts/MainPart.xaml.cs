/*
 * Hosts the main cloud drive view and connects it to the shared `Main` services. The constructor
 * makes sure a WPF `Application` exists and records itself as the static instance. It then starts
 * `Main`, builds the XAML and creates the entropy collector. On the first `Loaded` event it sets
 * the data contexts of its child controls and either adapts to having no main window or syncs the
 * maximize toggle with that window. The window buttons act only when `MainWindow.Instance` exists.
 * Notification dismissals go through the feedback object created on load.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CloudDriveUI;
using CloudDriveUI.DataInfo;
using CloudDriveUI.DataInfo.Spawners;
using CloudDriveUI.DataInfo.UserFeedback;
using CloudDriveUI.UI.Controls;
using CloudDriveUI.UI.Model;
using CoveUtil.DataInfo;
using CoveUtil.UI.Wpf;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using TeldeToCloudClientLibrary.UI;

namespace CloudDriveUI.UI.Parts
{
    public sealed partial class MainPart
    {
        private Application _App;
        private UserFeedbackDataInfo _UserFeedback;
        /// <summary>
        /// Set by the constructor, so `Instance` returns the most recently built `MainPart`; the
        /// getter builds one only when none has been built yet.
        /// </summary>
        private static MainPart InstanceValue;
        private EntropyCollector EntropyValue;

        private CloudDriveUI.DataInfo.Spawners.FirstDriveCreatedSpawner FirstDriveCreatedSpawner;
        public static MainPart Instance
        {
            [DebuggerNonUserCode]
            get
            {
                if (InstanceValue == null)
                {
                    InstanceValue = new MainPart();
                }
                return InstanceValue;
            }
        }

        public EntropyCollector Entropy
        {
            [DebuggerNonUserCode]
            get { return EntropyValue; }
        }
        /// <summary>
        /// WPF can raise `Loaded` again when the element is re-added to the tree, so this flag
        /// limits the setup in `MainPart_Loaded` to the first load.
        /// </summary>
        private bool _Loaded = false;




        public MainPart()
        {
            this.Loaded += MainPart_Loaded;
            this.Unloaded += MainPart_Unloaded;
            this.KeyUp += Main_KeyUp;

            // Create the App if it doesn't exist
            if (Application.Current == null)
            {
                // With no current `Application`, the application definition is loaded so its
                // resources are available. `OnExplicitShutdown` keeps it running after windows
                // close.
                _App = (Application)Application.LoadComponent(new Uri("/CloudDrive.UI;component/Application.xaml", UriKind.Relative));
                Application.ResourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                _App.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
            // Assigned before `Main.Start` and `InitializeComponent`, so any read of `Instance`
            // during those calls returns this object instead of constructing another.
            InstanceValue = this;

            // Start main object
            // If we're in a standalone, this object will host the server
            Main.Start();

            // > INIT
            InitializeComponent();

            // > MY SETUP
            EntropyValue = new EntropyCollector(this);
        }

        #region Initialization

        /// <summary>Occurs when the main window completes loading</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Style", "VSTHRD100:AvoidAsyncVoidMethods", Justification = "SetFps throws an exception happening outside the try catch frame.")]
        private void MainPart_Loaded(object TheSender, RoutedEventArgs TheE)
        {
            if (!_Loaded)
            {
                _Loaded = true;

                // This is the main window
                var TheMainWindow = MainWindow.Instance;
                // With no main window the title area is collapsed and the default animation frame
                // rate is set from settings. `OverrideMetadata` throws when called again for the
                // same type, so its failure is ignored.
                if (TheMainWindow == null)
                { 
                    GridTitle.Visibility = Visibility.Collapsed;

                    try
                    {
                        Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = CloudDriveUI.My.SettingsAccess.Settings.Wss_AnimationFps });
                    }
                    catch
                    {
                        //just ignore if something goes wrong here
                    }
                }
                else {
                    // Initial sync of the toggle. Setting `IsChecked` raises `Checked`, which sets
                    // `Maximized` again; this has no effect because the window is already
                    // maximized.
                    if (TheMainWindow.WindowState == WindowState.Maximized)
                    {
                        ButtonMaximize.IsChecked = true;
                    }
                }

                // Lets `Window_StateChanged` keep the toggle in step when the window is maximized
                // or restored by other means.
                if (MainWindow.Instance != null) MainWindow.Instance.StateChanged += Window_StateChanged;


                // > Set Basic
                ButtonCloud.Visibility = Visibility.Visible;

                // > DataInfo
                _UserFeedback = new UserFeedbackDataInfo();


                // > DataContext

                // NotificationPopupList
                NotificationPopupListMain.DataContext = _UserFeedback;
                // this
                this.DataContext = new CloudDrivesDataInfo();
                // ButtonSettings
                ButtonSettings.DataContext = new OptionsDataInfo();
                // TrialBarMain
                TrialBarMain.DataContext = Main.Update;
                // BootMain
                BootMain.DataContext = Main.ServiceConnection;
                // ComputerBar
                ComputerBar.DataContext = Main.Computers;

                FirstDriveCreatedSpawner = new FirstDriveCreatedSpawner();

                // Drives the visibility of the window-state buttons through
                // `OrientationChangedWeak` whenever the selection bar changes orientation.
                DriveSelectionBar.OrientationChangedWeak += OrientationChangedWeak;
            }
        }

        private void MainPart_Unloaded(object TheSender, RoutedEventArgs TheE)
        {
        }

        /// <summary>Event handler for the Close button</summary>
        private void ButtonClose_Click_1(object TheSender, RoutedEventArgs TheE)
        {
            if (MainWindow.Instance != null)
            {
                MainWindow.Instance.Close();
            }
        }

        /// <summary>Event handler for the Maximize button</summary>
        private void ButtonMaximize_Checked(object TheSender, RoutedEventArgs TheE)
        {
            if (MainWindow.Instance != null)
            {
                MainWindow.Instance.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        /// <summary>Event handler for the Restore button</summary>
        private void ButtonMaximize_Unchecked(object TheSender, RoutedEventArgs TheE)
        {
            if (MainWindow.Instance != null)
            {
                MainWindow.Instance.WindowState = System.Windows.WindowState.Normal;
            }
        }

        /// <summary>Event handler for the Minimize button</summary>
        private void ButtonMinimize_Click(object TheSender, RoutedEventArgs TheE)
        {
            if (MainWindow.Instance != null)
            {
                MainWindow.Instance.WindowState = WindowState.Minimized;
            }
        }

        private void Main_KeyUp(object TheSender, KeyEventArgs TheE)
        {
            // S calls `Main.UpdateStore(true)` and R raises change notifications for
            // `CloudDrivesDataInfo`. Marking the event handled stops it from bubbling further.
            if (TheE.Key == Key.S)
            {
                TheE.Handled = true;
                Main.UpdateStore(true);
            }
            else if (TheE.Key == Key.R)
            {
                TheE.Handled = true;

                // Refresh all data
                BaseDataInfo.TestRaiseChanged<CloudDrivesDataInfo>();
            }
        }

        #endregion

        private void OrientationChangedWeak(object sender, DriveSelectionBar.OrientationChangedEventArgs e)
        {
            // A vertical selection bar hides the window-state buttons and a horizontal one shows
            // them again.
            if (e.IsVertical)
            {
                GridWindowState.Visibility = Visibility.Collapsed;
            }
            else
            {
                GridWindowState.Visibility = Visibility.Visible;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // The checks skip writes when the toggle already matches. A write raises `Checked` or
            // `Unchecked`, which sets the same `WindowState` back. `Minimized` leaves the toggle
            // as it was.
            var Wnd = sender as Window;
            if (Wnd != null)
            {
                if (Wnd.WindowState == WindowState.Maximized)
                {
                    if (ButtonMaximize.IsChecked == false)
                    {
                        ButtonMaximize.IsChecked = true;
                    }
                }
                else if (Wnd.WindowState == WindowState.Normal)
                {
                    if (ButtonMaximize.IsChecked == true)
                    {
                        ButtonMaximize.IsChecked = false;
                    }
                }
            }
        }

        public void NotificationItem_Dismiss(object s, RoutedEventArgs e)
        {
            // `OriginalSource` is the item control that raised the routed event. Its `DataContext`
            // holds the model item passed to the feedback object.
            var TheNotificationItemControl = e.OriginalSource as Controls.NotificationItem;
            if (TheNotificationItemControl != null)
            {
                var TheNotificationItem = TheNotificationItemControl.DataContext as Model.NotificationItem;
                if (TheNotificationItem != null)
                {
                    _UserFeedback.DismissItem(TheNotificationItem);
                }
            }
        }

        private void NotificationPopupListMain_DismissAll(object sender, RoutedEventArgs e)
        {
            // Only `NotificationItem` models that are listed in the popup and have `CanDismiss`
            // set are passed on. For example, with three items where one has `CanDismiss` false,
            // two are dismissed.
            _UserFeedback.DismissItems(NotificationPopupListMain.Items.OfType<Model.NotificationItem>().Where(Item => Item.CanDismiss));
        }

        private void ButtonStableBitCloud_OnClick(object TheSender, RoutedEventArgs TheE)
        {
            // Registers the dialog with `WindowTracker` and sets the main window as its owner; the
            // owner is null when there is no main window. `ShowDialog` blocks until the dialog
            // closes.
            var TheSignIn = TeldeToCloudClientLibrary.UI.Factory.Create();
            Binding.WindowTracker.Register(TheSignIn);

            TheSignIn.Owner = MainWindow.Instance;
            TheSignIn.ShowDialog();
        }
    }
}
