/*
 * Serializes and parses the PACKET_ID_VERIFY_IAB_REP reply. After the base header it holds the
 * result block, 4 object records, 4 item horse records, the game point block and three 32-bit
 * values: mShoppingMenuID, mUserStock and mTotalStock. ToArray and FromBR follow this single
 * order, and loop constants fix both record counts at 4.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class VerifyIABRepPacket : PacketBase
	{
		public VerifyIABRepPacket()
			: base( PACKET_ID.PACKET_ID_VERIFY_IAB_REP, DATA_SIZE )
		{
			// Both arrays are filled with new instances so the loops never call ToArray or FromBR
			// on a null element, and all 8 records are sent even when unused.
			for( uint i = 0; i < 4; ++i ){
				mObjectData[i] = new ObjectData();
			}
			for( uint i = 0; i < 4; ++i ){
				mItemHorse[i] = new ItemHorseData();
			}
		}

		public const int DATA_SIZE = 160;
		public PacketResult mServerResult = new PacketResult();
		public ObjectData[] mObjectData = new ObjectData[4];
		public ItemHorseData[] mItemHorse = new ItemHorseData[4];
		public GamePoint mGamePoint = new GamePoint();
		public uint mShoppingMenuID;
		public uint mUserStock;
		public uint mTotalStock;
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			for( uint i = 0; i < 4; ++i ){
				bw.Write(mObjectData[i].ToArray());
			}
			for( uint i = 0; i < 4; ++i ){
				bw.Write(mItemHorse[i].ToArray());
			}
			bw.Write(mGamePoint.ToArray());

			bw.Write(mShoppingMenuID);
			bw.Write(mUserStock);
			bw.Write(mTotalStock);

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
			for( uint i = 0; i < 4; ++i ){
				mObjectData[i].FromBR(br);
			}
			for( uint i = 0; i < 4; ++i ){
				mItemHorse[i].FromBR(br);
			}
			mGamePoint.FromBR(br);

			mShoppingMenuID = br.ReadUInt32();
			mUserStock = br.ReadUInt32();
			mTotalStock = br.ReadUInt32();
		}
	}
}
