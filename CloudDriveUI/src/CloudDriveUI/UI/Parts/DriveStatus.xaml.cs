/*
 * Code-behind for a drive status panel that forwards button and toggle events to the
 * DriveStatusDataInfo held in its DataContext. When no MainWindow instance exists at load time, it
 * builds its own notification and settings data and shows those elements. The notification dismiss
 * handlers depend on the feedback object created in that step.
 */
namespace CloudDriveUI.UI.Parts
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using CloudDriveUI.UI.Controls;
    using CloudDriveUI.DataInfo;
    using CloudDriveUI.DataInfo.UserFeedback;
    using CloudDriveUI.My;
    using Binding;
    using Microsoft.VisualBasic.CompilerServices;
    using TeldeToCloudClientLibrary.UI;
    using System.Windows.Navigation;

    [DesignerGenerated()]
    public sealed partial class DriveStatus : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Assigned only in the Loaded handler when MainWindow.Instance is null; the dismiss
        /// handlers dereference it without a null check.
        /// </summary>
        UserFeedbackDataInfo _UserFeedback;

        public DriveStatus()
        {
            // Loaded fires once the control enters the visual tree, so the handler always runs
            // after InitializeComponent has created the named elements.
            Loaded += DriveStatus_Loaded;

            InitializeComponent();
        }

        private void LinkWarnings_RequestNavigate_1(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            return;
        }

        private void DriveStatus_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The design-mode check comes first, so settings are never read inside the designer.
            if (!Main.IsInDesignMode && SettingsAccess.Settings.UI_NoVersion)
            {
                TextVersion.Visibility = System.Windows.Visibility.Hidden;
            }

            // Bind the user feedback data to the window
            if (MainWindow.Instance == null)
            {
                _UserFeedback = new UserFeedbackDataInfo();
                NotificationPopupListMain.DataContext = _UserFeedback;
                NotificationPopupListMain.Visibility = System.Windows.Visibility.Visible;

                ButtonSettings.DataContext = new OptionsDataInfo();
                BorderSettings.Visibility = System.Windows.Visibility.Visible;

                ButtonCloud.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void NotificationItem_Dismiss(object s, RoutedEventArgs e)
        {
            // OriginalSource is the NotificationItem control that raised the routed event, and its
            // DataContext holds the model item to remove.
            NotificationItem notificationItem = e.OriginalSource as NotificationItem;
            if (notificationItem != null)
            {
                UI.Model.NotificationItem item = notificationItem.DataContext as UI.Model.NotificationItem;
                if (item != null)
                {
                    _UserFeedback.DismissItem(item);
                }
            }
        }

        private void NotificationPopupListMain_DismissAll(object sender, RoutedEventArgs e)
        {
            // OfType drops list entries that are not notification models, and only those with
            // CanDismiss set are passed on.
            _UserFeedback.DismissItems(NotificationPopupListMain.Items.OfType<Model.NotificationItem>().Where(Item => Item.CanDismiss));
        }

        /// <summary>
        /// Requires the DataContext to be a DriveStatusDataInfo; any other value makes the cast
        /// throw.
        /// </summary>
        private void ButtonAbortDriveTask_Click(object sender, RoutedEventArgs e)
        {
            ((DriveStatusDataInfo)DataContext).AbortRunningTask();
        }

        private void ButtonIncreasePriority_Checked(object sender, RoutedEventArgs e)
        {
            ((DriveStatusDataInfo)DataContext).ApplyIncreasePriority(true);
        }

        private void ButtonIncreasePriority_Unchecked(object sender, RoutedEventArgs e)
        {
            ((DriveStatusDataInfo)DataContext).ApplyIncreasePriority(false);
        }

        private void LinkExpand_RequestNavigate_1(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            MainWindow window = MainWindow.Instance;
            if (window != null)
            {
                // Grows the main window from its current width to twice MinWidth plus 50 over one
                // second, so a MinWidth of 300 ends at 650.
                DoubleAnimationUsingKeyFrames Animation = new DoubleAnimationUsingKeyFrames();
                Animation.AccelerationRatio = 0.15;

                DoubleKeyFrameCollection KeyFrames = new DoubleKeyFrameCollection();

                // A discrete key frame at time zero pins the start to the present width.
                KeyFrames.Add(new DiscreteDoubleKeyFrame(window.Width, KeyTime.FromTimeSpan(TimeSpan.Zero)));

                var BackoutS4_Easing = new BackEase();
                BackoutS4_Easing.EasingMode = EasingMode.EaseOut;
                // A BackEase with amplitude 0.5 briefly overshoots the target before settling on
                // it.
                BackoutS4_Easing.Amplitude = 0.5;

                KeyFrames.Add(new EasingDoubleKeyFrame(window.MinWidth * 2 + 50, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1000)), BackoutS4_Easing));

                Animation.KeyFrames = KeyFrames;

                // SnapshotAndReplace discards any width animation already running and starts from
                // its current value.
                window.BeginAnimation(Window.WidthProperty, Animation, HandoffBehavior.SnapshotAndReplace);
            }
        }



        private void ButtonStableBitCloud_OnClick(object TheSender, RoutedEventArgs TheE)
        {
            Window control = Factory.Create();
            WindowTracker.Register(control);
            // Owner is set before ShowDialog because it cannot be changed after the dialog is
            // shown; the call blocks until the dialog closes.
            control.Owner = MainWindow.Instance;
            control.ShowDialog();
        }
    }
}
