/*
 * Holds object metadata read from a binary table and keyed by OBJECT_TYPE. It also holds a table
 * of reliance values per food, indexed by the low four bits of a horse's unique ID.
 * ObjectInfoTbl.ReadBin reads records until the stream ends, and RelianceVal.ReadBin fills rows of
 * 16 ints keyed by a type number. Each loader must run before its lookups return data.
 */
using System;
using System.Collections.Generic;
using System.IO;

using _NetTask;

public class ObjectParam
{
	private Dictionary<OBJECT_TYPE, ObjectInfo> mObjectInfoMap = new Dictionary<OBJECT_TYPE, ObjectInfo>();

	public bool TryGetObjectInfo(OBJECT_TYPE id, out ObjectInfo info)
	{
		return mObjectInfoMap.TryGetValue(id, out info);
	}

	public void ObjectInfoInit(byte[] bin)
	{
		ObjectInfoTbl.ReadBin(bin, mObjectInfoMap);
	}

	public void ObjectInfoTerm()
	{
		mObjectInfoMap.Clear();
	}

	public static int GetMenkoID(OBJECT_TYPE obj)
	{
		// Subtracts 4000 from the numeric object type, so type 4005 gives 5.
		return (int)obj-4000;
	}

	/// <summary>
	/// The enum is byte-backed, but the table stores each category as four bytes (see
	/// ObjectInfoTbl.ReadBin).
	/// </summary>
	public enum OBJECT_CATEGORY : byte
	{
		OBJ_CATEGORY_NONE		= 0,		// none
		OBJ_CATEGORY_POINT		,			// DP
		OBJ_CATEGORY_RESOURCE	,			// 資材(拡張,施設のビルド用)
		OBJ_CATEGORY_UNLOCK		,			// アンロック

		// 以下表示用("の" or "を" or "に" のみ変更)
		OBJ_CATEGORY_TRAINING_FACILITY	,	// の
		OBJ_CATEGORY_TUTORIAL		,		// の
		OBJ_CATEGORY_DATACENTER		,		// の
		OBJ_CATEGORY_COMMUNICATION	,		// を
		OBJ_CATEGORY_OTHER_FACILITY	,		// の
		OBJ_CATEGORY_SELL_LAND		,		// を
		OBJ_CATEGORY_PARKING		,		// を
		OBJ_CATEGORY_HORSE_BUS		,		// を
		OBJ_CATEGORY_DECORATION_AP_EFF,		// の
		OBJ_CATEGORY_DECORATION_FLOWER,		// の
		OBJ_CATEGORY_DECORATION_TREE,		// の
		OBJ_CATEGORY_DECORATION_OTHER	,	// の

		OBJ_CATEGORY_FOOD			,		// を
		OBJ_CATEGORY_ITEM			,		// を
		OBJ_CATEGORY_BREEDING_ITEM	,		// を
		OBJ_CATEGORY_ITEM_HORSE		,		// を
		OBJ_CATEGORY_HORSE_MASK		,		// を
		OBJ_CATEGORY_CURRENCY		,		// を

		OBJ_CATEGORY_NICK_NAME_UPPER	,	// を
		OBJ_CATEGORY_NICK_NAME_LOWER	,	// を
		OBJ_CATEGORY_RACE_TICKET	,		// を
		OBJ_CATEGORY_ICON_TICKET	,		// を
		OBJ_CATEGORY_GATCHA_TICKET	,		// を
		OBJ_CATEGORY_RANKING_CENTER	,		// を
		OBJ_CATEGORY_HORSE_GROW_CENTER,		// の
		OBJ_CATEGORY_HORSE_BANDAGE	,		// の
		OBJ_CATEGORY_HORSE_SHADOW	,		// の
		OBJ_CATEGORY_ITEM_PIECES	,		// を
	};

	public class ObjectInfo
	{
		public OBJECT_TYPE		mObjectType;
		public OBJECT_CATEGORY	mObjectCategory;
		public string			mName;
		public string			mText;
		public string			mIconTexName;
		public int				mSellDP;
		public int				mRarity;
		public int				mRelianceValue;
		public int				mSellMile;
	}

	public class ObjectInfoTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<OBJECT_TYPE, ObjectInfo> map)
		{
			using(MemoryStream	ms = new MemoryStream(bin))
			{
				BinaryReader reader = new BinaryReader(ms);
				// Records have no count prefix. Reading goes on while the position is below the
				// stream length, so the data must end exactly on a record boundary.
				while(reader.BaseStream.Position < reader.BaseStream.Length)
				{
					ObjectInfo info = new ObjectInfo();
					info.mObjectType = (OBJECT_TYPE)reader.ReadUInt32();
					// The category is read as a 32-bit value and narrowed to the byte-backed enum
					// by the cast.
					info.mObjectCategory = (OBJECT_CATEGORY)reader.ReadUInt32();
					// The three strings use BinaryReader's length-prefixed string format.
					info.mName = reader.ReadString();
					info.mText = reader.ReadString();
					info.mIconTexName = reader.ReadString();
					info.mSellDP = reader.ReadInt32();
					info.mRarity = reader.ReadInt32();
					info.mRelianceValue = reader.ReadInt32();
					info.mSellMile = reader.ReadInt32();
					// A later record with the same object type replaces the earlier one.
					map[info.mObjectType] = info;
				}
			}
		}
	}
	
	public class RelianceVal
	{
		private const int				food_num = 399;
		/// <summary>
		/// Rows 0 to 399 exist. Each row is filled by ReadBin and is used as food type minus 2000.
		/// </summary>
		private int[][]					mRelianceValues = new int[food_num + 1][];
		
		public RelianceVal()
		{}

		public void ReadBin(byte[] bin)
		{
			using (MemoryStream ms = new MemoryStream(bin))
			{
				BinaryReader reader = new BinaryReader(ms);
				while (reader.BaseStream.Position < reader.BaseStream.Length)
				{
					int valType = reader.ReadInt32();
					int[] valList = new int[16];
					for(int i = 0; i < 16; ++i)
					{
						valList[i] = reader.ReadInt32();
					}
					// valType must lie between 0 and 399, or the assignment throws
					// IndexOutOfRangeException. A repeated valType replaces the earlier row.
					mRelianceValues[valType] = valList;
				}
			}
		}
		
		public void RelianceValueInit(byte[] bin)
		{
			this.ReadBin( bin );
		}
		
		public int GetVal(OBJECT_TYPE food, UInt64 horseUniqueID)
		{
			// The low four bits of the unique ID pick one of the 16 columns, so an ID of 0x2B
			// gives column 11.
			int uihorseroUnid = (int)(horseUniqueID & 0x0F);
			// Only food types 2001 to 2399 are looked up; for example, 2005 reads row 5. Every
			// other type returns 0.
			if( 2000 < (int)food & (int)food <= 2399 ) {
				int index = (int)food - 2000;
				return mRelianceValues[index][uihorseroUnid];	
			}
			return 0;
		}
	}
}
