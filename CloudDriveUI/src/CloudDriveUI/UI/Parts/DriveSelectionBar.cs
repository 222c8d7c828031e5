/*
 * Drives a WPF bar that shows the selected cloud drive, or a new-drive prompt, and picks its data
 * template from the drive's mount state, the window width and the vertical-only setting.
 * UpdateContentTemplate is the central step: it runs on Loaded, on every size change, when the
 * inner selector reports a new drive and whenever the selected drive raises PropertyChanged.
 * Orientation lives in one static flag shared by every bar, and changes to it, like changes of
 * selection, go out through static events whose handler lists are also shared by all instances.
 * The remaining handlers serve the drive options menu and the mount-state buttons: each reads the
 * drive object from the clicked element's DataContext, calls one operation on it and shows an
 * error dialog if that call throws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CloudDriveUI.DataInfo;
using CloudDriveComm.Info;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.My;
using CloudDriveUI.My.Resources;
using CloudDriveDialogs;
using App.Validation2;
using Placeholders2;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using CoveUtil.WeakEvents;
using System.Collections.Generic;
using AW = System.Windows;

namespace CloudDriveUI.UI.Parts
{
    public sealed partial class DriveSelectionBar
    {

        /// <summary>
        /// Static store behind OrientationChangedWeak; because it is static, one handler list
        /// serves every DriveSelectionBar, and listeners subscribe to the class rather than to a
        /// bar.
        /// </summary>
        static FastSmartWeakEvent<EventHandler<OrientationChangedEventArgs>> OrientationChangedWeakEvent = new FastSmartWeakEvent<EventHandler<OrientationChangedEventArgs>>();
        /// <summary>
        /// Static store behind SelectedDriveChangedWeak; like the orientation store, it holds the
        /// handlers for every instance, so a listener receives selection changes from any bar and
        /// can tell them apart only by sender.
        /// </summary>
        static FastSmartWeakEvent<EventHandler<SelectedDriveChangedEventArgs>> SelectedDriveChangedWeakEvent = new FastSmartWeakEvent<EventHandler<SelectedDriveChangedEventArgs>>();

        /// <summary>
        /// Carries the new orientation; true means the vertical templates are in use.
        /// </summary>
        public sealed class OrientationChangedEventArgs : System.EventArgs
        {
            public bool IsVertical;
        }
        /// <summary>
        /// Custom accessors route subscriptions into the static store instead of a
        /// compiler-generated delegate field, so the event has no backing delegate on the class.
        /// </summary>
        public static event EventHandler<OrientationChangedEventArgs> OrientationChangedWeak
        {
            add
            {
                OrientationChangedWeakEvent.Add(value);
            }
            remove
            {
                OrientationChangedWeakEvent.Remove(value);
            }
        }

        /// <summary>
        /// Raises with whatever sender the caller passes; the callers in this class always pass
        /// null because orientation is not tied to one bar.
        /// </summary>
        static void RaiseOrientationChangedWeak(object sender, OrientationChangedEventArgs e)
        {
            OrientationChangedWeakEvent.Raise(sender, e);
        }

        /// <summary>
        /// Backing flag for IsVertical; the static constructor sets it to true, so the vertical
        /// layout applies until a first width check decides otherwise.
        /// </summary>
        static bool IsVerticalValue;
        /// <summary>
        /// Shared by every bar, so the last bar to run UpdateContentTemplate decides the value
        /// everyone sees.
        /// </summary>
        public static bool IsVertical
        {
            get { return IsVerticalValue; }
            private set
            {
                // Raises only on a real change: setting true while already true sends nothing,
                // which is why the Loaded handler publishes the current value on its own.
                if (value != IsVerticalValue)
                {
                    IsVerticalValue = value;
                    var e = new OrientationChangedEventArgs();
                    e.IsVertical = value;
                    RaiseOrientationChangedWeak(null, e);
                }
            }
        }

        /// <summary>
        /// Holds the drive as object, taken from the inner selector's SelectedDrive, so listeners
        /// must cast it themselves.
        /// </summary>
        public sealed class SelectedDriveChangedEventArgs : System.EventArgs
        {
            object _SelectedDrive;
            public object SelectedDrive
            {
                get { return this._SelectedDrive; }
                set { this._SelectedDrive = value; }
            }
        }
        /// <summary>
        /// Same pattern as OrientationChangedWeak: subscriptions go to the shared static store.
        /// </summary>
        public static event EventHandler<SelectedDriveChangedEventArgs> SelectedDriveChangedWeak
        {
            add
            {
                SelectedDriveChangedWeakEvent.Add(value);
            }
            remove
            {
                SelectedDriveChangedWeakEvent.Remove(value);
            }
        }

        static void RaiseSelectedDriveChangedWeak(object sender, SelectedDriveChangedEventArgs e)
        {
            SelectedDriveChangedWeakEvent.Raise(sender, e);
        }

        /// <summary>
        /// The first template choice happens here, once the control has an ActualWidth to measure.
        /// </summary>
        void DriveSelectionBar_Loaded(object sender, AW.RoutedEventArgs e)
        {
            UpdateContentTemplate();

            // Publishes the current orientation even when the setter saw no change, so listeners
            // that depend on it receive a value when the bar first appears.
            var args = new OrientationChangedEventArgs
            {
                IsVertical = IsVertical
            };
            RaiseOrientationChangedWeak(null, args);
        }

        /// <summary>
        /// Each resize re-runs the width test, so crossing 600 device-independent pixels in either
        /// direction flips the layout and raises OrientationChangedWeak.
        /// </summary>
        void DriveSelectionBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateContentTemplate();

        }

        /// <summary>
        /// Handles DriveSelectionBarMain's SelectedDriveChanged: rebinds the status view, picks a
        /// template and then tells listeners, with this bar as sender.
        /// </summary>
        void DriveSelectionBarMain_SelectedDriveChanged(object s, AW.DependencyPropertyChangedEventArgs e)
        {
            // update data context binding.
            var binding = new System.Windows.Data.Binding("DriveStatus");
            // The binding reads the DriveStatus path from the new drive object; when e.NewValue is
            // null the path cannot resolve and the status view gets the binding's fallback.
            binding.Source = e.NewValue;
            DriveStatusMain.SetBinding(DriveStatus.DataContextProperty, binding);

            // Must run before the event is raised so listeners see the template and orientation
            // that already match the new drive.
            UpdateContentTemplate();
            RaiseSelectedDriveChangedWeak(this, new SelectedDriveChangedEventArgs { SelectedDrive = DriveSelectionBarMain.SelectedDrive });
        }

        /// <summary>
        /// Cached copy of the inner selector's drive; its setter moves the PropertyChanged
        /// subscription from the old drive to the new one, so only the current drive can trigger
        /// template updates.
        /// </summary>
        CloudDriveDataInfo SelectedDrive
        {
            get
            {
                return _SelectedDrive;
            }

            // Synchronized locks on the DriveSelectionBar instance, so two setter calls cannot
            // interleave between the unsubscribe and the subscribe.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A fresh delegate is built on each call, yet -= still removes the earlier one
                // because delegates with the same target and method compare equal; setting the
                // same drive twice leaves exactly one subscription.
                var handler = new PropertyChangedEventHandler(SelectedDrive_PropertyChanged);
                if (_SelectedDrive != null)
                {
                    _SelectedDrive.PropertyChanged -= handler;
                }

                _SelectedDrive = value;
                if (_SelectedDrive != null)
                {
                    _SelectedDrive.PropertyChanged += handler;
                }
            }
        }

        /// <summary>
        /// Any property change on the selected drive, such as its Item or mount state, leads to a
        /// fresh template choice.
        /// </summary>
        void SelectedDrive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateContentTemplate();
        }

        /// <summary>
        /// Picks the template in three steps: refresh the cached drive, set orientation from width
        /// and setting, then choose by mount state. With UI_VerticalOnly false and ActualWidth 800
        /// it goes horizontal; at 599, or with the setting on at any width, it goes vertical.
        /// </summary>
        void UpdateContentTemplate()
        {
            // Reassigned on every call, even when the drive is unchanged; the setter's
            // unsubscribe-then-subscribe order keeps this from stacking handlers.
            SelectedDrive = DriveSelectionBarMain.SelectedDrive as CloudDriveDataInfo;

            // Orientation is fixed before any template is chosen because the default and new-drive
            // branches read IsVertical to decide between their two templates.
            if (SettingsAccess.Settings.UI_VerticalOnly == false && ActualWidth >= 600)
            {
                IsVertical = false;
            } else {
                IsVertical = true;
            }

            // With no drive selected, the else branch shows the new-drive templates in the current
            // orientation.
            if (SelectedDrive != null)
            {
                // When the drive has no Item, the switch value is a null MountStates?, which
                // matches none of the cases and falls to default, so such a drive gets the
                // orientation-based template.
                switch (SelectedDrive.Item != null ? SelectedDrive.Item.MountState : (CloudDriveInfo.MountStates?)null)
                {
                    // A drive in the Created state gets its own template, separate from the
                    // transition states.
                    case CloudDriveInfo.MountStates.Created:
                        try
                        {
                            DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("UnmountableDriveDataTemplate");
                        }
                        catch (Exception ex)
                        {
                        }
                        break;

                    // These four states, in transition or not mounted, share the template with
                    // the mount progress and the Unlock, Retry, Reauthorize and Destroy buttons.
                    // Any state not listed, a mounted drive's too, uses the orientation-based
                    // templates, which hold the drive options menu.
                    case CloudDriveInfo.MountStates.Mounting:
                    case CloudDriveInfo.MountStates.Unloading:
                    case CloudDriveInfo.MountStates.Unmounting:
                    case CloudDriveInfo.MountStates.NotMounted:
                        try
                        {
                            DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("MountingDriveDataTemplate");
                        }
                        catch (Exception ex)
                        {
                        }
                        break;

                    // Reached by any other mount state and by a drive without Item; the template
                    // depends only on the orientation already computed.
                    default:
                        if (IsVertical == false)
                        {
                            DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("HorizontalDataTemplate");
                            IsVertical = false;
                            try
                            {
                                // In the horizontal layout the Expand_IsVisible setting is forced
                                // to false, and it is written only when it is true; any exception
                                // from reading or writing it is dropped so the template change
                                // still stands.
                                if (Settings.Main.Item.Expand_IsVisible == true)
                                {
                                    Settings.Main.Item.Expand_IsVisible = false;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("VerticalDataTemplate");
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        break;
                }
            }
            else
            {

                // Same horizontal or vertical split as the default case above, using the new-drive
                // template pair.
                if (IsVertical == false)
                {
                    try
                    {
                        DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("NewDriveHorizontalDataTemplate");
                    }
                    catch (Exception ex)
                    {
                    }
                    IsVertical = false;
                    try
                    {
                        // Mirrors the default case: choosing the horizontal new-drive layout also
                        // clears Expand_IsVisible.
                        if (Settings.Main.Item.Expand_IsVisible == true)
                        {
                            Settings.Main.Item.Expand_IsVisible = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        DriveSelectionBarMain.ContentTemplate = (AW.DataTemplate)FindResource("NewDriveVerticalDataTemplate");
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Opens the drive options context menu from its toggle button; the button is kept in a
        /// field so ContextMenu_Closed can uncheck it afterwards.
        /// </summary>
        void ButtonMenuDriveOptions_Checked(object sender, AW.RoutedEventArgs e)
        {
            ButtonDriveOptions = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (ButtonDriveOptions != null)
            {
                var contextMenu = (ContextMenu)FindResource("MenuDriveOptions");
                // Placement is measured against the element that raised the event, which may be a
                // child inside the toggle button, not the button itself.
                contextMenu.PlacementTarget = e.OriginalSource as AW.UIElement;
                contextMenu.Placement = PlacementMode.Custom;
                // Centers the menu horizontally over the target and puts its bottom edge 3 pixels
                // above it. With a target 100 wide and a menu 60 wide and 80 high, the offset is
                // (20, -83).
                contextMenu.CustomPopupPlacementCallback = (PopupSize, TargetSize, Offset) =>
                {
                    return new[]
                {
                    new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point((TargetSize.Width - PopupSize.Width) / 2, -PopupSize.Height + -3), PopupPrimaryAxis.None)
                };
                };
                contextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Unchecking on close returns the toggle to its normal state, so the next click raises
        /// Checked and opens the menu again.
        /// </summary>
        void ContextMenu_Closed(object sender, AW.RoutedEventArgs e)
        {
            if (ButtonDriveOptions != null)
            {
                ButtonDriveOptions.IsChecked = false;
            }
        }

        /// <summary>
        /// Menu items inherit the drive as DataContext, so the drive is taken from the clicked
        /// element rather than from SelectedDrive; elements with any other DataContext are ignored
        /// without a message.
        /// </summary>
        void MenuItemUnmount_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Unmount();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorUnmounting, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as the unmount handler; errors from Reauthorize are shown in the error
        /// dialog.
        /// </summary>
        void MenuItemReauthorize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Reauthorize();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorUnmounting, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Errors from Resize are reported with the resizing message.
        /// </summary>
        void MenuItemResize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Resize();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorResizing, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Destroy from the options menu; the Destroy button further down does the same through
        /// CloudDriveStatusItem.
        /// </summary>
        void MenuItemDestroy_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Destroy();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorDestroying, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the drive, its provider and its options into a DriveSnapshot and opens the
        /// performance window modally; each missing piece ends the handler with a plain message and
        /// no window.
        /// </summary>
        void MenuItemIoPerformance_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo == null)
                {
                    MessageDialogs.ShowMessage("CloudDriveDataInfo not found.", null);
                    return;
                }

                var logicParam = new DriveSnapshot();
                // The store lock covers only the reads; a return inside the block still disposes
                // it, and the window opens after the block closes, so the lock is never held while
                // the modal dialog is up.
                using (var Context = Main.Store.UsingLockContext(null, null))
                {
                    var cloudDriveInfo = dataInfo.Item;
                    if (cloudDriveInfo == null)
                    {
                        MessageDialogs.ShowMessage("CloudDriveInfo not found.", null);
                        return;
                    }

                    logicParam.DriveId = cloudDriveInfo.Uid;
                    logicParam.Info = cloudDriveInfo;

                    // ProviderInfo
                    var providers = Main.Store.GetObjects<ProviderInfo>(true);
                    // SingleOrDefault gives null when no provider matches and throws when two
                    // share the uid; nothing here catches that exception.
                    var providerInfo = providers.SingleOrDefault(P => P.ProviderUid == cloudDriveInfo.ProviderUid);
                    logicParam.Provider = providerInfo;
                    if (providerInfo == null)
                    {
                        MessageDialogs.ShowMessage("ProviderInfo not found.", null);
                        return;
                    }

                    // CloudDriveOptions.
                    var cloudDriveOptions = Main.Store.GetFirstObject<CloudDriveOptions>(cloudDriveInfo);
                    logicParam.Options = cloudDriveOptions;
                    if (cloudDriveOptions == null)
                    {
                        MessageDialogs.ShowMessage("CloudDriveOptions not found.", null);
                        return;
                    }
                }

                // Owner is set only when a main window exists; without one the dialog opens
                // unowned.
                var window = new Performance(new PerformanceLogic(logicParam));
                if (MainWindow.Instance != null)
                {
                    window.Owner = MainWindow.Instance;
                }

                window.ShowDialog();
            }
        }

        /// <summary>
        /// The cache is cleared only when the user answers Yes; the completion notice follows only
        /// if ClearCache returns without throwing, since an exception jumps straight to the error
        /// dialog.
        /// </summary>
        void MenuItemClearCache_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        if (ConfirmDialogService.DoDeleteCache() == TaskDialogResult.Yes)
                        {
                            dataInfo.ClearCache();
                            ConfirmDialogService.DoDeleteCacheCompleted();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorClearingCache, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls SetCacheSize on the drive from the menu item's DataContext; failures appear in the
        /// cache size error dialog.
        /// </summary>
        void MenuItemSetCacheSize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.SetCacheSize();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorSettingCacheSize, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls Cleanup on the drive; errors use the cleanup message.
        /// </summary>
        void MenuItemCleanup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Cleanup();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorCleaningUp, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls SetDataDuplication on the drive; errors use the data duplication message.
        /// </summary>
        void MenuItemDataDuplication_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.SetDataDuplication();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorToggleDataDuplication, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls SetReadOnly on the drive; errors use the read-only message.
        /// </summary>
        void MenuItemReadOnly_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.SetReadOnly();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorSettingReadOnly, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls SetDriveLetterEnabled on the drive; errors use the drive letter message.
        /// </summary>
        void MenuItemDriveLetter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.SetDriveLetterEnabled();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorToggleDriveLetter, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls Remount on the drive; errors use the remount message.
        /// </summary>
        void MenuItemRemount_Click(object sender, AW.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveDataInfo;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Remount();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorRemount, ex);
                    }
                }
            }
        }

        /// <summary>
        /// The mount-state buttons sit under the status view, whose DataContext is bound to the
        /// drive's DriveStatus, so they cast to CloudDriveStatusItem instead of CloudDriveDataInfo.
        /// </summary>
        void ButtonDestroy_Click(object sender, AW.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveStatusItem;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.Destroy();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorDestroying, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls PromptUnlock on the status item; errors use the unlocking message.
        /// </summary>
        void ButtonUnlock_Click(object sender, AW.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveStatusItem;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.PromptUnlock();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorUnlockingDrive, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Calls RetryMount on the status item; errors use the mounting message.
        /// </summary>
        void ButtonRetryMount_Click(object sender, AW.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveStatusItem;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.RetryMount();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorMountingDrive, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Shares the mounting error message with the retry button; only the status item method
        /// differs.
        /// </summary>
        void ButtonReauthorizeMount_Click(object sender, AW.RoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var dataInfo = element.DataContext as CloudDriveStatusItem;
                if (dataInfo != null)
                {
                    try
                    {
                        dataInfo.ReauthorizeMount();
                    }
                    catch (Exception ex)
                    {
                        MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorMountingDrive, ex);
                    }
                }
            }
        }
    }
}
