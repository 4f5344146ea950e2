/*
 * Wraps a single ObjectData so it can be serialized as its own record; ToArray and FromBR both
 * delegate wholly to that object.
 */
using ConvUtil;

namespace _NetTask
{
	public class MiniGameInfo
	{
		public MiniGameInfo()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(MiniGameInfo.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mNeedObj.ToArray());
			return memoryStream.ToArray();
		}
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// Reuses the existing mNeedObj instance, which reads its own bytes from the shared
			// reader.
			this.mNeedObj.FromBR(br);
		}
		public const int DATA_SIZE = 6;
		public ObjectData mNeedObj = new ObjectData();
	}
}
