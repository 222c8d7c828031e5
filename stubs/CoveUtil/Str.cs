// Stand-in for the maker's CoveUtil library: text for sizes, speeds, time spans and enum values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CoveUtil.Info;

namespace CoveUtil
{
    public static class Str
    {
        public enum TimespanForms { Normal, Short }

        private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

        /// <summary>"512 B", "1.5 KB", "20 GB"... in units of 1024 (1000 with si).</summary>
        public static string ToHumanSize(ulong size, bool si = false)
        {
            double unit = si ? 1000 : 1024;
            double value = size;
            int index = 0;
            while (value >= unit && index < SizeUnits.Length - 1)
            {
                value /= unit;
                index++;
            }
            return index == 0 ? size + " B" : FormatNumber(value) + " " + SizeUnits[index];
        }

        /// <summary>"3 days 4 hours", "5 minutes 12 seconds" (Short: "3d 4h", "5m 12s").</summary>
        public static string ToHumanTimespan(TimeSpan span, TimespanForms form = TimespanForms.Normal)
        {
            if (span < TimeSpan.Zero)
                span = span.Negate();
            var parts = new List<string>();
            var units = new[]
            {
                Tuple.Create((long)span.TotalDays, "day", "d"),
                Tuple.Create((long)span.Hours, "hour", "h"),
                Tuple.Create((long)span.Minutes, "minute", "m"),
                Tuple.Create((long)span.Seconds, "second", "s")
            };
            foreach (var unit in units.SkipWhile(u => u.Item1 == 0).Take(2).Where(u => u.Item1 != 0))
                parts.Add(form == TimespanForms.Short ? unit.Item1 + unit.Item3 : unit.Item1 + " " + unit.Item2 + (unit.Item1 == 1 ? "" : "s"));
            if (parts.Count == 0)
                return form == TimespanForms.Short ? "0s" : "0 seconds";
            return string.Join(" ", parts);
        }

        /// <summary>The enum member's name as words ("NeedsEncryptionKey" gives "Needs encryption key").</summary>
        public static string ToHumanEnum<T>(long value) where T : struct
        {
            return Enum.ToObject(typeof(T), value).ToString().ToHumanEnum();
        }

        public static string ToHumanEnum(this string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            string words = Regex.Replace(name.Replace('_', ' '), "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
            return words.Substring(0, 1).ToUpperInvariant() + words.Substring(1).ToLowerInvariant();
        }

        /// <summary>The speed of bytes moved per period, as DataSpeedInfo writes it.</summary>
        public static string ToHumanSpeed(double bytes, TimeSpan period, bool isBitRate, DataSpeedInfo.SpeedTypes speedType)
        {
            return new DataSpeedInfo(bytes / period.TotalSeconds, isBitRate, speedType).ToString();
        }

        /// <summary>Upper-case hex of count bytes from offset (count 0: to the end).</summary>
        public static string HexFromBytes(byte[] bytes, int offset = 0, int count = 0)
        {
            if (count == 0)
                count = bytes.Length - offset;
            var text = new StringBuilder(count * 2);
            for (int i = offset; i < offset + count; i++)
                text.Append(bytes[i].ToString("X2"));
            return text.ToString();
        }

        internal static string FormatNumber(double value)
        {
            return value.ToString(value < 10 ? "0.##" : value < 100 ? "0.#" : "0");
        }
    }
}
