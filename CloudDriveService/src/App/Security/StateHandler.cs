namespace App.Security
{
    internal sealed class StateHandler
    {
        public StateHandler()
        { }


        public static void Handle(Activation.ProductInfo product, Activation.RecordEntry entry, System.IO.Stream stream, bool flag = false)
        {
            var store = new SecureStore<Activation.PayloadEnvelope>(new Activation.SecureStoreSettings());
            // Deserialize throws on a bad header or signature, so nothing below runs for a
            // rejected reply.
            var envelope = store.Deserialize(stream);
            bool shouldStore, shouldClear;
            if (shouldStore = envelope.qoh == (Activation.PayloadEnvelope.avh)1)
            {
                ServiceLocator.qgz()(product, envelope.qof, flag);

                // Rewound so qgv receives the whole signed blob, from header to signature.
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
                ServiceLocator.qgv()(product, stream);
            }
            else if (shouldClear = envelope.qoh == (Activation.PayloadEnvelope.avh)5)
            {
                // Kind 5 stores an empty stream and a fresh random Guid.
                ServiceLocator.qgv()(product, new System.IO.MemoryStream(0));
                ServiceLocator.qgz()(product, System.Guid.NewGuid(), false);
            }

            // Runs after the branches above. For kind 2 entries, a reply of kind 0 clears state
            // the same way kind 5 does.
            var shouldReset = (entry.qnl == (Activation.RecordEntry.avf)2 && envelope.qoh == (Activation.PayloadEnvelope.avh)0);
            if (shouldReset)
            {
                ServiceLocator.qgv()(product, new System.IO.MemoryStream(0));
                ServiceLocator.qgz()(product, System.Guid.NewGuid(), false);
            }
            return;
        }
    }
}
