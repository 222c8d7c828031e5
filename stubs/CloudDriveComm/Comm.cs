// Stand-in for the maker's CloudDriveComm library: the client's connection to the cloud drive
// service (CloudDriveComm.Comm). The service is the in-process stand-in in stubs/CloudDriveService;
// a local connection reaches it, a remote one finds nothing listening.
using System;
using System.Net;
using System.Net.Sockets;
using CloudDriveServiceStandIn;
using CoveUtil.WeakEvents;

namespace CloudDriveComm
{
    public static class Comm
    {
        /// <summary>
        /// The state of the service as the client sees it. Stopped (the default) means the client
        /// has no connection to the service; Ready means the service is up and its store can be read.
        /// </summary>
        public enum ServiceStates
        {
            Stopped,
            Starting,
            ErrorStarting,
            WaitingForFirstConnection,
            Ready,
            Reauthenticating,
            NeedsReboot,
            NotAuthenticated,
        }

        /// <summary>
        /// Local: the service on this computer. Remote: a service on another computer, reached by
        /// address and port.
        /// </summary>
        public enum ConnectionTypes
        {
            Local,
            Remote,
        }

        public sealed class ConnectionTypeChangedEventArgs : EventArgs
        {
            public ConnectionTypes NewConnectionType { get; internal set; }
        }

        private static readonly FastSmartWeakEvent<EventHandler<ConnectionTypeChangedEventArgs>> ConnectionTypeChanged = new FastSmartWeakEvent<EventHandler<ConnectionTypeChangedEventArgs>>();
        private static readonly object Lock = new object();

        /// <summary>Raised when a switch changes the connection type.</summary>
        public static event EventHandler<ConnectionTypeChangedEventArgs> ConnectionTypeChangedWeak
        {
            add { ConnectionTypeChanged.Add(value); }
            remove { ConnectionTypeChanged.Remove(value); }
        }

        public static ConnectionTypes ConnectionType { get; private set; }

        /// <summary>The credentials given for a remote connection; null for the local one.</summary>
        public static NetworkCredential ClientCredentials { get; private set; }

        /// <summary>
        /// When the service last answered (local time); a switch counts as the start of connecting.
        /// </summary>
        public static DateTime LastSuccessfulPing { get; private set; } = DateTime.Now;

        public static void SwitchToLocalConnectionType()
        {
            Switch(ConnectionTypes.Local, null);
        }

        public static void SwitchToRemoteConnectionType(string address, int port, NetworkCredential credentials)
        {
            // The address and port are not kept: nothing in this process listens on any.
            Switch(ConnectionTypes.Remote, credentials);
        }

        private static void Switch(ConnectionTypes type, NetworkCredential credentials)
        {
            ConnectionTypes old;
            lock (Lock)
            {
                old = ConnectionType;
                ConnectionType = type;
                ClientCredentials = credentials;
                LastSuccessfulPing = DateTime.Now;
            }
            if (old != type)
                ConnectionTypeChanged.Raise(null, new ConnectionTypeChangedEventArgs { NewConnectionType = type });
        }

        /// <summary>
        /// The service the current connection reaches. The only service is the one in this
        /// process, which does not listen for remote control, so a remote connection is refused.
        /// </summary>
        internal static Service Connect()
        {
            lock (Lock)
            {
                if (ConnectionType == ConnectionTypes.Remote)
                    throw new SocketException((int)SocketError.ConnectionRefused);
                return Service.Local;
            }
        }

        internal static void Answered()
        {
            LastSuccessfulPing = DateTime.Now;
        }
    }
}
