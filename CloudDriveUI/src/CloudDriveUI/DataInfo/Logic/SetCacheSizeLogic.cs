/*
 * Backs a window for changing a mounted cloud drive's cache: it offers size choices, a cache type
 * and a write/read split, validates them, and turns them into a set-cache-size task state.
 * InitializeUI seeds the values from the drive's current CacheConfiguration and then attaches the
 * size picker's logic. Attaching the picker hooks its validation, and OnChanged re-runs it on
 * every change. The window's own validation copies the picker's result. GetState reads the same
 * values back to fill the task.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Validation2;
using CacheModels;

namespace CloudDriveUI.DataInfo.Logic
{
    internal sealed partial class SetCacheSizeLogic : ValidatedControlLogic<UI.SetCacheSizeWindow, MountedDriveModel>
    {

        /// <summary>
        /// Property names under which the values are stored and read through GetValue and
        /// AddIfAbsent.
        /// </summary>
        static SetCacheSizeLogic()
        {
            DriveNameProperty = "DriveName";
            DriveSizeProperty = "DriveSize";
            CacheSizeSelectedProperty = "CacheSizeSelected";
            CacheTypesProperty = "CacheTypes";
            CacheTypeSelectedProperty = "CacheTypeSelected";
            ProportionalCacheValueProperty = "ProportionalCacheValue";
        }

        /// <summary>
        /// Lists the sizes the picker offers, in bytes: 0, then 1–10 GB, then 100–500 GB in steps
        /// of 100, keeping only sizes no larger than the drive. A 250 GB drive gets 0, 1–10 GB, 100
        /// and 200 GB, which is 13 entries. With no initial state it returns null.
        /// </summary>
        public IEnumerable<ulong> CacheSizes
        {
            get
            {
                if ((InitialState == null))
                {
                    return null;
                }
                else
                {
                    ulong driveSizeBytes = InitialState.CloudDrive.Size;
                    List<ulong> Values = new List<ulong>();

                    // Always allow 0 GB
                    Values.Add(0);

                    // Allow 1 GB - 10 GB
                    for (ulong i = 1L; (i <= 10L); i += 1L)
                    {
                        // 1073741824 bytes is 1 GiB, so the loop counter is a count of GiB.
                        ulong value = ((ulong)(1073741824L * i));
                        if ((value > driveSizeBytes))
                        {
                            continue;
                        }
                        Values.Add(value);
                    }

                    // Allow 100 GB - 500 GB
                    for (ulong i = 100L; (i <= 500L); i += 100L)
                    {
                        ulong value = ((ulong)(1073741824L * i));
                        if ((value > driveSizeBytes))
                        {
                            continue;
                        }
                        Values.Add(value);
                    }

                    // The list is replaced only when its contents differ, so repeated reads for an
                    // unchanged drive return the same list instance.
                    if (((CacheSizesValue == null) 
                                || (CacheSizesValue.SequenceEqual(Values) == false)))
                    {
                        CacheSizesValue = Values;
                    }

                    return CacheSizesValue;
                }
            }
        }

        /// <summary>
        /// The split slider is shown only while the proportional type is selected; any other
        /// selection, including none, collapses it.
        /// </summary>
        public Visibility ProportionalCacheVisibility
        {
            get
            {
                // The comparison uses the same localized resource as the combo box.
                if ((Operators.CompareString(GetValue<string>(CacheTypeSelectedProperty), My.Resources.ResourceUI.CacheTypes_Proportional, false) == 0))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public string ProportionalCacheWriteText
        {
            get
            {
                // The slider value is the write fraction: 0.25 gives "Write 25%", and the read
                // text gives "Read 75%".
                double value = GetValue<double>(ProportionalCacheValueProperty);
                return ("Write "
                            + ((int)(Math.Round((value * 100.0)))).ToString() + "%");
            }
        }

        public string ProportionalCacheReadText
        {
            get
            {
                // Read is the complement of the write fraction. Each label rounds separately, so
                // the two percentages are derived independently.
                double value = (1.0 - GetValue<double>(ProportionalCacheValueProperty));
                return ("Read "
                            + ((int)(Math.Round((value * 100.0)))).ToString() + "%");
            }
        }

        /// <summary>
        /// Matches the selected type against the same localized names offered in the combo box. An
        /// unrecognised value yields "?".
        /// </summary>
        public string CacheTypeTooltip
        {
            get
            {
                string cacheType = GetValue<string>(CacheTypeSelectedProperty);
                if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Expandable, false) == 0))
                {
                    return My.Resources.ResourceUI.CacheTypes_ExpandableTooltip;
                }
                else if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Fixed, false) == 0))
                {
                    return My.Resources.ResourceUI.CacheTypes_FixedTooltip;
                }
                else if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Proportional, false) == 0))
                {
                    return My.Resources.ResourceUI.CacheTypes_ProportionalTooltip;
                }
                else
                {
                    return "?";
                }
            }
        }



        #region Controls

        SizePickerLogic _CacheSizeLogic
        {
            get
            {
                return __CacheSizeLogic;
            }
            // The synchronized setter moves the validation handler from the previous picker logic
            // to the new one. This keeps at most one subscription per assignment and leaves a
            // replaced picker unhooked.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {

                EventHandler<ValidatedControlLogic<UI.Parts.SizeSelector, object>.ValidateEventArgs> _CacheSizeLogic_ValidateWeakHandler = _CacheSizeLogic_ValidateWeak;
                var OldValue = __CacheSizeLogic;
                if (OldValue != null)
                {
                    OldValue.ValidateWeak -= _CacheSizeLogic_ValidateWeakHandler;
                }
                __CacheSizeLogic = value;

                // OldValue is reused here to hold the newly assigned logic.
                OldValue = __CacheSizeLogic;
                if (OldValue != null)
                {
                    OldValue.ValidateWeak += _CacheSizeLogic_ValidateWeakHandler;
                }
            }
        }

        /// <summary>
        /// Validates the size picker against this window's own selected size, not the picker's. A
        /// missing size fails with the invalid-size reason, and a size above the drive size fails
        /// with the too-large reason. Any other size leaves the result untouched.
        /// </summary>
        void _CacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.SizeSelector, object>.ValidateEventArgs e)
        {
            ulong driveSize = InitialState.CloudDrive.Size;
            ulong? specifiedCachedSize = GetValue<ulong?>(CacheSizeSelectedProperty);
            if ((specifiedCachedSize == null))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = My.Resources.ResourceUI.Create_InvalidCacheSize;
                return;
            }
            if ((specifiedCachedSize.Value > driveSize))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = My.Resources.ResourceUI.Create_CacheLargerThanSize;
            }
        }

        /// <summary>
        /// Window-level check. Before InitializeUI attaches a picker the window is invalid with no
        /// reason. After that it fails whenever the picker is invalid and reports the picker's
        /// reason.
        /// </summary>
        void SetCacheSizeLogic_ValidateWeak(object sender, ValidateEventArgs e)
        {
            if ((_CacheSizeLogic == null))
            {
                e.Result.IsValid = false;
                return;
            }
            if ((_CacheSizeLogic.IsValid == false))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = _CacheSizeLogic.InvalidReason;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors hook the window-level validation. Without an initial state,
        /// InitializeUI seeds nothing and CacheSizes stays null.
        /// </summary>
        public SetCacheSizeLogic()
        {
            ValidateWeak += SetCacheSizeLogic_ValidateWeak;
        }

        public SetCacheSizeLogic(MountedDriveModel InitialState) : base(InitialState)
        {
            ValidateWeak += SetCacheSizeLogic_ValidateWeak;
        }

        #endregion

        #region Initialization

        protected override void InitializeUI()
        {
            if (InitialState != null)
            {
                // The local copy shadows the property for the rest of the block.
                MountedDriveModel InitialState = this.InitialState;

                AddIfAbsent(DriveNameProperty, InitialState.MountedDriveName);
                AddIfAbsent(DriveSizeProperty, new CoveUtil.Info.DataSizeInfo(InitialState.CloudDrive.Size, false));
                AddIfAbsent(CacheTypesProperty, new string[] {
                            My.Resources.ResourceUI.CacheTypes_Expandable,
                            My.Resources.ResourceUI.CacheTypes_Fixed,
                            My.Resources.ResourceUI.CacheTypes_Proportional});

                // The current cache settings of the drive decide which type, split and size the
                // window starts with.
                var Config = new CacheConfiguration(InitialState.CloudDrive);

                switch (Config.CacheType)
                {
                    case CacheConfiguration.CacheMode.Expandable:
                        {
                            AddIfAbsent(CacheTypeSelectedProperty, My.Resources.ResourceUI.CacheTypes_Expandable);
                            // Non-proportional modes seed an even split, so switching to
                            // Proportional starts at 50/50.
                            AddIfAbsent(ProportionalCacheValueProperty, 0.5);
                            // For expandable caches the starting size comes from ReadCacheSize,
                            // while the other modes use TotalCacheSize.
                            AddIfAbsent(CacheSizeSelectedProperty, Config.ReadCacheSize);
                            break;
                        }

                    case CacheConfiguration.CacheMode.Fixed:
                        {
                            AddIfAbsent(CacheTypeSelectedProperty, My.Resources.ResourceUI.CacheTypes_Fixed);
                            AddIfAbsent(ProportionalCacheValueProperty, 0.5);
                            AddIfAbsent(CacheSizeSelectedProperty, Config.TotalCacheSize.Value);
                            break;
                        }

                    case CacheConfiguration.CacheMode.Proportional:
                        {
                            AddIfAbsent(CacheTypeSelectedProperty, My.Resources.ResourceUI.CacheTypes_Proportional);
                            // The slider starts at the saved write fraction of the total. A total
                            // of zero starts at an even 50/50 instead.
                            AddIfAbsent(ProportionalCacheValueProperty, (Config.TotalCacheSize.Value == 0 ? 0.5 : (Config.WriteCacheSize.Value / (double)Config.TotalCacheSize.Value)));
                            AddIfAbsent(CacheSizeSelectedProperty, Config.TotalCacheSize.Value);
                            break;
                        }
                }

                // Store the control logic.
                _CacheSizeLogic = Control.SizePickerCacheSize.Logic;
            }
        }

        #endregion

        #region Task State

        public sealed partial class SetCacheSizeState
        {
            /// <summary>
            /// Each state starts with a new task state for GetState to fill in.
            /// </summary>
            public SetCacheSizeState()
            {
                TaskState = new CloudDriveComm.Info.TaskStates.SetCacheSizeTaskState();
            }
        }

        /// <summary>
        /// Builds the task from the current values. The selected size must be set, since reading
        /// Value on an empty ulong? throws InvalidOperationException. For an unrecognised type,
        /// only the drive name is filled.
        /// </summary>
        public SetCacheSizeState GetState()
        {
            var ret = new SetCacheSizeState();

            ret.TaskState.DriveName = InitialState.MountedDriveName;

            string cacheType = GetValue<string>(CacheTypeSelectedProperty);
            if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Expandable, false) == 0))
            {
                ret.TaskState.WriteCacheFixed = false;
                ret.TaskState.NewCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
                // Expandable leaves the write cache unfixed and sets the write map limit to
                // ulong.MaxValue.
                ret.TaskState.WriteMapMaximumSize = ulong.MaxValue;
            }
            else if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Fixed, false) == 0))
            {
                ret.TaskState.WriteCacheFixed = true;
                ret.TaskState.NewCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
                // Fixed caps the write map at the whole cache size.
                ret.TaskState.WriteMapMaximumSize = ret.TaskState.NewCacheSize;
            }
            else if ((Operators.CompareString(cacheType, My.Resources.ResourceUI.CacheTypes_Proportional, false) == 0))
            {
                // For a 10 GiB total (10737418240 bytes) and fraction 0.3, writeSize rounds to
                // 3221225472 and readSize is 7516192768. Their sum gives back the total, and the
                // write map is capped at the write part.
                double proportional = GetValue<double>(ProportionalCacheValueProperty);
                double totalSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
                double writeSize = Math.Round((totalSize * proportional));
                double readSize = (totalSize - writeSize);
                ret.TaskState.WriteCacheFixed = true;
                ret.TaskState.WriteMapMaximumSize = (ulong)Math.Round(writeSize);
                ret.TaskState.NewCacheSize = ((ulong)Math.Round(readSize) + (ulong)Math.Round(writeSize));
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Re-runs the picker's validation after the base handling. The window-level check reads
        /// the picker's IsValid and InvalidReason, so they must reflect the latest values.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();
            if ((_CacheSizeLogic != null))
            {
                _CacheSizeLogic.Validate();
            }
        }
    }
}
