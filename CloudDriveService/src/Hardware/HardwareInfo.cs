/*
 * Collects machine-identifying values: the BIOS release date, baseboard serial and first-disk
 * signature through WMI, a storage serial for the volume holding a native-returned path, and the
 * host name. Each getter catches every exception, clears the Visual Basic error state, and returns
 * null, so callers must expect a missing value rather than a failure. The two GetPropertyText
 * overloads read one WMI property and turn read or conversion failures into a default value.
 * ToDevicePath rewrites a drive or device path into the "\\?\" form before a raw handle is opened
 * on it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using bx;
using cb;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32.SafeHandles;

namespace Hardware
{
	internal sealed class HardwareInfo
	{
		public static DateTime? GetBiosReleaseDate()
		{
			try
			{
				// WMI gives ReleaseDate as a CIM datetime string that starts with yyyyMMdd, so
				// only the first 8 characters are parsed.
				using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT ReleaseDate FROM Win32_BIOS"))
				{
					using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectSearcher.Get().GetEnumerator())
					{
						// Goes through each BIOS object and returns the first date that parses. If
						// GetPropertyText returns null, the Length call throws, and the catch
						// turns that into null.
						while (enumerator.MoveNext())
						{
							ManagementBaseObject managementBaseObject = (ManagementBaseObject)enumerator.Current;
							string value = GetPropertyText(managementBaseObject, "ReleaseDate");
							if (value.Length >= 8)
							{
								value = value.Substring(0, 8);
							}
							DateTime value2;
							if (DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value2))
							{
								return value2;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		public static string GetBaseboardSerial()
		{
			try
			{
				using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT SerialNumber FROM Win32_BaseBoard"))
				{
					using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectSearcher.Get().GetEnumerator())
					{
						// Only the first baseboard object is read.
						if (enumerator.MoveNext())
						{
							ManagementBaseObject managementBaseObject = (ManagementBaseObject)enumerator.Current;
							return GetPropertyText(managementBaseObject, "SerialNumber");
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		public static byte[] GetEmptyBytes()
		{
			byte[] result = null;
			return result;
		}

		public static uint? GetDiskSignature()
		{
			try
			{
				using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("\\ROOT\\CIMV2", "SELECT Signature FROM Win32_DiskDrive WHERE Index = 0"))
				{
					using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectSearcher.Get().GetEnumerator())
					{
						if (enumerator.MoveNext())
						{
							ManagementBaseObject managementBaseObject = (ManagementBaseObject)enumerator.Current;
							// If the Signature property cannot be converted, GetPropertyText
							// returns 0. So a failed read gives 0 here, not null.
							return new uint?(GetPropertyText<uint>(managementBaseObject, "Signature"));
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		/// <summary>
		/// Example: "\\.\C:" and "\??\C:" both become "\\?\C:", and "C:" also becomes "\\?\C:". A
		/// UNC path such as "\\server\share" or one already starting with "\\?\" is left unchanged.
		/// The UNC regex never matches "\\." or "\\?" because it requires a letter or digit after
		/// the two backslashes.
		/// </summary>
		private static string ToDevicePath(string path)
		{
			string result;
			if (path.StartsWith("\\\\.\\"))
			{
				result = "\\\\?\\" + path.Substring(4);
			}
			else if (path.StartsWith("\\??\\"))
			{
				result = "\\\\?\\" + path.Substring(4);
			}
			else if (HardwareInfo.UncPathRegex.IsMatch(path))
			{
				result = path;
			}
			else if (!path.StartsWith("\\\\?\\"))
			{
				result = "\\\\?\\" + path;
			}
			else
			{
				result = path;
			}
			return result;
		}

		public static string GetVolumeSerial()
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder(256);
				// The returned count is used as the string length. The text is then treated as a
				// path, and only its root drive, for example "C:" after trimming the trailing
				// backslash, is opened.
				uint length = NativeVolumeApi.qpj(stringBuilder, (uint)stringBuilder.Capacity);
				stringBuilder.Length = (int)length;
				string text = new DirectoryInfo(stringBuilder.ToString()).Root.ToString().TrimEnd(new char[]{'\\'});
				using (SafeFileHandle safeFileHandle = NativeFileApi.qpg(HardwareInfo.ToDevicePath(text), false, true, false))
				{
					StorageTypes.StorageQueryResult queryResult = DiskQueryApi.qph(safeFileHandle);
					// Only the two listed storage kinds produce a value; any other kind falls out
					// of the switch, and the method returns null.
					switch (queryResult.rcv.rbr)
					{
					case StorageTypes.StorageKind.rca:
						return queryResult.rcw.rbv.ToString().ToUpperInvariant();
					case StorageTypes.StorageKind.qzz:
						return queryResult.rcv.rbs.ToString(CultureInfo.InvariantCulture);
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		public static string GetHostName()
		{
			try
			{
				return Dns.GetHostName();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		public static T0 GetPropertyText<T0>(ManagementBaseObject managementObject, string propertyName)
		{
			T0 value;
			try
			{
				// A missing property or a failed conversion is caught, and default(T0) is returned
				// instead.
				value = Conversions.ToGenericParameter<T0>(managementObject.Properties[propertyName].Value);
			}
			catch (Exception projectException)
			{
				ProjectData.SetProjectError(projectException);
				value = default(T0);
				ProjectData.ClearProjectError();
			}
			return value;
		}

		public static string GetPropertyText(ManagementBaseObject managementObject, string propertyName)
		{
			string text;
			try
			{
				// Any failure, including a missing property, makes this method return null.
				text = Conversions.ToString(managementObject.Properties[propertyName].Value).Trim();
			}
			catch (Exception projectException)
			{
				ProjectData.SetProjectError(projectException);
				text = null;
				ProjectData.ClearProjectError();
			}
			return text;
		}

		private static readonly Regex UncPathRegex = new Regex("^\\\\\\\\[A-Z0-9]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
	}
}
