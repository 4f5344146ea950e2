/*
 * Serializes a passport ID, one day byte and three ObjectData entries into one record;
 * UserPassportInfo embeds it as mNextItem.
 */
using ConvUtil;

namespace _NetTask
{
	public class PassportItem
	{
		public PassportItem()
		{
			// Each slot must exist before ToArray or FromBR call into it, because a new array of
			// references starts with all entries null.
			for (int i = 0; i < 3; i++)
			{
				this.mObj[i] = new ObjectData();
			}
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(PassportItem.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mPassportID);
			binaryWriter.Write(this.mDay);
			for (int i = 0; i < 3; i++)
			{
				binaryWriter.Write(this.mObj[i].ToArray());
			}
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
			this.mPassportID = br.ReadUInt32();
			this.mDay = br.ReadByte();
			for (int i = 0; i < 3; i++)
			{
				this.mObj[i].FromBR(br);
			}
		}
		/// <summary>
		/// 23 = 4 + 1 + 3 × 6, counting each ObjectData as the 6 bytes that MiniGameInfo.DATA_SIZE
		/// also uses.
		/// </summary>
		public const int DATA_SIZE = 23;
		public uint mPassportID;
		public byte mDay;
		public ObjectData[] mObj = new ObjectData[3];
	}
}
