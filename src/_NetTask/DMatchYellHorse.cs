/*
 * Serializes one horse entry of a yell race: user, deck and horse identifiers, the nested horse
 * data, gate, popularity rank, semifinal time and CPU flag. FromBR reads the fields in exactly
 * ToArray's order and leaves the reader just past the entry. This lets the race packet read its
 * sixteen entries back to back from one reader.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// サーバー⇒クライアント間の受け渡し用
	/// サーバー側の構造体:net_std.h DMatchYellHorseから移植
	/// </summary>
	public class DMatchYellHorse 
	{
		/// <summary>
		/// This width is a literal, not derived from the fields: the fixed fields take
		/// 4+32+30+4+8+1+1+4+1 = 85 bytes, so the remaining 245 must be the nested horse data's
		/// serialized size.
		/// </summary>
		public const int DATA_SIZE = 330;

		public uint mUserID;                        /**< ユーザーID */
		public const int mUserNameLen = 32;
		public string mUserName = string.Empty;     /**< ユーザー名 */
		public const int mDeckNameLen = 30;
		public string mDeckName = string.Empty;     /**< デッキ名 */
		public uint mJockeyLevel;              /**< 騎手Lv */
		public ulong mHorseID;               /**< 馬ID */
		public HorseData mHorseData = new HorseData();      /**< 馬データ（固定分のみ使用） */
		public byte mGateNo;                 /**< ゲートナンバー */
		public byte mFavorite;               /**< 人気順 */
		public uint mSemifinalGoalTime;        /**< 準決勝ゴールタイム */
		public byte mIsCpu;                   /**< CPU出馬フラグ */


		public DMatchYellHorse()
		{
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mUserID);
			bw.Write(Conv.StringToByte(mUserName, mUserNameLen));
			bw.Write(Conv.StringToByte(mDeckName, mDeckNameLen));
			bw.Write(mJockeyLevel);
			bw.Write(mHorseID);
			bw.Write(mHorseData.ToArray());
			bw.Write(mGateNo);
			bw.Write(mFavorite);
			bw.Write(mSemifinalGoalTime);
			bw.Write(mIsCpu);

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
			mUserID = br.ReadUInt32();
			mUserName = Conv.GetString(br, mUserNameLen);
			mDeckName = Conv.GetString(br, mDeckNameLen);
			mJockeyLevel = br.ReadUInt32();
			mHorseID = br.ReadUInt64();
			// The nested object consumes its own bytes from the shared reader, so the gate byte
			// that follows lines up only if it reads exactly its length.
			mHorseData.FromBR(br);
			mGateNo = br.ReadByte();
			mFavorite = br.ReadByte();
			mSemifinalGoalTime = br.ReadUInt32();
			mIsCpu = br.ReadByte();
		}
	}
}
