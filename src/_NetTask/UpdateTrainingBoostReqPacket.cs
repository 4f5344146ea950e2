/*
 * Asks for a training-boost update for a user and parses the reply. The reply places a 4-byte
 * boost value between the result and the GamePoint record, followed by a count for the
 * training-boost entries. Both classes give the base their own packet ID and DATA_SIZE, and FromBR
 * reads the fields in the same order as ToArray.
 */
using System.IO;

namespace _NetTask
{
	public class UpdateTrainingBoostReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 28;
		
		public uint			mUserID;				// ユーザーID
		
		public UpdateTrainingBoostReqPacket() : base(PACKET_ID.PACKET_ID_UPDATE_TRAINING_BOOST_REQ, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mUserID);
				
				return ms.ToArray();
			}
		}
		
		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}
		
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			
			mUserID = br.ReadUInt32();
		}
	}
	
	public class UpdateTrainingBoostRepPacket : PacketBase
	{
		public const int			DATA_SIZE	= 104;
		
		public PacketResult			mServerResult		= new PacketResult();		// サーバーリザルト
		public uint					mTrainingBoost;									// 調教ブースト値
		public GamePoint			mGamePoint			= new GamePoint();			// ゲームポイント
		public uint					mTrainingBoostDataLen;							// 調教ブースト
		public TrainingBoostData[]	mTrainingBoostData	= new TrainingBoostData[1];	// 調教ブースト
		
		public UpdateTrainingBoostRepPacket() : base(PACKET_ID.PACKET_ID_UPDATE_TRAINING_BOOST_REP, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				// Sits between two nested records, so reading it anywhere else in FromBR would
				// shift GamePoint by four bytes.
				bw.Write(mTrainingBoost);
				bw.Write(mGamePoint.ToArray());
				// Only the count is serialized. The mTrainingBoostData array is neither written
				// here nor read in FromBR.
				bw.Write(mTrainingBoostDataLen);

				return ms.ToArray();
			}
		}
		
		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}
		
		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			
			mServerResult.FromBR(br);
			mTrainingBoost = br.ReadUInt32();
			mGamePoint.FromBR(br);
			// Last field read, matching its place as the last write in ToArray.
			mTrainingBoostDataLen = br.ReadUInt32();
		}
	}
}
