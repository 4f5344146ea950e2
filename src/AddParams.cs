/*
 * Holds stat bonuses for each item, keyed by global item ID. AddParamInfoTbl.ReadBin fills the
 * shared map from a binary table, and AddParamInfoTerm clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using _NetTask;


public class AddParams
{
	private Dictionary<OBJECT_TYPE, AddParamInfo> mAddParamInfoMap = new Dictionary<OBJECT_TYPE, AddParamInfo>();

	public bool TryGetAddParamInfo(OBJECT_TYPE id, out AddParamInfo info)
	{
		return mAddParamInfoMap.TryGetValue(id, out info);
	}



	public void AddParamInfoInit(byte[] bin)
	{
		AddParamInfoTbl.ReadBin(bin, mAddParamInfoMap);
	}

	public void AddParamInfoTerm()
	{
		mAddParamInfoMap.Clear();
	}

	public class AddParamInfo
	{
		public OBJECT_TYPE	mObjectID;
		/// <summary>
		/// ReadBin reads as many values as this array holds, so each record is 4 + 6 × 4 = 28
		/// bytes.
		/// </summary>
		public int[]		mAddParam = new int[6];
	}

	public class AddParamInfoTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<OBJECT_TYPE, AddParamInfo> map)
		{
			using (MemoryStream mstream = new MemoryStream(bin))
			{
				BinaryReader r = new BinaryReader(mstream);
				while (mstream.Position < mstream.Length)
				{
					var info = new AddParamInfo();
					info.mObjectID    = (OBJECT_TYPE)r.ReadUInt32();	// ｸﾞﾛｰﾊﾞﾙｱｲﾃﾑID
					for(int i = 0;i < info.mAddParam.Length;i++) {
    					info.mAddParam[i] = r.ReadInt32();	// 能力値加算ﾊﾟﾗﾒｰﾀ
					}
					// A repeated item ID replaces the earlier record.
					map[info.mObjectID] = info;
				}
			}
		}
	}
}
