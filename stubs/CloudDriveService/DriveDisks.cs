// Stand-in for the cloud drive service (a host): the disk that a mounted drive shows as, and the
// volume on it, listed in the store as BasicDiskInfo and BasicVolumeInfo. Only the listing exists;
// no disk is created in the system.
using System;
using System.Linq;
using CloudDriveComm.Info;
using CoveNative.Com;
using CoveNative.Extensions;
using CoveNative.Info;
using CoveNative.winioctl;
using CoveUtil.OmniStore;

namespace CloudDriveServiceStandIn
{
    internal sealed class DriveDisks
    {
        private readonly Store _store;

        public DriveDisks(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Lists the drive's disk under the lowest free disk number and, when the drive was
        /// formatted, its volume with the drive's name as label and the first free drive letter.
        /// </summary>
        public void Add(CloudDriveInfo drive, VdsCom.VDS_FILE_SYSTEM_TYPE? fileSystem)
        {
            var used = _store.GetObjects<BasicDiskInfo>().Select(d => d.Value.DiskIndex).ToList();
            uint index = 0;
            while (used.Contains(index))
                index++;

            var disk = new VdsBasicDisk
            {
                DiskIndex = index,
                BasicVolumes = new Guid[0],
                DiskProperties2 = new VdsCom.VDS_DISK_PROP2
                {
                    BusType = VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeVirtual,
                    dwDeviceType = FILE_DEVICE.FILE_DEVICE_DISK,
                    dwMediaType = STORAGE_MEDIA_TYPE.FixedMedia,
                    ulBytesPerSector = drive.BlockSize,
                    pwszDevicePath = @"\\.\PhysicalDrive" + index,
                },
            };
            if (fileSystem.HasValue)
            {
                var volume = new VdsBasicVolume
                {
                    VolumeProperties = new VdsCom.VDS_VOLUME_PROP { id = Guid.NewGuid() },
                    FileSystemProperties = new VdsCom.VDS_FILE_SYSTEM_PROP { type = fileSystem.Value, pwszLabel = drive.Name },
                    AccessPaths = FreeLetter() is string letter ? new[] { new VdsAccessPath { sAccessPath = letter } } : new VdsAccessPath[0],
                    Size = drive.Size,
                    FreeSpace = drive.Size,
                };
                disk.BasicVolumes = new[] { volume.VolumeProperties.id };
                _store.Add(new BasicVolumeInfo { Value = volume });
            }
            _store.Add(new BasicDiskInfo { Value = disk });
            drive.StorageDeviceNumber = index;
            _store.Save(drive);
        }

        public void Remove(CloudDriveInfo drive)
        {
            var disk = Disk(drive);
            if (disk == null)
                return;
            foreach (var volume in _store.GetObjects<BasicVolumeInfo>().Where(v => disk.Value.BasicVolumes.Contains(v.Value.VolumeProperties.id)).ToList())
                _store.Delete(_store.GetObjectId(volume));
            _store.Delete(_store.GetObjectId(disk));
            drive.StorageDeviceNumber = null;
            _store.Save(drive);
        }

        public void Resize(CloudDriveInfo drive)
        {
            var volume = Volume(drive);
            if (volume == null)
                return;
            volume.Value.Size = drive.Size;
            volume.Value.FreeSpace = drive.Size;
            _store.Save(volume);
        }

        /// <summary>Gives the drive's volume the first free drive letter unless it has one; returns its letter.</summary>
        public string AssignLetter(CloudDriveInfo drive)
        {
            var volume = Volume(drive) ?? throw new InvalidOperationException("The drive has no volume to give a drive letter to.");
            string letter = volume.Value.AccessPaths.Select(p => p.sAccessPath).FirstOrDefault(p => p.IsRootDirectory());
            if (letter != null)
                return letter;
            letter = FreeLetter() ?? throw new InvalidOperationException("No drive letter is free.");
            volume.Value.AccessPaths = volume.Value.AccessPaths.Concat(new[] { new VdsAccessPath { sAccessPath = letter } }).ToArray();
            _store.Save(volume);
            return letter;
        }

        public void RemoveLetters(CloudDriveInfo drive)
        {
            var volume = Volume(drive) ?? throw new InvalidOperationException("The drive has no volume.");
            volume.Value.AccessPaths = volume.Value.AccessPaths.Where(p => !p.sAccessPath.IsRootDirectory()).ToArray();
            _store.Save(volume);
        }

        private BasicDiskInfo Disk(CloudDriveInfo drive)
        {
            return drive.StorageDeviceNumber == null ? null : _store.GetObjects<BasicDiskInfo>().FirstOrDefault(d => d.Value.DiskIndex == drive.StorageDeviceNumber.Value);
        }

        private BasicVolumeInfo Volume(CloudDriveInfo drive)
        {
            var disk = Disk(drive);
            return disk == null ? null : _store.GetObjects<BasicVolumeInfo>().FirstOrDefault(v => disk.Value.BasicVolumes.Contains(v.Value.VolumeProperties.id));
        }

        /// <summary>The first of D:\ to Z:\ that no listed volume has.</summary>
        private string FreeLetter()
        {
            var used = _store.GetObjects<BasicVolumeInfo>().SelectMany(v => v.Value.AccessPaths).Select(p => p.sAccessPath.ToUpperInvariant()).ToList();
            for (char c = 'D'; c <= 'Z'; c++)
            {
                string letter = c + @":\";
                if (!used.Contains(letter))
                    return letter;
            }
            return null;
        }
    }
}
