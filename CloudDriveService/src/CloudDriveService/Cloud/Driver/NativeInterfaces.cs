using System;

namespace CloudDriveService.Cloud.Driver {
    /// <summary>
    /// A record that writes itself to unmanaged memory of GetSize bytes, for the driver.
    /// </summary>
    internal interface INativeWritable {
        void Write(IntPtr output);

        int GetSize();
    }

    /// <summary>
    /// A record that reads itself from unmanaged memory that the driver filled. GetMarshalSize is the
    /// size of its fixed part.
    /// </summary>
    internal interface INativeReadable {
        void Read(IntPtr input);

        int GetMarshalSize();
    }
}
