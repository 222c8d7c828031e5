/*
 * Extends ImageAppInfo with an optional license Guid that has only a getter; the field starts as
 * null.
 */
using System;

namespace App.Licensing
{
    internal sealed class GuidedAppInfo : ImageAppInfo
    {
        private Guid? licenseId = null;

        public GuidedAppInfo()
        {
        }

        public Guid? GetLicenseGuid()
        {
            Guid? ret = licenseId;
            return ret;
        }
    }
}
