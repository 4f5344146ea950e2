/*
 * Holds achievement and tutorial entries keyed by ID and loaded from a binary table.
 * AchievementInfoInit passes the bytes to AchievementInfoTbl.ReadBin, which parses consecutive
 * records into the shared map. TryGetAchievementInfo looks entries up, and AchievementInfoTerm
 * empties the map. The two Get methods turn a category into tutorial numbering.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using _NetTask;


public class AchievementParam
{
	/// <summary>
	/// TUTORIAL_HEAD and TUTORIAL_SELECT_OPE_TRY share the value 2, so they compare equal.
	/// </summary>
	public enum ACHIEVEMENT_CATEGORY : byte
	{
		CATEGORY_NONE					=  0,
		ACHIEVEMENT						=  1,
		TUTORIAL_HEAD					=  2,
		TUTORIAL_SELECT_OPE_TRY			=  2,
		TUTORIAL_ABOUT_RELIANCE_READ	=  3,
		TUTORIAL_SELECT_LEG_READ		=  4,
		TUTORIAL_SELECT_TACTICS_READ	=  5,
		TUTORIAL_ABOUT_RETIRE_READ		=  6,
		TUTORIAL_ABOUT_BREEDING			=  7,
		TUTORIAL_READ_001				=  8,
		TUTORIAL_READ_002				=  9,
		TUTORIAL_READ_003				= 10,
		ACHIEVEMENT_CATEGORY_MAX		= 11,
	}

	private Dictionary<ACHIEVEMENT_ID, AchievementInfo> mAchievementInfoMap = new Dictionary<ACHIEVEMENT_ID, AchievementInfo>();

	public int GetTutorialCategory(ACHIEVEMENT_CATEGORY categ)
	{
		// Counts from value 2, so TUTORIAL_READ_003 (10) gives 8, the first tutorial gives 0, and
		// ACHIEVEMENT (1) gives -1.
		return ((int)categ - (int)ACHIEVEMENT_CATEGORY.TUTORIAL_SELECT_OPE_TRY);
	}

	public int GetTutorialType(ACHIEVEMENT_CATEGORY categ)
	{
		// Because the values are shared, this also matches TUTORIAL_SELECT_OPE_TRY.
		if( categ == ACHIEVEMENT_CATEGORY.TUTORIAL_HEAD ){
			return 1;
		}
		return 0;
	}

	public bool TryGetAchievementInfo(ACHIEVEMENT_ID id, out AchievementInfo info)
	{
		return mAchievementInfoMap.TryGetValue(id, out info);
	}



	public void AchievementInfoInit(byte[] bin)
	{
		// The map is not cleared first, so a second load overwrites matching IDs and keeps the
		// rest.
		AchievementInfoTbl.ReadBin(bin, mAchievementInfoMap);
	}

	public void AchievementInfoTerm()
	{
		mAchievementInfoMap.Clear();
	}

	public class AchievementInfo
	{
		public ACHIEVEMENT_ID		mAchievementID;
		public ACHIEVEMENT_ID		mDoneID;
		public ACHIEVEMENT_CATEGORY	mCategory;
		public string				mTitle;
		public string				mText;
		public OBJECT_TYPE			mRewardObj;
		public int					mRewardNum;
		public int					mSortNum;
	}

	public class AchievementInfoTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<ACHIEVEMENT_ID, AchievementInfo> map)
		{
			using (MemoryStream mstream = new MemoryStream(bin))
			{
				BinaryReader r = new BinaryReader(mstream);
				// Reads fixed-order records until the stream ends; a record that is cut short
				// throws EndOfStreamException.
				while (mstream.Position < mstream.Length)
				{
					var info = new AchievementInfo();
					info.mAchievementID = (ACHIEVEMENT_ID)r.ReadUInt32();	// 実績ID
					info.mDoneID        = (ACHIEVEMENT_ID)r.ReadUInt32();	// 達成値
					// Stored as four bytes in the file, although the enum is byte-sized.
					info.mCategory      = (ACHIEVEMENT_CATEGORY)r.ReadUInt32();	// 区分
					info.mTitle         = r.ReadString();	// タイトル
					info.mText          = r.ReadString();	// 説明文
					info.mRewardObj     = (OBJECT_TYPE)r.ReadUInt32();	// 達成ﾀｲﾌﾟ
					info.mRewardNum     = r.ReadInt32();	// 達成値
					info.mSortNum       = r.ReadInt32();	// ソート番号
					// A repeated ID replaces the earlier record.
					map[info.mAchievementID] = info;
				}
			}
		}
	}
}
