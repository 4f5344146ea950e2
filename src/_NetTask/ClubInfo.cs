/*
 * Converts a club record to and from a fixed-order binary layout: ToArray writes the fields with
 * BinaryWriter and appends LeagueInfo's own bytes at the end. FromArray wraps the data in a reader
 * and hands it to FromBR, which reads the same fields in the same order and lets LeagueInfo read
 * the tail.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class ClubInfo
	{
		public uint mClubID;
		public String mClubName = String.Empty;
		public const Int32 mClubNameLen = 64;
		public uint mUserNum;
		public uint mReqUserNum;
		public CLUB_RECRUIT_STATE mRecruitState;
		public CLUB_PLAY_ATTR mPlayAttr;
		public LeagueInfo mLeagueInfo = new LeagueInfo();

		/// <summary>
		/// 128 is 4 + 64 + 4 + 4 + 4 + 4 + 44, counting the name as mClubNameLen bytes and the
		/// league block as LeagueInfo.DATA_SIZE; MemoryStream uses it only as starting capacity.
		/// </summary>
		public const int DATA_SIZE = 128;

		public ClubInfo() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mClubID);
					bw.Write(ConvUtil.Conv.StringToByte(this.mClubName, mClubNameLen));
					bw.Write(this.mUserNum);
					bw.Write(this.mReqUserNum);
					bw.Write((int)this.mRecruitState);
					bw.Write((int)this.mPlayAttr);
					bw.Write(this.mLeagueInfo.ToArray());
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
			mClubID = br.ReadUInt32();
			mClubName = ConvUtil.Conv.GetString(br, mClubNameLen);
			mUserNum = br.ReadUInt32();
			mReqUserNum = br.ReadUInt32();
			mRecruitState = (CLUB_RECRUIT_STATE)br.ReadInt32();
			mPlayAttr = (CLUB_PLAY_ATTR)br.ReadInt32();
			mLeagueInfo.FromBR(br);
		}
	}
}
