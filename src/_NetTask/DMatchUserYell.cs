/*
 * Carries one user's yell record between server and client as a fixed-layout little-endian byte
 * block. ToArray writes the fields in declaration order and FromBR reads them back in that same
 * order. Both sides must list the fields identically, or every later field shifts. FromArray wraps
 * a byte array in a reader and hands it to FromBR, and FromBR can also be called directly while
 * parsing a larger message.
 */
using System.IO;

namespace _NetTask
{
	/// <summary>
	/// サーバー⇒クライアント間の受け渡し用
	/// サーバー側の構造体:net_std.h DMatchUserYellから移植
	/// </summary>
	public class DMatchUserYell
	{
		/// <summary>
		/// Sums each field's wire width in write order: 8+4+4+64+1+2+2+4+1+1+8+4 = 103 bytes, where
		/// 64 is the race-name slot.
		/// </summary>
		public const int DATA_SIZE = 8 + 4 + 4 + 64 + 1 + 2 + 2 + 4 + 1 + 1 + 8 + 4;

		public ulong mYellDatetime;					/**< 叫んだ日時 */
		public uint	mDMatchID;						/**< D MatchRace(叫べ!俺たちの誇り)ID */
		public uint mDMatchProgramID;					/**< 番組ID */
		public const int mRaceNameLen = 64;
		public string mRaceName = string.Empty;		/**< レース名 */
		public byte	mYellType;							/**< 叫びタイプ(XCUSTOM_YELL_TYPEに対応) */
		public ushort mYellIdentifier;					/**< 叫び識別用ID */
		public ushort mYellObjectID;					/**< 叫び出し分け */
		public uint mMedalNum;						/**< 叫びメダル数 */
		public byte mWinFlg;							/**< 勝利チェック用フラグ(0:初期状態、1:負け、2:勝ち) */
		public byte mReceivedFlg;						/**< 貰い取ったかどうか判別用フラグ(0:未受取り、1:受取済み) */
		public ulong mRaceUnique;						/**< 結果発表チェック用ID */
		public uint mRewardMedalNum;					/**< 報酬メダル数 */


		public DMatchUserYell()
		{
		}

		public virtual byte[] ToArray()
		{
			// The size only sets the initial capacity; the stream grows if more is written, and
			// ToArray returns just the bytes actually written.
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mYellDatetime);
			bw.Write(mDMatchID);
			bw.Write(mDMatchProgramID);
			bw.Write(ConvUtil.Conv.StringToByte(mRaceName, mRaceNameLen));
			bw.Write(mYellType);
			bw.Write(mYellIdentifier);
			bw.Write(mYellObjectID);
			bw.Write(mMedalNum);
			bw.Write(mWinFlg);
			bw.Write(mReceivedFlg);
			bw.Write(mRaceUnique);
			bw.Write(mRewardMedalNum);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			mYellDatetime = br.ReadUInt64();
			mDMatchID = br.ReadUInt32();
			mDMatchProgramID = br.ReadUInt32();
			mRaceName = ConvUtil.Conv.GetString(br, mRaceNameLen);
			mYellType = br.ReadByte();
			mYellIdentifier = br.ReadUInt16();
			mYellObjectID = br.ReadUInt16();
			mMedalNum = br.ReadUInt32();
			mWinFlg = br.ReadByte();
			mReceivedFlg = br.ReadByte();
			mRaceUnique = br.ReadUInt64();
			mRewardMedalNum = br.ReadUInt32();
		}
	}
}
