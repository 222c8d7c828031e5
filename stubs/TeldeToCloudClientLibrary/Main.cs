// Stand-in for the maker's cloud client library: its entry point, which the UI hands its store and
// its ways to reach the service, and which tells whether this install is linked to the cloud.
using System;
using CoveUtil.OmniStore;
using TeldeToCloudClientLibrary.Comm;
using TeldeToCloudClientLibrary.Comm.Info;

namespace TeldeToCloudClientLibrary
{
    public static class Main
    {
        public static Store Store { get; private set; }
        public static bool IsWss { get; private set; }
        public static CommActions CommActions { get; private set; }

        public static void InitializeUI(Store store, bool isWss, CommActions commActions)
        {
            Store = store;
            IsWss = isWss;
            CommActions = commActions;
        }

        /// <summary>
        /// Linked while the store holds a ConnectInfo that says connected.
        /// </summary>
        public static bool IsLinked
        {
            get
            {
                var info = Store?.GetFirstObject<ConnectInfo>(false);
                return info != null && info.IsConnected;
            }
        }

        public static class Setup
        {
            /// <summary>
            /// Raised for each window this library opens, before it is shown.
            /// </summary>
            public static event EventHandler<TeldeToCloudClientLibrary.Setup.InitializeWindowEventArgs> UI_InitializeWindow;

            internal static void InitializeWindow(System.Windows.Window window)
            {
                UI_InitializeWindow?.Invoke(null, new TeldeToCloudClientLibrary.Setup.InitializeWindowEventArgs(window));
            }
        }
    }
}
