namespace App.Security
{
    using System.Globalization;
    using Microsoft.VisualBasic.CompilerServices;

    internal sealed class RecordFactory
    {
        // Methods
        public static Activation.RecordEntry BuildRecord(Activation.ProductInfo product, Activation.RecordEntry.avf kind, bool includeInstance, bool flag = default(bool))
        {
            Activation.RecordEntry record = new Activation.RecordEntry();

            // The value from qht() is reused only for kind 0. Every other kind takes qhx() from
            // the object qgx() returns for the product.
            var useExisting = ServiceLocator.qht() != null && kind == (Activation.RecordEntry.avf)0;
            if (useExisting)
                record.qnj = ServiceLocator.qht().qmu();
            else
                record.qnj = (ServiceLocator.qgx() (product)).qhx();

            bool addInstance;
            Activation.ActivationStatus status;
            System.Nullable<System.Guid> instanceId;
            bool hasInstanceId;
            if (addInstance = includeInstance)
            {
                // Only an ActivationStatus product can supply an instance id. Any other product
                // adds no field 6.
                status = ((object)product as Activation.ActivationStatus);
                if (status != null)
                    instanceId = status.InstanceId;
                else
                    instanceId = new System.Nullable<System.Guid>();
                if (hasInstanceId = instanceId.HasValue)
                    record.qnx(new Activation.RecordField((Activation.FieldKind)6, instanceId.Value.ToString()));
            }

            System.Nullable<System.DateTime> biosDate = HardwareInfo.GetBiosReleaseDate();
            bool hasBiosDate;
            if (hasBiosDate = biosDate.HasValue)
            {
                // The invariant culture keeps the date string identical across locales.
                record.qnx(new Activation.RecordField((Activation.FieldKind)1, biosDate.Value.ToString(CultureInfo.InvariantCulture)));
            }

            var baseboardSerial = HardwareInfo.GetBaseboardSerial();
            bool hasBaseboardSerial;
            if (hasBaseboardSerial = baseboardSerial != null)
            {
                record.qnx(new Activation.RecordField((Activation.FieldKind)2, baseboardSerial));
            }

            var volumeSerial = HardwareInfo.GetVolumeSerial();
            bool hasVolumeSerial;
            // CompareString treats null as empty, so a null or empty serial adds no field. The
            // host name below follows the same rule.
            if (hasVolumeSerial = Operators.CompareString(volumeSerial, "", false) != 0)
            {
                record.qnx(new Activation.RecordField((Activation.FieldKind)3, volumeSerial));
            }

            // Field 0 is always added and is built from qnj, so qnj must be set above first.
            record.qnx(new Activation.RecordField((Activation.FieldKind)0, record.qnj.ToString()));
            var hostName = HardwareInfo.GetHostName();
            bool hasHostName;
            if (hasHostName = Operators.CompareString(hostName, "", false) != 0)
                record.qnx(new Activation.RecordField((Activation.FieldKind)5, hostName));

            record.qnn = product.BuildVersion.ToString();
            record.qno = product.Level;
            record.qnl = kind;
            record.qnk = flag;
            record.qnm = product.Edition;
            Activation.RecordEntry result = record;
            return result;
        }

        public static Activation.SimpleRecord BuildSettings(Activation.PayloadEnvelope envelope)
        {
            Activation.SimpleRecord result;
            Activation.SimpleRecord record = new Activation.SimpleRecord();
            record.RecordId = envelope.qog;
            record.Major = Constants.rfw;
            record.Minor = Constants.rfx;
            result = record;
            return result;
        }
    }
}
