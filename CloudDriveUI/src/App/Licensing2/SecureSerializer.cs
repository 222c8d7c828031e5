using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using App.Licensing;

namespace App.Licensing2
{
	internal sealed class SecureSerializer<T0> where T0 : class, BinarySerializable<T0>
	{
		private static readonly int IvLength = 16;
		private static readonly int SignatureLength = 512;
		private KeyBase key;

		public KeyBase Key
		{
			get
			{
				return this.key;
			}
		}

		public SecureSerializer(KeyBase key)
		{
			this.key = key;
		}

		private AsymmetricAlgorithm CreateSigningAlgorithm()
		{
			return RSA.Create();
		}

		private HashAlgorithm CreateHashAlgorithm()
		{
			return SHA1.Create();
		}

		public Stream Encode(T0 payload)
		{
			Stream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(LicenseDefaults.FormatMarker);
			HashAlgorithm hashAlgorithm = CreateHashAlgorithm();
			using (StreamWrapper wrapper = new StreamWrapper(stream))
			{
				using (CryptoStream hashingStream = new CryptoStream(wrapper, hashAlgorithm, CryptoStreamMode.Write))
				{
					Aes aes = Aes.Create();
					aes.Key = this.Key.entropy;
					aes.GenerateIV();
					hashingStream.Write(aes.IV, 0, aes.IV.Length);
					using (Stream encryptingStream = CreateEncryptingStream(hashingStream, aes))
					{
						MemoryStream buffer = new MemoryStream();
						WritePayload(payload, buffer);
						byte[] lengthBytes = BitConverter.GetBytes(checked((int)buffer.Length));
						encryptingStream.Write(lengthBytes, 0, 4);
						byte[] data = buffer.ToArray();
						encryptingStream.Write(data, 0, data.Length);
						encryptingStream.Flush();
					}
					hashingStream.Flush();
				}
			}
			AsymmetricAlgorithm signingAlgorithm = CreateSigningAlgorithm();
			signingAlgorithm.FromXmlString(this.Key.passphrase);
			RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(signingAlgorithm);
			formatter.SetHashAlgorithm("SHA1");
			byte[] signature = formatter.CreateSignature(hashAlgorithm.Hash);
			stream.Write(signature, 0, signature.Length);
			stream.Flush();
			stream.Seek(0L, SeekOrigin.Begin);
			return stream;
		}

		public T0 Decode(Stream input)
		{
			byte[] data = new byte[4];
			if (input.Read(data, 0, 4) != 4)
			{
				throw new InvalidOperationException();
			}
			int marker = BitConverter.ToInt32(data, 0);
			if (marker != LicenseDefaults.FormatMarker)
			{
				throw new InvalidOperationException();
			}
			byte[] signedData = new byte[checked((int)(input.Length - input.Position) - SignatureLength)];
			input.Read(signedData, 0, signedData.Length);
			byte[] signature = new byte[SignatureLength];
			if (input.Read(signature, 0, SignatureLength) != SignatureLength)
			{
				throw new InvalidOperationException();
			}
			AsymmetricAlgorithm verifyingAlgorithm = CreateSigningAlgorithm();
			verifyingAlgorithm.FromXmlString(this.Key.keyXml);
			HashAlgorithm hashAlgorithm = CreateHashAlgorithm();
			RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(verifyingAlgorithm);
			deformatter.SetHashAlgorithm("SHA1");
			if (!deformatter.VerifySignature(hashAlgorithm.ComputeHash(signedData), signature))
			{
				throw new VerificationException();
			}
			input.Seek(checked(-signature.Length), SeekOrigin.Current);
			input.Seek(checked(-signedData.Length), SeekOrigin.Current);
			byte[] iv = new byte[IvLength];
			if (input.Read(iv, 0, IvLength) != IvLength)
			{
				throw new InvalidOperationException();
			}
			Aes aes = Aes.Create();
			aes.Key = this.Key.entropy;
			aes.IV = iv;
			byte[] encrypted = new byte[checked((int)(input.Length - input.Position - SignatureLength))];
			input.Read(encrypted, 0, encrypted.Length);
			using (Stream decryptingStream = CreateDecryptingStream(new MemoryStream(encrypted), aes))
			{
				if (decryptingStream.Read(data, 0, 4) != 4)
				{
					throw new InvalidOperationException();
				}
				int length = BitConverter.ToInt32(data, 0);
				if (length < 0)
				{
					throw new InvalidOperationException();
				}
				byte[] payload = new byte[length];
				if (decryptingStream.Read(payload, 0, length) != length)
				{
					throw new InvalidOperationException();
				}
				return ReadPayload(new MemoryStream(payload));
			}
		}

		private Stream CreateDecryptingStream(Stream source, SymmetricAlgorithm algorithm)
		{
			return new CryptoStream(source, algorithm.CreateDecryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Read);
		}

		private Stream CreateEncryptingStream(Stream target, SymmetricAlgorithm algorithm)
		{
			return new CryptoStream(target, algorithm.CreateEncryptor(algorithm.Key, algorithm.IV), CryptoStreamMode.Write);
		}

		private void WritePayload(T0 payload, Stream target)
		{
			payload.Serialize(target);
		}

		private T0 ReadPayload(Stream source)
		{
			T0 instance = Activator.CreateInstance<T0>();
			return instance.Deserialize(source);
		}
	}
}
