/*
 * Serializes a pedigree as a unique ID, then 30 horse entries, then 30 alive flags. Each
 * PedigreeHorseData writes its name through ConvUtil.Conv with a length of 32, then its numeric
 * fields. PedigreeData.ToArray and FromBR call the entry methods in index order, so the entry
 * layout and the pedigree layout must change together.
 */
using System.IO;

namespace _NetTask
{
	public class PedigreeHorseData
	{
		/// <summary>
		/// 8 + 32 + 2 + 1 + 1 + 1 + 1 = 46 bytes per entry.
		/// </summary>
		public const int DATA_SIZE =
			8 + // ulong	mUniqueID;
			mHorseNameLen * 1 + // string	mHorseName;
			2 + // ushort	mHorsePower;
			1 + // byte	mIsItemHorse;
			1 + // byte	mHorseRarity;
			1 + // byte	mGroundType;
			1;	// byte	mRunningType;
		

		public ulong		mUniqueID = 0;
		public const int	mHorseNameLen = 32;
		public string	mHorseName = string.Empty;
		public ushort	mHorsePower = 0;
		public byte		mIsItemHorse = 0;
		public byte		mHorseRarity = 0;
		public byte		mGroundType = 0;
		public byte		mRunningType = 0;

		public PedigreeHorseData()
		{ }

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mUniqueID);
			bw.Write(ConvUtil.Conv.StringToByte(mHorseName, mHorseNameLen));
			bw.Write(mHorsePower);
			bw.Write(mIsItemHorse);
			bw.Write(mHorseRarity);
			bw.Write(mGroundType);
			bw.Write(mRunningType);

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
			mUniqueID = br.ReadUInt64();
			mHorseName = ConvUtil.Conv.GetString(br, mHorseNameLen);
			mHorsePower = br.ReadUInt16();
			mIsItemHorse = br.ReadByte();
			mHorseRarity = br.ReadByte();
			mGroundType = br.ReadByte();
			mRunningType = br.ReadByte();
		}

	}

	public class PedigreeData
	{
		/// <summary>
		/// 8 + 30 × 46 + 30 = 1418 bytes in total.
		/// </summary>
		public const int DATA_SIZE =
			8 + // ulong	mUniqueID;
			30 * PedigreeHorseData.DATA_SIZE + // PedigreeHorseData[30] mData;
			30 * 1;	// byte [30] mIsAlive;

		public ulong mUniqueID = 0;
		public PedigreeHorseData[] mData = new PedigreeHorseData[30];
		public byte[] mIsAlive = new byte[30];

		/// <summary>
		/// All 30 slots are filled here because FromBR reads into the existing entries. An empty
		/// slot would be null when FromBR reaches it.
		/// </summary>
		public PedigreeData()
		{
			for( int i = 0 ; i < 30 ; i++ )
			{
				mData[ i ] = new PedigreeHorseData();
			}
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mUniqueID);
			for( int i = 0; i < 30; ++i ) {
				// Each entry is written through its own ToArray, so the entry bytes follow one
				// another in index order.
				bw.Write(mData[i].ToArray());
			}
			for( int i = 0; i < 30; ++i ) {
				bw.Write(mIsAlive[i]);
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
			mUniqueID = br.ReadUInt64();
			for( int i = 0; i < 30; ++i ) {
				mData[i].FromBR( br );
			}
			// The alive flags come after all 30 entries, not alongside each one, and mIsAlive[i]
			// matches mData[i] by index.
			for( int i = 0; i < 30; ++i ) {
				mIsAlive[i] = br.ReadByte();
			}
		}
	}
}
