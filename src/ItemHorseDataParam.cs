/*
 * Loads a binary table into a dictionary of HorseData keyed by position and answers lookups
 * against it. ItemHorseDataInit must run before TryGetItemHorseData can find anything, and
 * ItemHorseDataTerm empties the map again.
 */
using System.Collections.Generic;
using System.IO;

using _NetTask;

public class ItemHorseDataParam
{
	private Dictionary<uint, HorseData> mItemHorseDataMap = new Dictionary<uint, HorseData>();

	public bool TryGetItemHorseData(uint id, out HorseData horseData)
	{
		return mItemHorseDataMap.TryGetValue(id, out horseData);
	}

	public void ItemHorseDataInit(byte[] bin)
	{
		ItemHorseDataTbl.ReadBin(bin, mItemHorseDataMap);
	}
	
	public void ItemHorseDataTerm()
	{
		mItemHorseDataMap.Clear();
	}

	public class ItemHorseDataTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<uint, HorseData> map)
		{
			using(MemoryStream	ms = new MemoryStream(bin))
			{
				BinaryReader reader = new BinaryReader(ms);
				// The table starts with a 32-bit record count, and each record is then parsed by
				// HorseData.FromBR.
				int total = reader.ReadInt32();
				for(int i=0;i<total;i++)
				{
					HorseData data= new HorseData();
					data.FromBR(reader);
					// Keys are 1-based, so the third record read gets key 3; an existing entry
					// with that key is overwritten.
					map[(uint)(i+1)] = data;
				}
			}
		}
	}
}
