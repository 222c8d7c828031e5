/*
 * Backs the local-disk login panel. It builds a list of candidate volumes from the shared store,
 * lets the user pick one or browse to a folder on one, and hands back the chosen entry. Reading
 * Drives rebuilds the list every time: it filters store volumes, appends a custom-path entry,
 * sorts, and then restores or defaults the selection. The browse handler and SetCredentialValues
 * set the Path property and the _SelectCustomPath flag so that the next rebuild selects the custom
 * entry. Volume add and remove events from the store, and SetCredentialValues, call OnChanged.
 * InitializeUI wires the button and the store events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Microsoft.VisualBasic.CompilerServices;
using ccc = CloudDriveComm;
using cu = CoveUtil;
using cui = CoveUtil.DataInfo;
using CoveUtil;
using CoveNative.Info;
using System.Windows;
using CoveUtil.OmniStore;
using CoveNative.winioctl;
using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
    internal sealed class LocalLoginProviderLogic : ValidatedControlLogic<CloudDriveUI.UI.Providers.Login.Local.LoginProviderUI, object>
    {
        /// <summary>
        /// Equality and hashing use only Path, compared without regard to case, so Volume and Name
        /// play no part. For example, entries with paths "d:\data" and "D:\DATA" are equal and hash
        /// alike, because both upper-case to the same string.
        /// </summary>
        public sealed class LocalLoginProviderState
        {
            public ccc.Info.BasicVolumeInfo Volume { get; set; }

            public string Name { get; set; }

            public string Path { get; set; }

            public override bool Equals(object obj)
            {
                // Anything that is not a LocalLoginProviderState gives false. With textCompare
                // false, CompareString is a binary comparison, so case is ignored only through the
                // upper-casing.
                return (obj as LocalLoginProviderState != null) ? (Operators.CompareString(Path.ToUpperInvariant(), (obj as LocalLoginProviderState).Path.ToUpperInvariant(), false) == 0) : false;
            }

            public override int GetHashCode()
            {
                return Path.ToUpperInvariant().GetHashCode();
            }
        }

        /// <summary>
        /// These keys name values kept by the base class through GetValue, SetValue and
        /// AddIfAbsent. They are assigned in the static constructor.
        /// </summary>
        public static readonly string SelectedDriveProperty;
        public static readonly string DrivesProperty;
        public static readonly string ShowHiddenVolumesProperty;
        public static readonly string PathProperty;

        #region UI Event Handling

        private Button _ButtonBrowse;
        /// <summary>
        /// The setter detaches the handler from the old button before attaching it to the new one,
        /// so a button never gets the handler twice. Removal works with a fresh delegate because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private Button ButtonBrowse
        {
            get { return _ButtonBrowse; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                RoutedEventHandler event_ButtonBrowse_Click = new RoutedEventHandler(ButtonBrowse_Click);
                if (_ButtonBrowse != null)
                {
                    _ButtonBrowse.Click -= event_ButtonBrowse_Click;
                }
                _ButtonBrowse = value;
                if (_ButtonBrowse != null)
                {
                    _ButtonBrowse.Click += event_ButtonBrowse_Click;
                }
            }
        }

        private void ButtonBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The folder dialog opens at the computer root, so any drive can be browsed. Whether
            // the chosen folder is accepted is decided below.
            Ookii.Dialogs.VistaFolderBrowserDialog FBD = new Ookii.Dialogs.VistaFolderBrowserDialog();
            FBD.RootFolder = Environment.SpecialFolder.MyComputer;

            if (FBD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Verify that the path is valid, under one of the acceptable, drives.
                cui.DisplayDataItem<LocalLoginProviderState> MatchingDrive = DrivesValue.Where(LLPS => LLPS.Item.Volume.GetAllAccessPaths(Main.Store).Any(AP => FBD.SelectedPath.StartsWith(AP, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
                // The check runs against DrivesValue, the list from the last rebuild, and is not
                // refreshed first. For example, "D:\Backups" is accepted when a listed volume has
                // "D:\" among its access paths. A folder on a volume that was filtered out shows
                // the invalid-path message instead.
                if (MatchingDrive?.Item.Volume == null)
                {
                    CloudDriveDialogs.MessageDialogs.ShowMessage(My.Resources.ResourceUI.LocalProvider_InvalidVolumePath, My.Resources.ResourceUI.LocalProvider_InvalidVolumePathDetails);
                    return;
                }

                // Flag that we'd like to select a custom path right after the next drive refresh.
                _SelectCustomPath = true;

                // Update the custom drive path.
                this.SetValue<string>(PathProperty, FBD.SelectedPath);
            }
        }

        #endregion

        #region Drive Logic

        private cui.DisplayDataItem<LocalLoginProviderState>[] DrivesValue;
        private bool _SelectCustomPath;

        public IEnumerable<cui.DisplayDataItem<LocalLoginProviderState>> Drives
        {
            get
            {
                UpdateDrivesValue();
                return DrivesValue;
            }
        }

        /// <summary>
        /// Everything runs inside the store's lock context, so the volumes, disks and paths read
        /// here come from one consistent view. The steps are ordered: filter the volumes, add the
        /// custom entry, sort, and only then touch the selection.
        /// </summary>
        private void UpdateDrivesValue()
        {
            using (cu.DisposableContext DC = Main.Store.UsingLockContext())
            {
                List<cui.DisplayDataItem<LocalLoginProviderState>> DrivesTemp = new List<cui.DisplayDataItem<LocalLoginProviderState>>();

                IList<ccc.Info.BasicVolumeInfo> Volumes = Main.Store.GetObjects<ccc.Info.BasicVolumeInfo>(true);
                foreach (ccc.Info.BasicVolumeInfo BVI in Volumes)
                {
                    // Only volumes with a single backing disk are considered; a volume with no
                    // disk or several disks gives null and is skipped.
                    var VolumeDisks = BVI.GetVolumeDisks(Main.Store).ToArray();
                    ccc.Info.BasicDiskInfo BDI = VolumeDisks.Length == 1 ? VolumeDisks[0] : null;
                    if (BDI != null && BDI.Value.DiskProperties2.dwDeviceType == FILE_DEVICE.FILE_DEVICE_DISK)
                    {
                        // Only fixed or removable media pass this check; any other media type is
                        // left out.
                        if (BDI.Value.DiskProperties2.dwMediaType == STORAGE_MEDIA_TYPE.FixedMedia || BDI.Value.DiskProperties2.dwMediaType == STORAGE_MEDIA_TYPE.RemovableMedia)
                        {
                            // A volume must have at least CreateLogic.MinimumDriveSize free. Null
                            // AccessPaths always excludes it. An empty access-path array is
                            // allowed only while ShowHiddenVolumes is true.
                            if (BVI.Value.FreeSpace >= CreateLogic.MinimumDriveSize && BVI.Value.AccessPaths != null && (BVI.Value.AccessPaths.Length > 0 || this.GetValue<bool>(ShowHiddenVolumesProperty)))
                            {
                                // The label is the volume name, a dash, the readable free space
                                // and the localized free-space text. The entry's Name keeps the
                                // plain volume name, and Path takes the volume's best access path.
                                string Name = string.Format("{0} - {1} {2}", BVI.GetName(Main.Store), Str.ToHumanSize(BVI.Value.FreeSpace), My.Resources.ResourceUI.General_FreeSpace);
                                DrivesTemp.Add(new cui.DisplayDataItem<LocalLoginProviderState>(new LocalLoginProviderState()
                                {
                                    Volume = BVI,
                                    Name = BVI.GetName(Main.Store),
                                    Path = BVI.GetBestAccessPath(Main.Store),
                                }, S => Name));
                            }
                        }
                    }
                }

                bool SelectedCustomPath = false;

                // Add the custom path, if any.
                string CustomPath = this.GetValue<string>(PathProperty);
                // The custom entry is added only when the path starts with an access path of a
                // volume that passed the filter above. Otherwise the path is silently left out of
                // the list, though the Path property keeps it.
                if (CustomPath != null)
                {
                    ccc.Info.BasicVolumeInfo CustomBVI = DrivesTemp.Where(LLPS => LLPS.Item.Volume.GetAllAccessPaths(Main.Store).Any(AP => CustomPath.StartsWith(AP, StringComparison.OrdinalIgnoreCase))).FirstOrDefault()?.Item.Volume;
                    if (CustomBVI != null)
                    {
                        // Custom entries show the path in parentheses, and both Name and Path hold
                        // the full custom path. The free space shown is that of the volume the
                        // path lies on.
                        string Name = string.Format("({0}) - {1} {2}", CustomPath, Str.ToHumanSize(CustomBVI.Value.FreeSpace), My.Resources.ResourceUI.General_FreeSpace);
                        DrivesTemp.Add(new cui.DisplayDataItem<LocalLoginProviderState>(new LocalLoginProviderState()
                        {
                            Volume = CustomBVI,
                            Name = CustomPath,
                            Path = CustomPath
                        }, S => Name));

                        // The flag is consumed here, so only the first rebuild after a browse or
                        // credential load forces the custom entry to be selected.
                        if (_SelectCustomPath)
                        {
                            _SelectCustomPath = false;
                            this.SetValue(SelectedDriveProperty, DrivesTemp.Last());
                            SelectedCustomPath = true;
                        }
                    }
                }

                // Sort and update property values.

                IEnumerable<cui.DisplayDataItem<LocalLoginProviderState>> Drives;
                // The query is deferred: it runs at SequenceEqual and again at ToArray. A custom
                // entry shares its Volume with its drive, so the two sort together.
                Drives = from item in DrivesTemp
                         orderby item.Item.Volume descending
                         select item;

                // The array and the selection are replaced only when the new sequence differs item
                // by item from the stored one. Repeated reads of Drives therefore leave the user's
                // choice alone.
                if (DrivesValue == null || !DrivesValue.SequenceEqual(Drives))
                {
                    DrivesValue = Drives.ToArray();

                    // Re-select the last selected drive.
                    var LastSelectedDrive = this.GetValue<cui.DisplayDataItem<LocalLoginProviderState>>(SelectedDriveProperty);
                    if (LastSelectedDrive != null)
                    {
                        // This re-selection matches paths case-sensitively, unlike Equals, and
                        // takes the first entry with that path.
                        cui.DisplayDataItem<LocalLoginProviderState> NewSelection = DrivesValue.FirstOrDefault(S => Operators.CompareString(S.Item.Path, LastSelectedDrive.Item.Path, false) == 0);
                        if (NewSelection != null)
                        {
                            this.SetValue(SelectedDriveProperty, NewSelection);
                            SelectedCustomPath = true;
                        }
                    }

                    // The default is the first entry in ascending volume order, which is the end
                    // of the displayed order when no two volumes compare equal. An empty list sets
                    // the selection to null.
                    if (!SelectedCustomPath)
                    {
                        Drives = from item in DrivesTemp
                                 orderby item.Item.Volume ascending
                                 select item;

                        this.SetValue(SelectedDriveProperty, Drives.FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Shown only for a selected volume whose single disk reports removable media. With no
        /// selection, or a volume with no disk, it stays collapsed.
        /// </summary>
        public Visibility RemovableDriveVisibility
        {
            get
            {
                cui.DisplayDataItem<LocalLoginProviderState> SelectedDrive = this.GetValue<cui.DisplayDataItem<LocalLoginProviderState>>(SelectedDriveProperty);
                if (SelectedDrive == null)
                    return Visibility.Collapsed;
                var Disk = SelectedDrive.Item.Volume.GetVolumeDisks(Main.Store).SingleOrDefault();
                if (Disk == null)
                    return Visibility.Collapsed;

                if (Disk.Value.DiskProperties2.dwMediaType == STORAGE_MEDIA_TYPE.RemovableMedia)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public Visibility CloudDriveWarningVisibility
        {
            get
            {
                cui.DisplayDataItem<LocalLoginProviderState> SelectedDrive = this.GetValue<cui.DisplayDataItem<LocalLoginProviderState>>(SelectedDriveProperty);
                if (SelectedDrive == null)
                    return Visibility.Collapsed;
                var Disk = SelectedDrive.Item.Volume.GetVolumeDisks(Main.Store).SingleOrDefault();
                if (Disk == null)
                    return Visibility.Collapsed;

                // The device path is lowercased, so the fixed marker below matches whatever its
                // case. The warning shows only when the marker appears in the path.
                string DevicePath = Disk.Value.DiskProperties2.pwszDevicePath.ToLowerInvariant();
                if (DevicePath.Contains(@"diskevtanixcloudfs"))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        #endregion

        static LocalLoginProviderLogic()
        {
            SelectedDriveProperty = "SelectedDrive";
            DrivesProperty = "Drives";
            ShowHiddenVolumesProperty = "ShowHiddenVolumes";
            PathProperty = "Path";
        }

        /// <summary>
        /// Validation is wired at construction, so it applies before InitializeUI runs.
        /// </summary>
        public LocalLoginProviderLogic()
        {
            ValidateWeak += LocalLoginProviderLogic_ValidateWeak;
        }

        private void LocalLoginProviderLogic_ValidateWeak(object sender, ValidatedControlLogic<CloudDriveUI.UI.Providers.Login.Local.LoginProviderUI, object>.ValidateEventArgs e)
        {
            // Reading Drives here rebuilds the list, so the check sees current volumes. An empty
            // list fails with the no-drives reason; a list with nothing selected fails with the
            // no-selection reason.
            if (Drives != null && Drives.Any())
            {
                // Validate that this drive can be selected.
                if (this.GetValue<cui.DisplayDataItem<LocalLoginProviderState>>(SelectedDriveProperty) == null)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = My.Resources.ResourceUI.LocalProvider_NoDriveSelected;
                }
            }
            else
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = My.Resources.ResourceUI.LocalProvider_NoDrives;
            }
        }

        #region Store Event Handling

        private CoveUtil.OmniStore.Store __Store;
        /// <summary>
        /// Uses the same detach-then-attach pattern as ButtonBrowse, so replacing the store never
        /// leaves handlers on both the old and new store.
        /// </summary>
        private CoveUtil.OmniStore.Store _Store
        {
            get { return __Store; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<CoveUtil.OmniStore.Store.ItemAddedWeakEventArgs> event__Store_ItemAddedWeak = new EventHandler<CoveUtil.OmniStore.Store.ItemAddedWeakEventArgs>(_Store_ItemAddedWeak);
                EventHandler<CoveUtil.OmniStore.Store.ItemRemovedWeakEventArgs> event__Store_ItemRemovedWeak = new EventHandler<CoveUtil.OmniStore.Store.ItemRemovedWeakEventArgs>(_Store_ItemRemovedWeak);
                if (__Store != null)
                {
                    __Store.ItemAddedWeak -= event__Store_ItemAddedWeak;
                    __Store.ItemRemovedWeak -= event__Store_ItemRemovedWeak;
                }
                __Store = value;
                if (__Store != null)
                {
                    __Store.ItemAddedWeak += event__Store_ItemAddedWeak;
                    __Store.ItemRemovedWeak += event__Store_ItemRemovedWeak;
                }
            }
        }

        #endregion

        /// <summary>
        /// ShowHiddenVolumes defaults to false only if no value was set earlier. The store is
        /// hooked last, after the button and the default.
        /// </summary>
        protected override void InitializeUI()
        {
            ButtonBrowse = Control.ButtonBrowse;

            this.AddIfAbsent<bool>(ShowHiddenVolumesProperty, false);

            _Store = Main.Store;
        }

        private void _Store_ItemAddedWeak(object sender, CoveUtil.OmniStore.Store.ItemAddedWeakEventArgs e)
        {
            // Only changes to volume records lead to OnChanged; other stored types are ignored.
            if (e.StoredType == typeof(ccc.Info.BasicVolumeInfo))
            {
                OnChanged();
            }
        }

        private void _Store_ItemRemovedWeak(object sender, CoveUtil.OmniStore.Store.ItemRemovedWeakEventArgs e)
        {
            if (e.StoredType == typeof(ccc.Info.BasicVolumeInfo))
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Exact, case-sensitive path matches against the freshly rebuilt list are tried first.
        /// Failing that, a path under a listed volume becomes the custom path. For example,
        /// "E:\Backups" with a volume at "E:\" sets Path and the flag. The next read of Drives then
        /// appends "(E:\Backups)" and selects it. A DrivePath on no listed volume changes nothing,
        /// and a missing key only calls OnChanged.
        /// </summary>
        public void SetCredentialValues(IDictionary<string, string> Values)
        {
            // Set a custom path if no drive matches this path.
            if (Values.ContainsKey("DrivePath"))
            {
                string DrivePath = Values["DrivePath"];

                // Check if we have a DrivePath that has matches on the drives.
                bool SelectedDrive = false;
                foreach (var drive in Drives)
                {
                    if (Operators.CompareString(drive.Item.Path, DrivePath, false) == 0)
                    {
                        this.SetValue(SelectedDriveProperty, drive);
                        SelectedDrive = true;
                        break;
                    }
                }

                if (!SelectedDrive)
                {
                    // Otherwise check if a volume matches our path, and use the path as a custom path.
                    var RevDrive = DrivesValue.Where(LLPS => LLPS.Item.Volume.GetAllAccessPaths(Main.Store).Any(AP => DrivePath.StartsWith(AP, StringComparison.OrdinalIgnoreCase))).FirstOrDefault()?.Item.Volume;
                    if (RevDrive != null)
                    {
                        this.SetValue(PathProperty, Values["DrivePath"]);

                        // Then, also ensure we can select it after the drive update.
                        _SelectCustomPath = true;

                        // Select the custom path among the refreshed drives.
                        foreach (var drive in Drives)
                        {
                            if (Operators.CompareString(drive.Item.Path, DrivePath, false) == 0)
                            {
                                this.SetValue(SelectedDriveProperty, drive);
                                break;
                            }
                        }
                    }
                }
            }

            OnChanged();
        }

        /// <summary>
        /// Needs a selection to exist, as validation requires, and returns the selected entry's
        /// state object, not a copy.
        /// </summary>
        public LocalLoginProviderState GetState()
        {
            return this.GetValue<cui.DisplayDataItem<LocalLoginProviderState>>(SelectedDriveProperty).Item;
        }
    }
}
