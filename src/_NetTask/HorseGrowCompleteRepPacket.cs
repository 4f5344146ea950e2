/*
 * Serializes and parses the PACKET_ID_HORSE_GROW_COMPLETE_REP reply, laid out as the base header
 * followed by the result, horse data, grow horse data and game point blocks. ToArray and FromBR
 * visit these blocks in one fixed order, and each block writes and reads its own bytes on the
 * shared stream.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class HorseGrowCompleteRepPacket : PacketBase
	{
		public HorseGrowCompleteRepPacket()
			: base( PACKET_ID.PACKET_ID_HORSE_GROW_COMPLETE_REP, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 341;
		public PacketResult mServerResult = new PacketResult();
		public HorseData mHorseData = new HorseData();
		public GrowHorseData mGrowHorseData = new GrowHorseData();
		public GamePoint mGamePoint = new GamePoint();
		public override byte[] ToArray()
		{
			// DATA_SIZE only seeds the stream's capacity; the returned array is exactly as long as
			// what was written.
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mHorseData.ToArray());
			bw.Write(mGrowHorseData.ToArray());
			bw.Write(mGamePoint.ToArray());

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
			mHorseData.FromBR(br);
			mGrowHorseData.FromBR(br);
			mGamePoint.FromBR(br);
		}
	}
}
