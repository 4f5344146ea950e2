/*
 * Builds and parses the PACKET_ID_REQUEST_RACE_RIDE_REQ request. After the base header come the
 * user, horse, race and special race IDs, the race category, a win item value, a race data ID, the
 * difficulty and a second user ID, mRequstUserID.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class RequestRaceRideReqPacket : PacketBase
	{
		public RequestRaceRideReqPacket()
			: base( PACKET_ID.PACKET_ID_REQUEST_RACE_RIDE_REQ, DATA_SIZE )
		{
		}

		public const int DATA_SIZE = 64;
		public uint mUserID;
		public ulong mHorseID;
		public ushort mRaceID;
		public uint mSpRaceID;
		public RaceCategory mCategory;
		public ushort mWinItem;
		public ulong mRaceDataID;
		public RACE_DIFFICULTY_TYPE mRaceDifficulty;
		public uint mRequstUserID;
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mUserID);
			bw.Write(mHorseID);
			// Field widths differ: mRaceID and mWinItem are 2-byte ushorts, while the enums go out
			// as 4-byte ints, giving 4+8+2+4+4+2+8+4+4 = 40 payload bytes.
			bw.Write(mRaceID);
			bw.Write(mSpRaceID);
			bw.Write((int)mCategory);
			bw.Write(mWinItem);
			bw.Write(mRaceDataID);
			bw.Write((int)mRaceDifficulty);
			bw.Write(mRequstUserID);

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
			
			mUserID = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
			mRaceID = br.ReadUInt16();
			mSpRaceID = br.ReadUInt32();
			// The enum cast accepts any int, so a value from the wire that the enum does not list
			// is kept as is.
			mCategory = (RaceCategory)br.ReadInt32();
			mWinItem = br.ReadUInt16();
			mRaceDataID = br.ReadUInt64();
			mRaceDifficulty = (RACE_DIFFICULTY_TYPE)br.ReadInt32();
			mRequstUserID = br.ReadUInt32();
		}
	}
}
