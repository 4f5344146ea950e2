/*
 * Defines small fixed-layout records that BinaryWriter turns into little-endian bytes and
 * BinaryReader turns back. Each type writes and reads its fields in the same order, and FromArray
 * only wraps the bytes in a reader for FromBR.
 */
using System;
using System.IO;

namespace _NetTask {
	public class ObjectData
	{
		/// <summary>
		/// Two bytes for the UInt16 and four for the UInt32. It only sets the stream's starting
		/// capacity, since ToArray returns just the bytes written.
		/// </summary>
		public const int DATA_SIZE = (2+4);
		
		public UInt16           mObjectType;
		public UInt32           mNum;

		public virtual byte[]ToArray(){
			MemoryStream ms;
			BinaryWriter out_bw;

			ms = new MemoryStream(DATA_SIZE);
			out_bw = new BinaryWriter(ms);
			
			out_bw.Write(mObjectType);
			out_bw.Write(mNum);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data){
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		
		/// <summary>
		/// Reads only this record's six bytes, so callers can read several records in a row from
		/// one reader.
		/// </summary>
		public virtual void FromBR(BinaryReader br) {
			mObjectType = br.ReadUInt16();
			mNum        = br.ReadUInt32();
		}
	}

	public class ActionResource
	{
		/// <summary>
		/// Four UInt16 fields, eight bytes in all.
		/// </summary>
		public const int DATA_SIZE = (2+2+2+2);
		
		public UInt16           mGroup;
		public UInt16           mObjectType;
		public UInt16           mResNeed;
		public UInt16           mResNum;

		public virtual byte[]ToArray(){
			MemoryStream ms;
			BinaryWriter out_bw;

			ms = new MemoryStream(DATA_SIZE);
			out_bw = new BinaryWriter(ms);
			
			out_bw.Write(mGroup);
			out_bw.Write(mObjectType);
			out_bw.Write(mResNeed);
			out_bw.Write(mResNum);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data){
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		
		public virtual void FromBR(BinaryReader br) {
			mGroup      = br.ReadUInt16();
			mObjectType = br.ReadUInt16();
			mResNeed    = br.ReadUInt16();
			mResNum     = br.ReadUInt16();
		}
	}
}
