/*
 * Claims a tweet reward. The request sends only a user ID, and the reply returns the result, the
 * rewarded object and the updated game points. Both classes pass their own packet ID and DATA_SIZE
 * to the base, and FromBR reads in the same order as ToArray.
 */
using System.IO;

namespace _NetTask
{
	public class TweetRewardReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 28;
		
		public uint			mUserID;			// ユーザーID
		
		public TweetRewardReqPacket() : base(PACKET_ID.PACKET_ID_TWEET_REWARD_REQ, DATA_SIZE)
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
	
	public class TweetRewardRepPacket : PacketBase
	{
		public const int	DATA_SIZE	= 82;
		
		public PacketResult	mServerResult	= new PacketResult();		// サーバーリザルト
		/// <summary>
		/// Same ObjectData type that ReceivePresentRepPacket returns.
		/// </summary>
		public ObjectData	mReward			= new ObjectData();			// 報酬アイテム
		public GamePoint	mGamePoint		= new GamePoint();			// ゲームポイント
		
		public TweetRewardRepPacket() : base(PACKET_ID.PACKET_ID_TWEET_REWARD_REP, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mServerResult.ToArray());
				// The reward sits between the result and the game points. FromBR must read it in
				// the same middle slot, or GamePoint would be filled from the reward's bytes.
				bw.Write(mReward.ToArray());
				bw.Write(mGamePoint.ToArray());
				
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
			mReward.FromBR(br);
			mGamePoint.FromBR(br);
		}
	}
}
