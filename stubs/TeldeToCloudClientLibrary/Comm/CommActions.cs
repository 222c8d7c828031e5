// Stand-in for the maker's cloud client library: the calls into the service that the UI lends it.
using System;

namespace TeldeToCloudClientLibrary.Comm
{
    public sealed class CommActions
    {
        public Action<Guid, object> UpdateStorableObject { get; set; }
        public Action<Guid> DeleteStorableObject { get; set; }
        public Func<bool> IsRemote { get; set; }
        public Action<bool> UpdateStore { get; set; }
    }
}
