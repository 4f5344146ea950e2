/*
 * Packs a facility entry into a 9-byte record with no padding and reads it back in the same field
 * order, either from a byte array or from a reader shared with surrounding records.
 */
using System.IO;

namespace _NetTask
{
	public class FacilityData
	{
		public uint mFacID;
		public ushort mType;
		public byte mLevel;
		public sbyte mPosX;
		public sbyte mPosY;

		public const int DATA_SIZE = 9;

		public FacilityData() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mFacID);	// uint
					bw.Write(this.mType);		// ushort
					bw.Write(this.mLevel);	// byte
					bw.Write(this.mPosX);		// sbyte
					bw.Write(this.mPosY);		// sbyte
				}
				return ms.ToArray();
			}
		}

		// 配列からメンバに値を読み込み
		public virtual void FromArray(byte[] data)
		{
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader br = new BinaryReader(ms)) {
					FromBR(br);
				}
			}
		}

		// BinaryReaderから直接メンバに値を読み込み
		public virtual void FromBR(BinaryReader br)
		{
			mFacID = br.ReadUInt32();	// uint
			mType = br.ReadUInt16();		// ushort
			mLevel = br.ReadByte();			// byte
			// Positions are signed single bytes, so they span -128 to 127 and a negative value
			// survives the round trip.
			mPosX = br.ReadSByte();			// sbyte
			mPosY = br.ReadSByte();			// sbyte
		}
	}
}
