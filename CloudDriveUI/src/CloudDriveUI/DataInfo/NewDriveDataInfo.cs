/*
 * Describes the "new drive" entry shown alongside existing drives, and exposes the list of
 * providers a drive can be created for. It watches ProviderInfo and Options items in the shared
 * store and reports both as a change of Providers, so the list is rebuilt when providers or the
 * experimental-provider setting change. Providers are filtered by visibility, wrapped in
 * ProviderDataInfo objects that point back to this instance, and sorted by name. Identity is
 * fixed: Key, Uid and Equals treat every instance as the same entry.
 */
using System;
using System.Collections.Generic;
using CloudDriveComm;
using CloudDriveComm.Info;
using CoveUtil.OmniStore;
using CoveUtil.OmniStore.Accessors;
using CoveUtil.DataInfo;
using CoveUtil;
using CloudDriveUI.My;
using System.Linq;
using CloudDriveUI.UI.Model;

namespace CloudDriveUI.DataInfo
{
    /// <summary>
    /// Information about a drive type and an associated drive being created for it.
    /// </summary>
    public sealed class NewDriveDataInfo : BaseItemsDataInfo<ProviderInfo>, IDrive
    {
        /// <summary>
        /// Created lazily on the first read of DriveStatus, with a null item because no drive
        /// exists yet.
        /// </summary>
        private DriveStatusDataInfo DriveStatusValue;
        private bool IsSelectedValue;

        public string Title
        {
            get { return My.Resources.ResourceUI.NewDriveDataInfo_NewDrive; }
        }

        /// <summary>
        /// Read by Providers to decide whether experimental providers are listed; a null Item is
        /// treated the same as the setting being off.
        /// </summary>
        private SingleItem<Options> CloudOptions;

        public IEnumerable<ProviderDataInfo> Providers
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    // If any provider item has left the store, an empty list is returned rather
                    // than wrapping items that are no longer in it.
                    if (Items.Any(Item => !Store.IsInStore(Item)))
                    {
                        return new ProviderDataInfo[] { };
                    }
                    // With experimental providers shown, every provider except Invisible ones is
                    // listed; otherwise only Default ones are, so a provider that is neither
                    // Default nor Invisible appears only in the first case.
                    if (CloudOptions.Item != null && CloudOptions.Item.ShowExperimentalProviders)
                    {
                        return Items.Where(P => P.Visibility != ProviderInfo.ProviderVisibility.Invisible).Select(Item => new ProviderDataInfo(Item, this)).OrderBy(P => P.Name);
                    }
                    else
                    {
                        return Items.Where(P => P.Visibility == ProviderInfo.ProviderVisibility.Default).Select(Item => new ProviderDataInfo(Item, this)).OrderBy(P => P.Name);
                    }
                }
            }
        }

        public DriveStatusDataInfo DriveStatus
        {
            get
            {
                if (DriveStatusValue == null)
                {
                    DriveStatusValue = new DriveStatusDataInfo(null);
                }

                return DriveStatusValue;
            }
        }


        public NewDriveDataInfo() : base(Main.Store, requireItems: false, summaryEvents: PropertyChangeTypes.AllExceptStore)
        {
            CloudOptions = new SingleItem<Options>(Main.Store, true);

            // Both registrations report under the single name Providers, so a change to either
            // providers or options refreshes the provider list.
            this.RegisterWatchType<ProviderInfo>("Providers");
            this.RegisterWatchType<Options>("Providers");
        }

        public override string Key
        {
            get { return "NewDriveDataInfo"; }
        }

        public new Guid? Uid
        {
            get
            {
                return new Guid("{C07AC50D-A2DD-4E9A-B369-0C2CEB899203}"); //makes this id unique
            }
        }

        public bool IsAutoSelectable
        {
            get
            {
                return true;
            }
        }

        public DateTime AutoSelectTimestamp
        {
            get
            {
                return DateTime.MinValue;
            }
        }

        public bool IsSelected
        {
            get { return IsSelectedValue; }
            set
            {
                // Raises IsSelected only on a real change, so setting the same value twice
                // notifies once.
                if (value != IsSelectedValue)
                {
                    IsSelectedValue = value;
                    RaiseChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Any two NewDriveDataInfo instances compare equal, matching the constant Key and Uid, so
        /// a newly built instance counts as the same entry as an earlier one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is NewDriveDataInfo)) return false;

            return true;
        }
    }
}
