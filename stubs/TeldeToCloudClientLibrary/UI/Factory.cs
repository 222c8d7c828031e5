// Stand-in for the maker's cloud client library: makes its cloud sign-in window (plain stand-in).
using System.Windows;

namespace TeldeToCloudClientLibrary.UI
{
    public static class Factory
    {
        public static Window Create()
        {
            return new InfoWindow("Cloud", InfoWindow.LinkText);
        }
    }
}
