/*
 * Wraps a BasicVolumeInfo item so the UI can show it, reading its name and best access path from
 * the shared store while holding the store's lock. Equality and hashing use only the VDS volume
 * property id, so two wrappers of the same volume match even if they hold different item objects.
 * Each member takes the lock before it touches Item and leaves through one Cleanup label, so the
 * lock is released before the method returns.
 */
using System;

using CloudDriveComm;

using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;

using CoveNative.Com;

using CloudDriveComm.Info;

namespace CloudDriveUI.DataInfo
{
    public sealed class BasicVolumeDataInfo : BaseSpecificItemDataInfo<BasicVolumeInfo>
    {
        public string BestAccessPath
        {
            get
            {
                string res;

                Store store;

                store = Store;

                using (store.UsingLockContext())
                {

                    // If the item has left the store, the path is null instead of being resolved
                    // from an item that is no longer there.
                    if (!Store.IsInStore(Item))
                    {
                        res = null;
                        goto Cleanup;
                    }

                    res = Item.GetBestAccessPath(Store);
                    goto Cleanup;

                }

            Cleanup:

                return res;
            }
        }

        /// <summary>
        /// The wrapper is always bound to Main.Store, so the item must be found in that store for
        /// the name and path lookups to succeed.
        /// </summary>
        public BasicVolumeDataInfo(BasicVolumeInfo BasicVolume)
            : base(Main.Store, BasicVolume)
        {
        }

        public override string ToString()
        {
            Store store;

            string res;

            store = Store;

            using (store.UsingLockContext())
            {

                if (!Store.IsInStore(Item))
                {
                    // A "?" is shown while the item is absent from the store.
                    res = "?";
                    goto Cleanup;
                }

                res = Item.GetName(Store);
                goto Cleanup;

            }

        Cleanup:

            return res;
        }
        public override bool Equals(object a)
        {
            BasicVolumeDataInfo that;

            bool res;
            
            that = a as BasicVolumeDataInfo;

            Store store;
            
            // A null argument or one of another type is never equal.
            if (that == null)
            {
                res = false;
                goto Cleanup;
            }

            store = Store;

            using (store.UsingLockContext())
            {
                
                VdsCom.VDS_VOLUME_PROP thisProps;
                VdsCom.VDS_VOLUME_PROP thatProps;
                
                // A null item on either side makes the result false, even when both items are
                // null.
                if (Item == null)
                {
                    res = false;
                    goto Cleanup;
                }

                if (that.Item == null)
                {
                    res = false;
                    goto Cleanup;
                }
                
                thisProps = Item.Value.VolumeProperties;
                thatProps = that.Item.Value.VolumeProperties;

                // Only the id is compared, so changes to other volume properties do not affect
                // equality.
                res = thisProps.id.Equals(thatProps.id);
                goto Cleanup;

            }

        Cleanup:

            return res;
        }
        public override int GetHashCode()
        {
            int res;

            Store store;

            store = Store;

            using (store.UsingLockContext())
            {
                
                // The base hash is used when there is no item, and Equals treats any such wrapper
                // as unequal to every other object.
                if (Item == null)
                {
                    res = base.GetHashCode();
                    goto Cleanup;
                }

                VdsCom.VDS_VOLUME_PROP volumeProps;

                volumeProps = Item.Value.VolumeProperties;

                // This hashes the same id that Equals compares, so wrappers that are equal always
                // share a hash code.
                res = volumeProps.id.GetHashCode();
                goto Cleanup;

            }

        Cleanup:

            return res;
        }
    }
}
