/*
 * Reads machine identifiers (BIOS release date, baseboard serial, disk signature, system volume id
 * and host name) through WMI queries, native volume calls and DNS. Each public reader catches its
 * own exceptions and returns null or a default value instead of throwing, so callers must handle
 * missing values. The two GetPropertyText helpers turn raw WMI property values into typed results
 * or trimmed strings for the WMI readers.
 */
using System;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.CompilerServices;
using Native;

namespace App.Licensing2
{
    internal sealed class HardwareInfo
    {
        /// <summary>
        /// Matches a path beginning with two backslashes and then a letter or digit, that is, one
        /// already in \\name form.
        /// </summary>
        private static Regex _devicePathExp;

        static HardwareInfo()
        {
            _devicePathExp = new Regex("^\\\\\\\\[A-Z0-9]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        public HardwareInfo()
        {
        }

        /// <summary>
        /// WMI gives ReleaseDate as a CIM datetime whose first eight characters are yyyyMMdd, so
        /// the time and offset are cut off before parsing. Every BIOS row is tried, and the first
        /// one that parses wins. A null property makes ret.Length throw, and the catch turns that
        /// into null.
        /// </summary>
        public static DateTime? GetBiosReleaseDate()
        {
            try
            {
                using (var mos = new System.Management.ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT ReleaseDate FROM Win32_BIOS"))
                {
                    using (var moResults = mos.Get().GetEnumerator())
                    {
                        while (moResults.MoveNext())
                        {
                            var mo = moResults.Current;
                            var ret = GetPropertyText(mo, "ReleaseDate");
                            if (ret.Length >= 8)
                                ret = ret.Substring(0, 8);
                            DateTime dt;
                            if (DateTime.TryParseExact(ret, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt))
                            {
                                return dt;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Uses only the first Win32_BaseBoard row; no rows or any exception gives null.
        /// </summary>
        public static string GetBaseBoardSerial()
        {

            try
            {
                using (var mos = new ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT SerialNumber FROM Win32_BaseBoard"))
                {
                    using (var moResults = mos.Get().GetEnumerator())
                    {
                        if (!moResults.MoveNext())
                            return null;
                        var mo = moResults.Current;
                        var ret = GetPropertyText(mo, "SerialNumber");
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public static byte[] GetEmptyDigest()
        {

            return null;
        }

        /// <summary>
        /// Queries only the disk with Index 0. The generic helper returns default(uint) on failure,
        /// so an unconvertible Signature yields 0 rather than null. Null comes only from an empty
        /// result or an exception.
        /// </summary>
        public static uint? GetDiskSignature()
        {

            try
            {
                using (var mos = new System.Management.ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT Signature FROM Win32_DiskDrive WHERE Index = 0"))
                {
                    using (var moResults = mos.Get().GetEnumerator())
                    {
                        if (!moResults.MoveNext())
                            return null;
                        var mo = moResults.Current;
                        var ret = GetPropertyText<uint>(mo, "Signature");
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Rewrites the \\.\ and \??\ prefixes to \\?\, leaves \\name paths and existing \\?\ paths
        /// unchanged, and prefixes anything else. Example: "C:" fails the first three tests and
        /// becomes \\?\C:. The regex could not catch \\. or \\? anyway, since '.' and '?' are not
        /// letters or digits.
        /// </summary>
        private static string normalizeDevicePath(string path)
        {
            if (path.StartsWith("\\\\.\\"))
                return "\\\\?\\" + path.Substring(4);
            if (path.StartsWith("\\??\\"))
                return "\\\\?\\" + path.Substring(4);
            if (_devicePathExp.IsMatch(path))
                return path;
            if (!path.StartsWith("\\\\?\\"))
                return "\\\\?\\" + path;
            return path;
        }

        /// <summary>
        /// Finds the volume from the Windows directory. A directory on drive C gives root "C:\",
        /// which is trimmed to "C:" and normalized to \\?\C:. The result depends on the ioctl's
        /// access kind: the section index as an invariant number string for AccessNone, the
        /// uppercased class Guid for AccessRead, and null for any other kind.
        /// </summary>
        public static string GetSystemDriveSerial()
        {

            try
            {
                string driveVolumeId = null;
                var b = new System.Text.StringBuilder(256);
                var dirLength = NativeMethods.GetWindowsDirectory(b, (uint)b.Capacity);
                // GetWindowsDirectory returns the number of characters written, so the builder is
                // cut to exactly that length.
                b.Length = (int)dirLength;
                var volumePath = new System.IO.DirectoryInfo(b.ToString()).Root.ToString().TrimEnd(new char[] { '\\' });
                using (var volumeHandle = WinDrive.OpenPath(normalizeDevicePath(volumePath), false, true, false))
                {
                    var ioctl = WinDriveIoctl.GetVolumeGuidPathIoctl(volumeHandle);
                    switch (ioctl.Section.Access)
                    {
                        case NativeDefinitions.AccessKind.AccessNone:
                        {
                            driveVolumeId = ioctl.Section.Index.ToString(CultureInfo.InvariantCulture);
                            break;
                        }

                        case NativeDefinitions.AccessKind.AccessRead:
                        {
                            driveVolumeId = ioctl.Entry.ClassGuid.ToString().ToUpperInvariant();
                            break;
                        }
                    }
                }

                return driveVolumeId;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the local DNS host name, or null if the lookup throws.
        /// </summary>
        public static string GetHostName()
        {
            try
            {

                return System.Net.Dns.GetHostName();
            }
            catch (Exception ex1)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the value with VB conversion rules. Any failure, such as a missing property,
        /// gives default(T) (0 for numbers), which callers cannot tell apart from a real zero.
        /// </summary>
        public static T GetPropertyText<T>(System.Management.ManagementBaseObject mo, string property)
        {
            T ret;
            try
            {
                ret = Conversions.ToGenericParameter<T>(mo.Properties[property].Value);
            }
            catch (Exception ex)
            {
                ret = default(T);
            }

            return ret;
        }

        /// <summary>
        /// Trims surrounding whitespace; any exception, including one from a missing property,
        /// yields null.
        /// </summary>
        public static string GetPropertyText(System.Management.ManagementBaseObject mo, string property)
        {
            string ret;
            try
            {
                ret = Conversions.ToString(mo.Properties[property].Value).Trim();
            }
            catch (Exception ex)
            {
                ret = null;
            }

            return ret;
        }
    }
}
