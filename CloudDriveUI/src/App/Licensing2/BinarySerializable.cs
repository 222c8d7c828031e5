using System.IO;

namespace App.Licensing2
{
	/// <summary>
	/// A record that SecureSerializer can carry. Deserialize returns a new record read from the
	/// stream and leaves the instance it is called on unchanged.
	/// </summary>
	internal interface BinarySerializable<T>
	{
		void Serialize(Stream ms);

		T Deserialize(Stream ms);
	}
}
