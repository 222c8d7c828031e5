// Stand-in for the maker's CoveUtil library (Info): a data rate with its display text.
using System;

namespace CoveUtil.Info
{
    /// <summary>The units a user picks for a speed setting.</summary>
    public enum SpeedTypes { Kbps, Mbps }

    public sealed class DataSpeedInfo
    {
        /// <summary>How a bit rate is written: "12.5 Mbps" (Normal) or "12.5 Mbit/s" (BIT).</summary>
        public enum SpeedTypes { Normal, BIT }

        private static readonly string[] Prefixes = { "", "K", "M", "G", "T" };

        private readonly bool _isBitRate;
        private readonly SpeedTypes _speedType;

        public double BytesPerSecond { get; }

        public DataSpeedInfo(double bytesPerSecond, bool isBitRate, SpeedTypes speedType)
        {
            BytesPerSecond = bytesPerSecond;
            _isBitRate = isBitRate;
            _speedType = speedType;
        }

        /// <summary>The rate of bytes moved in a duration.</summary>
        public DataSpeedInfo(double bytes, TimeSpan duration, bool isBitRate)
            : this(bytes / duration.TotalSeconds, isBitRate, SpeedTypes.Normal)
        {
        }

        /// <summary>Bytes in units of 1024 per second ("1.5 MB/s"), or bits in units of 1000.</summary>
        public override string ToString()
        {
            double value = _isBitRate ? BytesPerSecond * 8 : BytesPerSecond;
            double unit = _isBitRate ? 1000 : 1024;
            int index = 0;
            while (value >= unit && index < Prefixes.Length - 1)
            {
                value /= unit;
                index++;
            }
            string suffix = !_isBitRate ? Prefixes[index] + "B/s" : _speedType == SpeedTypes.BIT ? Prefixes[index] + "bit/s" : Prefixes[index] + "bps";
            return Str.FormatNumber(value) + " " + suffix;
        }
    }
}
