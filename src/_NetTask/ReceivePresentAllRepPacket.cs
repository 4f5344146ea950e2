/*
 * Serializes and parses a reply to a receive-all-presents request. After the base header and the
 * result block, the wire holds five 32-bit values, mPresentBoxNum and the four length fields, and
 * then one 8-byte present box ID. ToArray and FromBR use this same order.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class ReceivePresentAllRepPacket : PacketBase
	{

		public const int DATA_SIZE = 323;
		public PacketResult mServerResult = new PacketResult();
		public uint mPresentBoxNum;
		public uint mItemHorseLen;
		public ItemHorseData[] mItemHorse = new ItemHorseData[1];
		public uint mObjectLen;
		public ObjectData[] mObject = new ObjectData[1];
		public uint mPresentBoxLen;
		public ulong[] mPresentBox = new ulong[1];
		public uint mHorseDataLen;
		public HorseData[] mHorseData = new HorseData[1];
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mPresentBoxNum);
			// The lengths are written back to back, all before any array data rather than each
			// ahead of its own array, and FromBR reads them in the same grouping.
			bw.Write(mItemHorseLen);
			bw.Write(mObjectLen);
			bw.Write(mPresentBoxLen);
			bw.Write(mHorseDataLen);
			for( uint i = 0; i < 1; ++i ){
				bw.Write(mPresentBox[i]);
			}

			return ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using( System.IO.MemoryStream ms = new System.IO.MemoryStream( data ) )
			using( System.IO.BinaryReader br = new System.IO.BinaryReader( ms ) ){
				FromBR( br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );
			
			mServerResult.FromBR(br);
			mPresentBoxNum = br.ReadUInt32();
			mItemHorseLen = br.ReadUInt32();
			mObjectLen = br.ReadUInt32();
			mPresentBoxLen = br.ReadUInt32();
			mHorseDataLen = br.ReadUInt32();
			// The loop bound is the constant 1, matching the one-slot mPresentBox array.
			for( uint i = 0; i < 1; ++i ){
				mPresentBox[i] = br.ReadUInt64();
			}
		}
	}
}
