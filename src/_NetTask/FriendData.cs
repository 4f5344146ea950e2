/*
 * Round-trips a friend entry through a fixed binary layout: ToArray emits the ID, two fixed-width
 * strings, four 32-bit values and a 64-bit value in order, and FromBR consumes them in that same
 * order so records can be read back to back from one reader.
 */
using System;
using System.IO;

namespace _NetTask
{
	public class FriendData
	{
		public uint mUserID;
		public String mUserName = String.Empty;
		public const Int32 mUserNameLen = 32;
		public String mTwitterID = String.Empty;
		public const Int32 mTwitterIDLen = 32;
		public uint mEXP;
		public FRIEND_STATUS mFriendStatus;
		public uint mBravoSendPoint;
		public uint mBravoRecvPoint;
		public ulong mLastPlay;

		/// <summary>
		/// 92 = 4 + 32 + 32 + 4 × 4 + 8, taking each string as its Len constant in bytes.
		/// </summary>
		public const int DATA_SIZE = 92;

		public FriendData() {}
		
		// MemoryStreamに書き出して配列に変換
		public virtual byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				using(BinaryWriter bw = new BinaryWriter(ms)) {
					bw.Write(this.mUserID);
					bw.Write(ConvUtil.Conv.StringToByte(this.mUserName, mUserNameLen));
					bw.Write(ConvUtil.Conv.StringToByte(this.mTwitterID, mTwitterIDLen));
					bw.Write(this.mEXP);
					bw.Write((int)this.mFriendStatus);
					bw.Write(this.mBravoSendPoint);
					bw.Write(this.mBravoRecvPoint);
					bw.Write(this.mLastPlay);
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
			mTwitterID = ConvUtil.Conv.GetString(br, mTwitterIDLen);
			mEXP = br.ReadUInt32();
			// The int is cast without validation, so a value outside FRIEND_STATUS's named members
			// is kept as a raw number.
			mFriendStatus = (FRIEND_STATUS)br.ReadInt32();
			mBravoSendPoint = br.ReadUInt32();
			mBravoRecvPoint = br.ReadUInt32();
			mLastPlay = br.ReadUInt64();
		}
	}
}
