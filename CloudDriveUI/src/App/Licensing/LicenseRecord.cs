/*
 * Describes one license (type, seat count, activation id, cloud origin, issue time) and converts
 * it to and from a binary stream. The format carries no field names or version marker. Serialize
 * and Deserialize must therefore keep the same field order, or every later field is misread.
 */
using System;
using System.IO;
using App.Licensing2;

namespace App.Licensing
{

    internal sealed class LicenseRecord : BinarySerializable<LicenseRecord>
    {
        private int _licenseType;
        private int _seatCount;
        private Guid _activationId;
        private bool _isFromCloud;
        private DateTime _issuedAt;

        public int GetLicenseType()
        {
            int ret = _licenseType;
            return ret;
        }

        public void SetLicenseType(int value)
        {
            _licenseType = value;
        }

        public int GetSeatCount()
        {
            int ret = _seatCount;
            return ret;
        }

        public void SetSeatCount(int value)
        {
            _seatCount = value;
        }

        public Guid GetActivationId()
        {
            Guid ret = _activationId;
            return ret;
        }

        public void SetActivationId(Guid value)
        {
            _activationId = value;
        }

        public bool GetIsFromCloud()
        {
            bool ret = _isFromCloud;
            return ret;
        }

        public void SetIsFromCloud(bool value)
        {
            _isFromCloud = value;
        }

        public DateTime GetIssuedAt()
        {
            DateTime ret = _issuedAt;
            return ret;
        }

        public void SetIssuedAt(DateTime value)
        {
            _issuedAt = value;
        }

        /// <summary>
        /// New records start with LicenseDefaults.DefaultSeatCount seats rather than zero;
        /// Deserialize then overwrites this with the stored count.
        /// </summary>
        public LicenseRecord()
        {
            SetSeatCount(LicenseDefaults.DefaultSeatCount);
        }

        /// <summary>
        /// Writes two 4-byte integers, the id as a length-prefixed string, a one-byte boolean, and
        /// the issue time as a length-prefixed round-trip ("o") string. The "o" format keeps the
        /// DateTime kind and full precision.
        /// </summary>
        public void Serialize(Stream stream)
        {
            using (var writer = new BinaryWriter(new StreamWrapper(stream)))
            {
                writer.Write(GetLicenseType());
                writer.Write(GetSeatCount());
                writer.Write(GetActivationId().ToString());
                writer.Write(GetIsFromCloud());
                writer.Write(GetIssuedAt().ToString("o"));
            }
        }

        /// <summary>
        /// Ignores the current instance and returns a new record. A truncated stream makes
        /// BinaryReader throw, and a malformed id or time string makes the Guid constructor or
        /// ParseExact throw. Nothing here catches these exceptions.
        /// </summary>
        public LicenseRecord Deserialize(Stream stream)
        {
            var ret = new LicenseRecord();
            using (var reader = new BinaryReader(new StreamWrapper(stream)))
            {
                ret.SetLicenseType(reader.ReadInt32());
                ret.SetSeatCount(reader.ReadInt32());
                ret.SetActivationId(new Guid(reader.ReadString()));
                ret.SetIsFromCloud(reader.ReadBoolean());
                ret.SetIssuedAt(DateTime.ParseExact(reader.ReadString(), "o", null));
            }

            return ret;
        }
    }
}
