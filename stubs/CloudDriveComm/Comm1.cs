// Stand-in for the maker's CloudDriveComm library: a client connection to the cloud drive service
// (CloudDriveComm.Comm1). Each call goes to the in-process service stand-in; objects handed over
// are copied as they would be on the wire, so caller and service never share an instance.
using System;
using System.Collections.Generic;
using System.Linq;
using CloudDriveComm.Info;
using CloudDriveServiceStandIn;
using CoveUtil.OmniStore;

namespace CloudDriveComm
{
    public sealed class Comm1
    {
        /// <summary>A provider folder's listing, as EnumerateFolders gives it.</summary>
        public sealed class EnumerateFoldersResult
        {
            public string CurrentFolder { get; set; }
            public IEnumerable<FolderInfo> Folders { get; set; }
        }

        private readonly Service _service;

        private Comm1(Service service)
        {
            _service = service;
        }

        /// <summary>Connects over the current connection type; throws when the service can't be reached.</summary>
        public static Comm1 Create()
        {
            var comm = new Comm1(Comm.Connect());
            Comm.Answered();
            return comm;
        }

        private Service Service
        {
            get
            {
                Comm.Answered();
                return _service;
            }
        }

        private static T Wire<T>(T value)
        {
            return value == null ? value : (T)StoreSerializer.Clone(value);
        }

        public string GetVersion()
        {
            return Service.Version;
        }

        public Comm.ServiceStates GetServiceState(ref DateTime bootStartedAt)
        {
            bootStartedAt = Service.StartedAt;
            return Service.State;
        }

        public Guid GetStoreInstanceId()
        {
            return Service.Store.InstanceId;
        }

        public Store.StoreChanges GetStoreChanges(long sinceVersion, bool forceWait)
        {
            return Service.GetStoreChanges(sinceVersion, forceWait);
        }

        public void UpdateObject(Guid objectId, object item)
        {
            Service.UpdateObject(objectId, (IStorable)Wire(item));
        }

        public void DeleteObject(Guid objectId)
        {
            Service.DeleteObject(objectId);
        }

        /// <summary>
        /// Adds the object under the object with parentId (Guid.Empty: at the top) and returns its
        /// id. The service keeps its store for as long as it runs, so persist changes nothing here.
        /// </summary>
        public Guid AddObject(object item, Guid parentId, bool persist)
        {
            return Service.AddObject((IStorable)Wire(item), parentId);
        }

        public string GetCultureOverride()
        {
            return Service.CultureOverride;
        }

        /// <summary>
        /// The statuses of the run appear under the task's object and each object in
        /// dependsOnObjectIds. The service runs every task as soon as it is started, so startNow
        /// changes nothing here.
        /// </summary>
        public void StartTask(Guid taskInstanceId, object taskState, Guid[] dependsOnObjectIds, bool startNow)
        {
            Service.Tasks.StartTask(taskInstanceId, Wire(taskState), dependsOnObjectIds ?? new Guid[0]);
        }

        public void CancelTask(Guid taskRunStatusId)
        {
            Service.Tasks.CancelTask(taskRunStatusId);
        }

        public void ChangeTaskPriority(Guid taskRunStatusId, bool increase)
        {
            Service.Tasks.ChangeTaskPriority(taskRunStatusId, increase);
        }

        public void ForceUnsafeStart()
        {
            Service.ForceUnsafeStart();
        }

        public void SetOptions(Options options)
        {
            Service.SetOptions(Wire(options));
        }

        /// <summary>Sets the options of the drive with this Uid; Guid.Empty sets the defaults of drives without their own.</summary>
        public void SetDiskOptions(Guid cloudDriveUid, CloudDriveOptions options)
        {
            Service.SetDiskOptions(cloudDriveUid, Wire(options));
        }

        public IEnumerable<KeyValuePair<string, TracingLevels>> GetTracingAreas()
        {
            return Service.Tracing.GetAreas().ToList();
        }

        public void SetTracingArea(IEnumerable<KeyValuePair<string, TracingLevels>> areas)
        {
            Service.Tracing.SetAreas(areas.ToList());
        }

        public EnumerateFoldersResult EnumerateFolders(Guid providerUid, string providerSecretText, string path)
        {
            return Service.EnumerateFolders(providerUid, providerSecretText, path);
        }

        public void SetLicenseBlob(byte[] licenseBlob)
        {
            Service.SetLicenseBlob((byte[])licenseBlob.Clone());
        }

        public void SetActivationId(Guid activationId, bool isFromCloud)
        {
            Service.SetActivationId(activationId, isFromCloud);
        }

        public void RegisterBootTimeLogging()
        {
            Service.RegisterBootTimeLogging();
        }

        public void Reboot(bool forceCloseApplications)
        {
            Service.Reboot(forceCloseApplications);
        }
    }
}
