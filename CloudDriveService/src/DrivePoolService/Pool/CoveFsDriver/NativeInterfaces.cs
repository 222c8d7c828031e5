namespace DrivePoolService.Pool.CoveFsDriver
{
    /// <summary>
    /// A record that writes itself to unmanaged memory of GetSize bytes, for the CoveFS driver.
    /// </summary>
    internal interface INativeWritable
    {
        void Write(nint pointer);

        int GetSize();
    }

    /// <summary>
    /// A record that reads itself from unmanaged memory that the CoveFS driver filled. GetSize is
    /// the size of its fixed part.
    /// </summary>
    internal interface INativeReadable
    {
        void Read(nint pointer);

        int GetSize();
    }
}
