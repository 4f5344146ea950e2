/*
 * Serializes and parses the PACKET_ID_HORSE_GROW_REP reply. After the base header it carries the
 * result and grow horse data blocks, 40 object records and 150 item horse records, then the game
 * point and horse data blocks. ToArray and FromBR share this exact order, and the element counts
 * come from loop constants, not from the arrays.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class HorseGrowRepPacket : PacketBase
	{
		public HorseGrowRepPacket()
			: base( PACKET_ID.PACKET_ID_HORSE_GROW_REP, DATA_SIZE )
		{
			// Every slot of both arrays is created up front because the serialize loops call
			// ToArray or FromBR on each element and would throw on a null entry.
			for( uint i = 0; i < 40; ++i ){
				mDecObject[i] = new ObjectData();
			}
			for( uint i = 0; i < 150; ++i ){
				mDecItemHorse[i] = new ItemHorseData();
			}
		}

		public const int DATA_SIZE = 2381;
		public PacketResult mServerResult = new PacketResult();
		public GrowHorseData mGrowHorseData = new GrowHorseData();
		public ObjectData[] mDecObject = new ObjectData[40];
		public ItemHorseData[] mDecItemHorse = new ItemHorseData[150];
		public GamePoint mGamePoint = new GamePoint();
		public HorseData mHorseData = new HorseData();
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mGrowHorseData.ToArray());
			for( uint i = 0; i < 40; ++i ){
				bw.Write(mDecObject[i].ToArray());
			}
			for( uint i = 0; i < 150; ++i ){
				bw.Write(mDecItemHorse[i].ToArray());
			}
			bw.Write(mGamePoint.ToArray());
			bw.Write(mHorseData.ToArray());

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
			mGrowHorseData.FromBR(br);
			for( uint i = 0; i < 40; ++i ){
				mDecObject[i].FromBR(br);
			}
			for( uint i = 0; i < 150; ++i ){
				mDecItemHorse[i].FromBR(br);
			}
			mGamePoint.FromBR(br);
			mHorseData.FromBR(br);
		}
	}
}
