/*
 * Defines three fixed-layout gift records that each write their fields with a BinaryWriter and
 * read them back in the same order through FromBR. The server setting record nests the basic
 * setting record as its first bytes and follows it with a 512-byte box-text slot. It reads the
 * nested record by calling its FromBR on the same reader. Changing any field's type or order moves
 * every later offset.
 */
using System.IO;

namespace _NetTask
{
	/// <summary>
	/// サーバー側の構造体:net_std.h SpecialGiftBaseから移植
	/// </summary>
	public class SpecialGiftTarget
	{
		/// <summary>
		/// Three 4-byte integers: 4 + 4 + 4 = 12.
		/// </summary>
		public const int DATA_SIZE = 12;

		public uint mSpecialGiftID;		/**< スペシャルギフトID  */
		public int mCategory;
		public int mConsumeATNum;

		public SpecialGiftTarget()
		{
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mSpecialGiftID);
			bw.Write(mCategory);
			bw.Write(mConsumeATNum);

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
			mSpecialGiftID = br.ReadUInt32();
			mCategory = br.ReadInt32();
			mConsumeATNum = br.ReadInt32();
		}
	}

	/// <summary>
	/// サーバー側の構造体:net_std.h SpecialGiftSettingから移植
	/// </summary>
	public class SpecialGiftSetting
	{
		/// <summary>
		/// The ID takes 4 bytes, the two date values 8 each and the priority 4, for 24 bytes.
		/// </summary>
		public const int DATA_SIZE = 4 + 8 + 8 + 4;

		public uint mSpecialGiftID;		/**< スペシャルギフトID  */
		public ulong mDateFrom;			/**< 開始日時 */
		public ulong mDateTwrd;			/**< 終了日時 */
		public uint mPriorty;			/**< 優先度 */

		public SpecialGiftSetting()
		{
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mSpecialGiftID);
			bw.Write(mDateFrom);
			bw.Write(mDateTwrd);
			bw.Write(mPriorty);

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
			mSpecialGiftID = br.ReadUInt32();
			mDateFrom = br.ReadUInt64();
			mDateTwrd = br.ReadUInt64();
			mPriorty = br.ReadUInt32();
		}
	}

	/// <summary>
	/// サーバー側の構造体:net_std.h SpecialGiftSettingSvrから移植
	/// </summary>
	public class SpecialGiftSettingSvr
	{
		/// <summary>
		/// The 24 setting bytes plus the 512-byte text slot give 536; the 512 here must stay equal
		/// to mBoxTextLen.
		/// </summary>
		public const int DATA_SIZE = SpecialGiftSetting.DATA_SIZE + 512;
		public SpecialGiftSetting setting = new SpecialGiftSetting();
		public const int mBoxTextLen = 512;
		public string mBoxText = string.Empty;

		public SpecialGiftSettingSvr()
		{
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(setting.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mBoxText, mBoxTextLen));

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
			// The setting is read first because ToArray writes it before the text.
			setting.FromBR(br);
			mBoxText = ConvUtil.Conv.GetString(br, mBoxTextLen);
		}

	}
}
