namespace CloudDriveUI.UI.Model
{
    /// <summary>
    /// A computer whose service the UI can connect to: the local one or a detected remote one.
    /// </summary>
    public interface IComputer
    {
        /// <summary>
        /// Display name, also used to key the stored credentials.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Address to connect to; null when there is none.
        /// </summary>
        string Host { get; }

        /// <summary>
        /// Port to connect to; 0 when there is none.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Switches the connection to this computer.
        /// </summary>
        void Connect();
    }
}
