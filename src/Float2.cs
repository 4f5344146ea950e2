/*
 * Two single-precision floats, x then y, serialized as an 8-byte little-endian block. FromBR reads
 * them back in the same order from a shared reader.
 */
using System.IO;

public class Float2
{
	public const int DATA_SIZE = 8;

	public float x;

	public float y;

	public virtual byte[] ToArray()
	{
		MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		binaryWriter.Write(this.x);
		binaryWriter.Write(this.y);
		return memoryStream.ToArray();
	}

	public virtual void FromArray(byte[] data)
	{
		using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
		{
			this.FromBR(binaryReader);
		}
	}

	public virtual void FromBR(BinaryReader br)
	{
		this.x = br.ReadSingle();
		this.y = br.ReadSingle();
	}
}
