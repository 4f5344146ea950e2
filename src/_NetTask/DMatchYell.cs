/*
 * Serializes a yell race header followed by all sixteen horse entries as one block. Each horse
 * uses its own ToArray and FromBR, in slot order.
 */
using System.IO;

namespace _NetTask
{
	/// <summary>
	/// サーバー⇒クライアント間の受け渡し用
	/// サーバー側の構造体:net_data.h DMatchYellから移植
	/// </summary>
	public class DMatchYell
	{
		/// <summary>
		/// The header is 4 + 1 + 4 bytes, and sixteen horses take 330 bytes each, so the total is 9
		/// + 5280 = 5289.
		/// </summary>
		public const int DATA_SIZE = 4 + 1 + 4 + (DMatchYellHorse.DATA_SIZE * RaceParam.RACE_HORSE_NUM);

		public uint mDMatchYellRaceID;					/**< D MatchRace(叫べ!俺たちの誇り)叫びレースID */
		public byte mGroup;									/**< 世代 */
		public uint mDMatchProgramID;						/**< 番組ID */
		public DMatchYellHorse[] mHorseInfo = new DMatchYellHorse[RaceParam.RACE_HORSE_NUM];		/**< 馬情報 */


		public DMatchYell()
		{
			// Every slot is filled here so that ToArray and FromBR can call into each entry
			// without a null check.
			for (int i = 0; i < RaceParam.RACE_HORSE_NUM; i++)
			{
				mHorseInfo[i] = new DMatchYellHorse();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mDMatchYellRaceID);
			bw.Write(mGroup);
			bw.Write(mDMatchProgramID);
			for (int i = 0; i < RaceParam.RACE_HORSE_NUM; i++)
			{
				bw.Write(mHorseInfo[i].ToArray());
			}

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
			mDMatchYellRaceID = br.ReadUInt32();
			mGroup = br.ReadByte();
			mDMatchProgramID = br.ReadUInt32();
			for (int i = 0; i < RaceParam.RACE_HORSE_NUM; i++)
			{
				mHorseInfo[i].FromBR(br);
			}
		}
	}
}
