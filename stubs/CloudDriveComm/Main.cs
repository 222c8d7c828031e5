// Stand-in for the maker's CloudDriveComm library: the client's own copy of the service's store
// (CloudDriveComm.Main), which the UI hands over once it has created it.
using CoveUtil.OmniStore;

namespace CloudDriveComm
{
    public static class Main
    {
        public static Store Store { get; set; }
    }
}
