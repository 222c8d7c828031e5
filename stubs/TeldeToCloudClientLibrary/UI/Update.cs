// Stand-in for the maker's cloud client library: the cloud updates window (plain stand-in).
namespace TeldeToCloudClientLibrary.UI
{
    public sealed class Update : InfoWindow
    {
        public Update() : base("Cloud updates", LinkText + " Cloud updates are checked while it is linked.")
        {
        }
    }
}
