/*
 * Holds descriptive settings for one application: web addresses, a registry name, a version and a
 * license status. Each value sits in a private field behind plain Get/Set methods with no checks,
 * so null or any other value is stored as given. Some fields have only a getter and some only a
 * setter.
 */
using System;

namespace App.Licensing
{
    internal class AppInfo
    {
        private Uri _homeUri;
        private Uri _infoUri;
        /// <summary>
        /// The default support-link provider in ActivationBridge returns this value unchanged, so
        /// it may be null.
        /// </summary>
        private Uri _supportUri;
        private Uri _updateUri;
        /// <summary>
        /// ActivationBridge builds HKEY_CURRENT_USER\Software\&lt;this name&gt;\License from this
        /// value to load and save license data and the activation id, so it must be set before
        /// those calls.
        /// </summary>
        private string _registryName;
        private Version _version;
        private LicenseStatus _status;
        private bool _isActivated;
        private bool _isTrial;

        public AppInfo()
        {
        }

        public Uri GetHomeUri()
        {
            Uri ret = _homeUri;
            return ret;
        }

        public void SetHomeUri(Uri value)
        {
            _homeUri = value;
        }

        public void SetInfoUri(Uri value)
        {
            _infoUri = value;
        }

        public Uri GetSupportUri()
        {
            Uri ret = _supportUri;
            return ret;
        }

        public void SetSupportUri(Uri value)
        {
            _supportUri = value;
        }

        public Uri GetUpdateUri()
        {
            Uri ret = _updateUri;
            return ret;
        }

        public void SetUpdateUri(Uri value)
        {
            _updateUri = value;
        }

        public string GetRegistryName()
        {
            string ret = _registryName;
            return ret;
        }

        public void SetRegistryName(string value)
        {
            _registryName = value;
        }

        public Version GetVersion()
        {
            Version ret = _version;
            return ret;
        }

        public void SetVersion(Version value)
        {
            _version = value;
        }

        public LicenseStatus GetStatus()
        {
            LicenseStatus ret = _status;
            return ret;
        }

        public void SetStatus(LicenseStatus value)
        {
            _status = value;
        }

        public bool GetIsActivated()
        {
            bool ret = _isActivated;
            return ret;
        }

        public bool GetIsTrial()
        {
            bool ret = _isTrial;
            return ret;
        }

        /// <summary>
        /// Each member has an explicit integer, so reordering the members does not change the
        /// number any of them converts to.
        /// </summary>
        public enum LicenseStatus
        {
            Unlicensed = 0,
            Trial = 1,
            Licensed = 2,
            None = 3,
        }
    }
}
