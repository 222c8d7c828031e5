// Stand-in for the maker's cloud client library: the store item that tells the cloud connection's state.
using CoveUtil.OmniStore;

namespace TeldeToCloudClientLibrary.Comm.Info
{
    public sealed class ConnectInfo : StorableBase
    {
        private bool _IsConnected;
        private bool _IsStoreInitialSynchronization;
        private bool _IsLicenseInitialSynchronization;

        public bool IsConnected
        {
            get { return _IsConnected; }
            set { Set(ref _IsConnected, value); }
        }

        public bool IsStoreInitialSynchronization
        {
            get { return _IsStoreInitialSynchronization; }
            set { Set(ref _IsStoreInitialSynchronization, value); }
        }

        public bool IsLicenseInitialSynchronization
        {
            get { return _IsLicenseInitialSynchronization; }
            set { Set(ref _IsLicenseInitialSynchronization, value); }
        }
    }
}
