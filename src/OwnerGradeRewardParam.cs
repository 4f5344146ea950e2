/*
 * Holds the rewards and unlocks for each owner grade, loaded from a binary table.
 * OwnerGradeRewardInfoInit hands the bytes to OwnerGradeRewardInfoTbl.ReadBin, which fills the
 * shared map without clearing it. TryGetOwnerGradeRewardInfo looks entries up, and
 * OwnerGradeRewardInfoTerm clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using _NetTask;


public class OwnerGradeRewardParam
{
	private Dictionary<OWNER_GRADE, OwnerGradeRewardInfo> mOwnerGradeRewardInfoMap = new Dictionary<OWNER_GRADE, OwnerGradeRewardInfo>();

	public bool TryGetOwnerGradeRewardInfo(OWNER_GRADE id, out OwnerGradeRewardInfo info)
	{
		return mOwnerGradeRewardInfoMap.TryGetValue(id, out info);
	}



	public void OwnerGradeRewardInfoInit(byte[] bin)
	{
		OwnerGradeRewardInfoTbl.ReadBin(bin, mOwnerGradeRewardInfoMap);
	}

	public void OwnerGradeRewardInfoTerm()
	{
		mOwnerGradeRewardInfoMap.Clear();
	}

	public class OwnerGradeRewardInfo
	{
		public OWNER_GRADE	mOwnerGradeID;
		public int			mNumReward;
		public ObjectData[]	mReward;
		public int			mNumUnlock;
		public ObjectData[]	mUnlock;
	}

	public class OwnerGradeRewardInfoTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<OWNER_GRADE, OwnerGradeRewardInfo> map)
		{
			using (MemoryStream mstream = new MemoryStream(bin))
			{
				BinaryReader r = new BinaryReader(mstream);
				while (mstream.Position < mstream.Length)
				{
					var info = new OwnerGradeRewardInfo();
					info.mOwnerGradeID	= (OWNER_GRADE)r.ReadUInt32();	// オーナーグレードID
					// Each list is a four-byte count followed by that many six-byte entries, a
					// UInt16 type and then a UInt32 amount; a count of 2 takes 4 + 2 × 6 = 16
					// bytes, and a count of 0 gives an empty array.
					info.mNumReward		= r.ReadInt32();
					info.mReward = new ObjectData[info.mNumReward];
					for (int i = 0; i < info.mNumReward;i++ ) {
						info.mReward[i] = new ObjectData();
						info.mReward[i].mObjectType = r.ReadUInt16();
						info.mReward[i].mNum        = r.ReadUInt32();
					}
					// The unlock list begins right after the last reward entry, so the reward
					// count must be exact for the rest of the record to line up.
					info.mNumUnlock		= r.ReadInt32();
					info.mUnlock = new ObjectData[info.mNumUnlock];
					for (int i = 0; i < info.mNumUnlock;i++ ) {
						info.mUnlock[i] = new ObjectData();
						info.mUnlock[i].mObjectType = r.ReadUInt16();
						info.mUnlock[i].mNum        = r.ReadUInt32();
					}
					// A repeated grade ID replaces its earlier entry.
					map[info.mOwnerGradeID] = info;
				}
			}
		}
	}
}
