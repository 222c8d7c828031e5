using System;
using System.IO;
using System.Numerics;
using System.Security;
using System.Security.Cryptography;

namespace App.Security
{
    /// <summary>
    /// Stream layout: a 4-byte header, a 16-byte IV, then AES ciphertext of a 4-byte length plus
    /// the record. Last comes an RSA signature over the SHA1 of the IV and ciphertext.
    /// </summary>
    internal sealed class SecureStore<TRecord> where TRecord : class, RecordBase<TRecord>
    {
        // Fields
        private Activation.SecureSettings settings;
        private static readonly int IvSize;
        private static readonly int SignatureSize;

        [System.Runtime.CompilerServices.SpecialName]
        public Activation.SecureSettings Settings()
        {
            Activation.SecureSettings result = settings;
            return result;
        }
        // Methods
        public SecureStore(Activation.SecureSettings settings)
        {
            this.settings = settings;
            return;
        }

        private AsymmetricAlgorithm CreateSignatureAlgorithm()
        {
            AsymmetricAlgorithm algorithm = RSA.Create();
            return algorithm;
        }

        private HashAlgorithm CreateHashAlgorithm()
        {
            HashAlgorithm algorithm = SHA1.Create();
            return algorithm;
        }

        /// <summary>
        ///  Stream with layers, (ex: RSA signature, AES encryption, Hash check).
        /// </summary>
        public Stream Serialize(TRecord record)
        {
            Stream result;
            Stream output = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(output);
            // Written straight to output, ahead of the hashing stream, so the signature does not
            // cover it. Deserialize reads it back as an Int32, so it must stay 4 bytes.
            writer.Write(Constants.rft);

            var hash = CreateHashAlgorithm();
            // Output is written again after these blocks, so disposing this chain must leave it
            // open.
            using (var wrapper = new WrappedStream(output))
            {
                using (CryptoStream hashStream = new CryptoStream(wrapper, hash, CryptoStreamMode.Write))
                {
                    // Set up AES encryption
                    var aes = Aes.Create();

                    aes.Key = Settings().qmz;
                    aes.GenerateIV();

                    // Write IV first (unencrypted)
                    hashStream.Write(aes.IV, 0, aes.IV.Length);
                    using (var encryptedStream = CreateEncryptionStream(hashStream, aes))
                    {
                        // Serialize the record into memory first, then encrypt it
                        // with its length prepended
                        var body = new MemoryStream();
                        WriteRecord(record, body);

                        var lengthBytes = new byte[4];
                        // The checked cast makes a body over int.MaxValue bytes throw
                        // OverflowException. Deserialize reads the length back with the same
                        // BitConverter byte order.
                        lengthBytes = BitConverter.GetBytes(checked((Int32)body.Length));
                        encryptedStream.Write(lengthBytes, 0, 4);
                        var bodyBytes = body.ToArray();
                        encryptedStream.Write(bodyBytes, 0, bodyBytes.Length);
                        encryptedStream.Flush();
                    }
                    hashStream.Flush();
                }
            }

            // Finally, append signature of the cyphertext to the end of the stream
            var signer = CreateSignatureAlgorithm();
            signer.FromXmlString(Settings().qnb);

            var formatter = new RSAPKCS1SignatureFormatter(signer);
            formatter.SetHashAlgorithm("SHA1");
            // hash.Hash is set only after the hashing CryptoStream is disposed and its final block
            // run, so this must stay after the using blocks.
            var signature = formatter.CreateSignature(hash.Hash);

            output.Write(signature, 0, signature.Length);
            output.Flush();
            // Rewound so the caller reads from the header. The caller owns the returned stream.
            output.Seek(0L, SeekOrigin.Begin);
            result = output;
            return result;
        }

        /// <summary>
        /// Take an encrypted & tagged stream & convert it into the deserialized object.
        /// </summary>
        public TRecord Deserialize(Stream stream)
        {
            byte[] buffer = new byte[4];
            bool headerMissing;
            // The stream must support Length and Seek, and must be positioned at the header start.
            if (headerMissing = !(stream.Read(buffer, 0, 4) == 4))
                throw new InvalidOperationException();

            Int32 header = BitConverter.ToInt32(buffer, 0);

            bool headerInvalid;
            if (headerInvalid = !(header == Constants.rft))
                throw new InvalidOperationException();

            // Read the whole serialized body into memory, for signature comparison.
            byte[] body = new byte[checked((int)(stream.Length - stream.Position) - SecureStore<TRecord>.SignatureSize - 1 + 1)];
            // The body holds the IV and the ciphertext, which are exactly the hashed bytes. For a
            // 5-byte record, 9 plaintext bytes pad to 16, so a 548-byte stream gives 548 - 4 - 512
            // = 32. Streams under 516 bytes produce a negative size and throw OverflowException.
            stream.Read(body, 0, body.Length);

            // Read the sig stored at the end of the stream
            byte[] signature = new byte[checked(SecureStore<TRecord>.SignatureSize - 1 + 1)];
            bool signatureMissing;
            if (signatureMissing = !(stream.Read(signature, 0, SecureStore<TRecord>.SignatureSize) == SecureStore<TRecord>.SignatureSize))
                throw new InvalidOperationException();

            // The signature is checked before decryption, so altered data never reaches AES or
            // ReadRecord. qna must be the public half of the key pair in qnb.
            var verifier = CreateSignatureAlgorithm();
            verifier.FromXmlString(Settings().qna);
            var hash = CreateHashAlgorithm();
            var deformatter = new RSAPKCS1SignatureDeformatter(verifier);
            deformatter.SetHashAlgorithm("SHA1");
            bool signatureInvalid;
            if (signatureInvalid = !deformatter.VerifySignature(hash.ComputeHash(body), signature))
                throw new VerificationException();

            // Now jump back to the begining of the AES encrypted body:
            stream.Seek((long)(checked(0 - body.Length)), SeekOrigin.Current);
            // After both seeks, the position is just past the header, at the IV.
            stream.Seek((long)(checked(0 - unchecked(signature.Length))), SeekOrigin.Current);

            byte[] iv = new byte[checked(SecureStore<TRecord>.IvSize - 1 + 1)];
            bool ivMissing;
            if (ivMissing = !(stream.Read(iv, 0, SecureStore<TRecord>.IvSize) == SecureStore<TRecord>.IvSize))
                throw new InvalidOperationException();

            // Set up AES decryption
            var aes = Aes.Create();
            aes.Key = Settings().qmz;
            aes.IV = iv;

            var cipherText = new byte[checked((int)(stream.Length - stream.Position - SecureStore<TRecord>.SignatureSize) - 1 + 1)];
            stream.Read(cipherText, 0, cipherText.Length);
            bool lengthMissing;
            using (Stream decrypted = CreateDecryptionStream(new MemoryStream(cipherText), aes))
            {
                if (lengthMissing = !(decrypted.Read(buffer, 0, 4) == 4))
                    throw new InvalidOperationException();

                var length = BitConverter.ToInt32(buffer, 0);
                bool lengthInvalid;
                // A negative length is rejected before any allocation.
                if (lengthInvalid = length < 0)
                    throw new InvalidOperationException();

                var recordBytes = new byte[checked(length - 1 + 1)];
                bool recordTruncated;
                if (recordTruncated = !(decrypted.Read(recordBytes, 0, length) == length))
                    throw new System.InvalidOperationException();

                var recordStream = new MemoryStream(recordBytes);
                TRecord record = ReadRecord(recordStream);
                TRecord result = record;
                return result;
            }
        }

        private Stream CreateDecryptionStream(Stream stream, SymmetricAlgorithm algorithm)
        {
            Stream result = new CryptoStream(stream, algorithm.CreateDecryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Read);
            return result;
        }

        private Stream CreateEncryptionStream(Stream stream, SymmetricAlgorithm algorithm)
        {
            Stream result = new CryptoStream(stream, algorithm.CreateEncryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Write);
            return result;
        }

        private void WriteRecord(TRecord record, Stream stream)
        {
            record.WriteTo(stream);
        }

        private TRecord ReadRecord(Stream stream)
        {
            TRecord result;
            // TRecord needs a public parameterless constructor. The result is the record ReadFrom
            // returns, not this fresh instance.
            TRecord record = System.Activator.CreateInstance<TRecord>();
            result = record.ReadFrom(stream);
            return result;
        }

        // Constructors
        static SecureStore()
        {
            // Equals the AES block size, which is the IV length Aes.Create produces.
            IvSize = 16;
            // 512 bytes matches a 4096-bit RSA key. Deserialize reads exactly this many trailing
            // bytes, so the key pair must be 4096-bit.
            SignatureSize = 512;
        }
    }
}
