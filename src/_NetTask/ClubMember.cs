/*
 * Converts a club member entry to and from a packed binary record; ToArray and FromBR walk the
 * same field sequence, and FromArray is just FromBR over a MemoryStream positioned at the start of
 * the given bytes.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class ClubMember
	{
		public uint mUserID;
		public String mUserName = String.Empty;
		public const Int32 mUserNameLen = 32;
		public CLUB_ROLL mRoll;
		public uint mExp;
		public uint mJockeyPoint;
		public uint mOwnerClass;
		public OWNER_GRADE mOwnerGrade;
		/// <summary>
		/// Exactly two entries are written and read; the loops index it directly, so a shorter
		/// replacement array would throw IndexOutOfRangeException, and FromBR fills the existing
		/// array rather than allocating one.
		/// </summary>
		public ushort[] mNickName = new ushort[2];
		public ulong mLoginDate;
		public ushort mCvcRunNum;
		public ushort mCvcRaceNum;

		/// <summary>
		/// 72 = 4 + 32 + 4 × 5 + 2 × 2 + 8 + 2 + 2, with the name counted as mUserNameLen bytes.
		/// </summary>
		public const int DATA_SIZE = 72;

		public ClubMember() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mUserID);
					bw.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
					bw.Write((int)this.mRoll);
					bw.Write(this.mExp);
					bw.Write(this.mJockeyPoint);
					bw.Write(this.mOwnerClass);
					bw.Write((int)this.mOwnerGrade);
					for(int i = 0; i < 2; i ++) {
						bw.Write(this.mNickName[i]);
					}
					bw.Write(this.mLoginDate);
					bw.Write(this.mCvcRunNum);
					bw.Write(this.mCvcRaceNum);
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
			mUserID = br.ReadUInt32();
			mUserName = ConvUtil.Conv.GetString(br, mUserNameLen);
			mRoll = (CLUB_ROLL)br.ReadInt32();
			mExp = br.ReadUInt32();
			mJockeyPoint = br.ReadUInt32();
			mOwnerClass = br.ReadUInt32();
			mOwnerGrade = (OWNER_GRADE)br.ReadInt32();
			for(int i = 0; i < 2; i ++) {
				mNickName[i] = br.ReadUInt16();
			}
			mLoginDate = br.ReadUInt64();
			mCvcRunNum = br.ReadUInt16();
			mCvcRaceNum = br.ReadUInt16();
		}
	}
}
