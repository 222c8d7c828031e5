/*
 * Puts the licensing side effects behind static, replaceable delegate slots: clipboard access,
 * opening links, storing the license blob and activation id, product text and activation events.
 * The static constructor fills every slot with a default, and the storage defaults use
 * HKEY_CURRENT_USER\Software\<registry name>\License. Any slot can be swapped through its setter.
 * Because the slots are shared static state, a replacement affects every later caller in the
 * process. The activation loader calls whichever writer is installed, so replacing the writer also
 * changes where a newly created id is saved.
 */
using System;
using System.IO;
using App.Licensing;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using CloudDriveUI.My;

namespace App.Licensing2
{
    internal sealed class ActivationBridge
    {

        public delegate void UriOpenHandler(Uri link);
        public delegate Stream LicenseReader(AppInfo w);
        public delegate string ClipboardReader();
        public delegate void LicenseWriter(AppInfo w, Stream stream);
        /// <summary>
        /// Returned by the activation reader: the stored id together with whether it came from the
        /// cloud.
        /// </summary>
        public sealed class ActivationInfo
        {
            private Guid _activationId;
            private bool _isFromCloud;

            public ActivationInfo()
            {
            }

            public Guid GetActivationId()
            {
                var ret = _activationId;
                return ret;
            }

            public void SetActivationId(Guid value)
            {
                _activationId = value;
            }

            public bool GetIsFromCloud()
            {
                var ret = _isFromCloud;
                return ret;
            }

            public void SetIsFromCloud(bool value)
            {
                _isFromCloud = value;
            }

        }

        public delegate ActivationInfo ActivationReader(AppInfo w);
        public delegate void ActivationWriter(AppInfo w, Guid id, bool fromCloud);
        public delegate Uri UriProvider(AppInfo w);
        public delegate string ProductNameProvider(AppInfo w);
        public delegate void ActivationCallback(AppInfo w, Guid id, Licensing3.LicenseState license);
        public delegate void ActivationNotifier(AppInfo w, Guid id, Licensing3.LicenseState license);
        public delegate void ClipboardWriter(string text);
        private static UriOpenHandler _uriOpenHandler;
        private static ClipboardWriter _clipboardWriter;
        private static ClipboardReader _clipboardReader;
        private static LicenseReader _licenseReader;
        private static LicenseWriter _licenseWriter;
        private static ActivationReader _activationReader;
        private static ActivationWriter _activationWriter;
        private static ProductNameProvider _productNameProvider;
        private static ActivationCallback _activationCallback;
        private static ActivationNotifier _activationNotifier;
        private static UriProvider _uriProvider;
        /// <summary>
        /// This class only stores and returns this value; it starts as null.
        /// </summary>
        private static ActivationId2 _platformHost;
        public ActivationBridge()
        {
        }

        /// <summary>
        /// Runs once before the type is first used, so every slot holds a default before any getter
        /// can return it.
        /// </summary>
        static ActivationBridge()
        {
            _platformHost = null;
            SetClipboardWriter(new ClipboardWriter(_setClipboardText));
            SetOpenUriHandler(new UriOpenHandler(_showLink));
            SetClipboardReader(new ClipboardReader(_getClipboardText));
            SetLicenseReader(new LicenseReader(_loadLicenseFromRegistry));
            SetLicenseWriter(new LicenseWriter(_saveLicenseToRegistry));
            SetActivationReader(new ActivationReader(_loadActivationIdFromRegistry));
            SetActivationWriter(new ActivationWriter(_saveActivationIdToRegistry));
            SetUriProvider(new UriProvider(_getSupportUri));
            SetProductNameProvider(new ProductNameProvider(_getLicenseDescription));
            SetActivationCallback(new ActivationCallback(_handleActivation));
            SetActivationNotifier(new ActivationNotifier(_notifyActivation));
        }

        public static UriOpenHandler GetOpenUriHandler()
        {
            UriOpenHandler ret = _uriOpenHandler;
            return ret;
        }

        public static void SetOpenUriHandler(UriOpenHandler obj)
        {
            _uriOpenHandler = obj;
        }

        public static void SetClipboardWriter(ClipboardWriter obj)
        {
            _clipboardWriter = obj;
        }

        public static void SetClipboardReader(ClipboardReader obj)
        {
            _clipboardReader = obj;
        }

        public static LicenseReader GetLicenseReader()
        {
            LicenseReader ret = _licenseReader;
            return ret;
        }

        public static void SetLicenseReader(LicenseReader obj)
        {
            _licenseReader = obj;
        }

        public static LicenseWriter GetLicenseWriter()
        {
            LicenseWriter ret = _licenseWriter;
            return ret;
        }

        public static void SetLicenseWriter(LicenseWriter obj)
        {
            _licenseWriter = obj;
        }

        public static ActivationReader GetActivationReader()
        {
            ActivationReader ret = _activationReader;
            return ret;
        }

        public static void SetActivationReader(ActivationReader obj)
        {
            _activationReader = obj;
        }

        public static ActivationWriter GetActivationWriter()
        {
            ActivationWriter ret = _activationWriter;
            return ret;
        }

        public static void SetActivationWriter(ActivationWriter obj)
        {
            _activationWriter = obj;
        }

        public static void SetProductNameProvider(ProductNameProvider obj)
        {
            _productNameProvider = obj;
        }

        public static void SetActivationCallback(ActivationCallback obj)
        {
            _activationCallback = obj;
        }

        public static void SetActivationNotifier(ActivationNotifier obj)
        {
            _activationNotifier = obj;
        }

        public static UriProvider GetUriProvider()
        {
            UriProvider ret = _uriProvider;
            return ret;
        }

        public static void SetUriProvider(UriProvider obj)
        {
            _uriProvider = obj;
        }

        public static ActivationId2 GetPlatformHost()
        {
            ActivationId2 ret = _platformHost;
            return ret;
        }

        public static void SetPlatformHost(ActivationId2 obj)
        {
            _platformHost = obj;
        }

        private static void _setClipboardText(string text)
        {
            MyServices2.Computer.Clipboard.SetText(text);
        }

        private static string _getClipboardText()
        {
            var ret = MyServices2.Computer.Clipboard.GetText();
            return ret;
        }

        /// <summary>
        /// Only the http scheme is handed to the shell; https and every other scheme are ignored
        /// without error. UseShellExecute lets the system's default handler open the address.
        /// </summary>
        private static void _showLink(Uri u)
        {
            if ((u.Scheme == Uri.UriSchemeHttp))
            {
                var ps = new System.Diagnostics.ProcessStartInfo(u.ToString());
                ps.UseShellExecute = true;
                System.Diagnostics.Process.Start(ps);
            }

        }

        /// <summary>
        /// Reads the unnamed default value of the License key. It returns null when the key is
        /// missing, the value is missing or the value is not a byte array, so null means no stored
        /// license rather than an error.
        /// </summary>
        private static Stream _loadLicenseFromRegistry(AppInfo w)
        {
            var key = MyServices2.Computer.Registry.CurrentUser.OpenSubKey("Software\\" + w.GetRegistryName() + "\\License");
            Stream ret;
            if (key is null)
            {
                ret = null;
            }
            else
            {
                var data = key.GetValue(null);
                if (data is null)
                {
                    ret = null;
                }
                else
                {
                    var dataBytes = data as byte[];
                    if (dataBytes is null)
                    {
                        ret = null;
                    }
                    else
                    {
                        ret = new MemoryStream(dataBytes);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Sizes the buffer to the stream's full length, for example Length 40 gives 39 + 1 = 40
        /// bytes. The checked cast throws OverflowException beyond int range. The buffer is filled
        /// by a single Read from the stream's current position and stored as binary in the default
        /// value, which is where _loadLicenseFromRegistry looks.
        /// </summary>
        private static void _saveLicenseToRegistry(AppInfo w, Stream stream)
        {
            var data = new byte[checked((int)(stream.Length - 1L) + 1)];
            stream.Read(data, 0, data.Length);
            var key = _getLicenseKeyForSave(w);
            key.SetValue(null, data, RegistryValueKind.Binary);
        }

        /// <summary>
        /// Never returns null. A missing key, an empty or absent ActivationId, or an unparsable
        /// Guid all reach the catch block. That block creates a fresh Guid, tries to save it
        /// through the installed activation writer, and returns it marked as not from the cloud. A
        /// failed write is swallowed, so the next call may produce a different id.
        /// </summary>
        private static ActivationInfo _loadActivationIdFromRegistry(AppInfo w)
        {
            try
            {
                var key = MyServices2.Computer.Registry.CurrentUser.OpenSubKey("Software\\" + w.GetRegistryName() + "\\License");
                if (key is null)
                {
                    throw new InvalidOperationException();
                }

                var activationIdString = key.GetValue("ActivationId") as string;
                // VB string comparison treats null as empty, so an absent value also throws here.
                if (Operators.CompareString(activationIdString, "", false) == 0)
                {
                    throw new InvalidOperationException();
                }

                var isFromCloud = false;
                // A missing or unparsable IsFromCloud value leaves the flag false.
                bool.TryParse(Conversions.ToString(key.GetValue("IsFromCloud")), out isFromCloud);
                ActivationInfo ret = new ActivationInfo();
                ret.SetActivationId(new Guid(activationIdString));
                ret.SetIsFromCloud(isFromCloud);
                var result = ret;
                return result;
            }
            catch (Exception ex)
            {
                // SetProjectError and ClearProjectError keep the VB runtime's Err state in step
                // with the caught exception.
                ProjectData.SetProjectError(ex);
                var id = Guid.NewGuid();
                try
                {
                    // Goes through the slot rather than calling _saveActivationIdToRegistry
                    // directly, so a replaced writer receives the new id.
                    GetActivationWriter().Invoke(w, id, false);
                }
                catch (Exception ex2)
                {
                    ProjectData.SetProjectError(ex2);
                    ProjectData.ClearProjectError();
                }
                ActivationInfo ret = new ActivationInfo();
                ret.SetActivationId(id);
                ret.SetIsFromCloud(false);
                var result = ret;
                ProjectData.ClearProjectError();
                return result;
            }

        }

        /// <summary>
        /// Both values are stored as strings, which is how _loadActivationIdFromRegistry reads them
        /// back: the Guid in its default hyphenated form and the boolean as "True" or "False".
        /// </summary>
        private static void _saveActivationIdToRegistry(AppInfo w, Guid id, bool fromCloud)
        {
            var key = _getLicenseKeyForSave(w);
            key.SetValue("ActivationId", id.ToString(), RegistryValueKind.String);
            key.SetValue("IsFromCloud", fromCloud.ToString(), RegistryValueKind.String);
        }

        /// <summary>
        /// Opens HKEY_CURRENT_USER\Software for writing. It creates the product subkey and its
        /// License subkey when they are not among the existing subkey names, then returns the
        /// License key opened writable. Both save paths use this method, so the blob and the
        /// activation values share one key.
        /// </summary>
        private static RegistryKey _getLicenseKeyForSave(AppInfo w)
        {
            var softwareKey = MyServices2.Computer.Registry.CurrentUser.OpenSubKey("Software", true);
            if (Array.IndexOf(softwareKey.GetSubKeyNames(), w.GetRegistryName()) < 0)
            {
                softwareKey.CreateSubKey(w.GetRegistryName());
            }

            var productKey = softwareKey.OpenSubKey(w.GetRegistryName(), true);
            if (Array.IndexOf(productKey.GetSubKeyNames(), "License") < 0)
            {
                productKey.CreateSubKey("License");
            }

            var ret = productKey.OpenSubKey("License", true);
            return ret;
        }

        /// <summary>
        /// Returns the support address as stored, null included.
        /// </summary>
        private static Uri _getSupportUri(AppInfo w)
        {
            var ret = w.GetSupportUri() is null ? null : w.GetSupportUri();
            return ret;
        }

        /// <summary>
        /// The default provider supplies no product text until the slot is replaced.
        /// </summary>
        private static string _getLicenseDescription(AppInfo w)
        {
            var ret = "";
            return ret;
        }

        /// <summary>
        /// The default notifier does nothing until the slot is replaced.
        /// </summary>
        private static void _notifyActivation(AppInfo w, Guid id, Licensing3.LicenseState license)
        {
        }

        /// <summary>
        /// The default activation handler does nothing until the slot is replaced.
        /// </summary>
        private static void _handleActivation(AppInfo w, Guid id, Licensing3.LicenseState license)
        {
        }
    }
}
