namespace NtfsContent
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    [DebuggerDisplay("{ToString()}")]
    internal sealed class VolumeName
    {
        private string privateName;

        public string Name
        {
            get
            {
                return this.privateName;
            }
        }

        private VolumeName()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static VolumeName Parse(Stream stream)
        {
            var o = new VolumeName();

            var volNameBuffer = new byte[checked((int)(stream.Length - stream.Position))];
            stream.Read(volNameBuffer, 0, volNameBuffer.Length);
            o.privateName = System.Text.Encoding.Unicode.GetString(volNameBuffer);

            return o;
        }
    }
}
