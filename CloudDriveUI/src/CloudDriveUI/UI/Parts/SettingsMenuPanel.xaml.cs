using CloudDriveComm.Info;
using CoveUtil;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace CloudDriveUI.UI.Parts
{
    [DesignerGenerated]
    public sealed class SettingsMenuPanel : UserControl, IComponentConnector
    {
        public static readonly DependencyProperty MenuPlacementProperty;

        [AccessedThroughProperty("ButtonSettingsMain")]
        private SettingsMenuPanel _ButtonSettingsMain;

        [AccessedThroughProperty("ButtonSettings")]
        private Controls.FlatToggleButton _ButtonSettings;

        private bool _contentLoaded;

        static SettingsMenuPanel()
        {
            MenuPlacementProperty = DependencyProperty.Register("MenuPlacement", typeof(PlacementMode), typeof(SettingsMenuPanel), new PropertyMetadata(PlacementMode.Bottom));
        }

        public SettingsMenuPanel()
        {
            InitializeComponent();
        }
        public PlacementMode MenuPlacement
        {
            get
            {
                return (PlacementMode)GetValue(MenuPlacementProperty);
            }
            set
            {
                SetValue(MenuPlacementProperty, value);
            }
        }
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            this.ButtonSettings.IsChecked = false;
        }

        private void ButtonSettings_Checked(object sender, RoutedEventArgs e)
        {
            var menu = (ContextMenu)this.FindResource("MenuSettings");

            menu.PlacementTarget = this;
            menu.Placement = this.MenuPlacement;
            menu.IsOpen = true;
        }

        private void MenuItemManageLicense_Click_1(object sender, RoutedEventArgs e)
        {
            new Licensing.LicenseDialog(CloudDrive.Licensing.LicenseProfileFactory.Create()).ShowDialog();
        }

        private void MenuItemResetAllSettings_Click(object sender, RoutedEventArgs e)
        {
            new CloudDriveDialogs.SettingsResetter().ResetAllSettings();
        }


        private void MenuItemForceUnsafeStart_Click(object sender, RoutedEventArgs e)
        {
            new CloudDriveDialogs.ForceUnsafeStartPrompt().ShowForceUnsafeStartDialog();
        }

        private void MenuItemEnableBootTimeLogging_Click(object sender, RoutedEventArgs e)
        {
            new Dialogs.BootTimeLogging().ShowBootLogDialog();
        }

        private void MenuItemForceUpdateCheck_Click(object sender, RoutedEventArgs e)
        {
            {
                var element = sender as FrameworkElement;

                if (element != null)
                {
                    var options = element.DataContext as CloudDriveUI.DataInfo.OptionsDataInfo;

                    if (options != null)
                    {
                        options.ForceUpdateCheck();
                    }
                }
            }
        }

        private void MenuItemIoThreads_Click(object sender, RoutedEventArgs e)
        {
            Guid id = default(Guid);

            IOThreads.ShowWindow(id);
        }

        private void StopUploadingOnSpecificHttpErrors_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (element != null)
            {
                var options = element.DataContext as CloudDriveUI.DataInfo.OptionsDataInfo;

                if (options != null)
                {
                    var errors = options.StopUploadingOnHttpErrors;

                    if (CloudDriveDialogs.HttpErrorFilter.EditHttpErrors(ref errors))
                    {
                        options.StopUploadingOnHttpErrors = errors;
                    }
                }
            }
        }

        private void MenuItemDefaultIoPerformance_Click(object sender, RoutedEventArgs e)
        {
            var snapshot = new global::App.Validation2.DriveSnapshot();

            using (Main.Store.UsingLockContext())
            {
                snapshot.IsActive = true;
                var globalInfo = Main.Store.GetFirstObject<GlobalInfo>(false);
                if (globalInfo == null)
                {
                    return;
                }
                snapshot.Options = Main.Store.GetFirstObject<CloudDriveGlobalOptions>(globalInfo);
                if (snapshot.Options == null)
                {
                    var globalOptions = new CloudDriveGlobalOptions();
                    globalOptions.InitializeGlobalDefaults();
                    snapshot.Options = globalOptions;
                }
            }

            var dialog = new DefaultPerformance(new CloudDriveUI.DataInfo.Logic.DefaultPerformanceLogic(snapshot));

            if (MainWindow.Instance != null)
            {
                dialog.Owner = MainWindow.Instance;
            }

            dialog.ShowDialog();
        }

        private void MenuItemCloudUpdates_Click(object sender, RoutedEventArgs e)
        {
            var update = new TeldeToCloudClientLibrary.UI.Update();

            if (MainWindow.Instance != null)
            {
                update.Owner = MainWindow.Instance;
            }

            update.ShowDialog();
        }

        internal SettingsMenuPanel ButtonSettingsMain
        {
            get
            {
                return this._ButtonSettingsMain;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ButtonSettingsMain = value;
            }
        }

        internal Controls.FlatToggleButton ButtonSettings
        {
            get
            {
                return this._ButtonSettings;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ButtonSettings = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/CloudDrive.UI;component/ui/parts/buttonsettings.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.ButtonSettingsMain = (SettingsMenuPanel)target;
                return;
            }
            if (connectionId == 2)
            {
                ((ContextMenu)target).Closed += new RoutedEventHandler(this.ContextMenu_Closed);
                return;
            }
            if (connectionId == 3)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemDefaultIoPerformance_Click);
                return;
            }
            if (connectionId == 4)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemManageLicense_Click_1);
                return;
            }
            if (connectionId == 5)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemIoThreads_Click);
                return;
            }
            if (connectionId == 6)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemForceUpdateCheck_Click);
                return;
            }
            if (connectionId == 7)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemCloudUpdates_Click);
                return;
            }
            if (connectionId == 8)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemEnableBootTimeLogging_Click);
                return;
            }
            if (connectionId == 9)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemForceUnsafeStart_Click);
                return;
            }
            if (connectionId == 10)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.MenuItemResetAllSettings_Click);
                return;
            }
            if (connectionId == 11)
            {
                ((MenuItem)target).Click += new RoutedEventHandler(this.StopUploadingOnSpecificHttpErrors_Click);
                return;
            }
            if (connectionId == 12)
            {
                this.ButtonSettings = (Controls.FlatToggleButton)target;
                this.ButtonSettings.Checked += new RoutedEventHandler(this.ButtonSettings_Checked);
                return;
            }
            this._contentLoaded = true;
        }
    }
}
