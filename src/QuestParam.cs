/*
 * Loads a quest table from a binary blob into a dictionary keyed by quest ID and answers lookups
 * from it, sending every ID above 400 to one shared event entry instead.
 */
using System.Collections.Generic;
using System.IO;
using _NetTask;

public class QuestParam
{
	public _NetTask.QuestInfo mEventInfo;

	private Dictionary<_NetTask.QUEST_ID, _NetTask.QuestInfo> mQuestInfoMap = new Dictionary<_NetTask.QUEST_ID, _NetTask.QuestInfo>();

	public bool TryGetQuestInfo(_NetTask.QUEST_ID id, out _NetTask.QuestInfo info)
	{
		// Any ID over 400, such as 401, skips the map and returns true with mEventInfo, which
		// stays null until some caller assigns it; ID 400 itself still goes to the map.
		if (400 < (int)id)
		{
			info = this.mEventInfo;
			return true;
		}
		return this.mQuestInfoMap.TryGetValue(id, out info);
	}

	public void QuestInfoInit(byte[] bin)
	{
		// Entries are added on top of whatever the map already holds, so a second call without
		// QuestInfoTerm merges two tables.
		QuestParam.QuestInfoTbl.ReadBin(bin, this.mQuestInfoMap);
	}

	public void QuestInfoTerm()
	{
		this.mQuestInfoMap.Clear();
	}

	public class QuestInfoTbl
	{
		public static void ReadBin(byte[] bin, Dictionary<_NetTask.QUEST_ID, _NetTask.QuestInfo> map)
		{
			using (MemoryStream memStream = new MemoryStream(bin))
			{
				using (BinaryReader binaryReader = new BinaryReader(memStream))
				{
					while (memStream.Position < memStream.Length)
					{
						_NetTask.QuestInfo questInfo = new _NetTask.QuestInfo();
						questInfo.mQuestID = (_NetTask.QUEST_ID)binaryReader.ReadInt32();
						questInfo.mQuestType = (_NetTask.QUEST_TYPE)binaryReader.ReadInt32();
						questInfo.mName = binaryReader.ReadString();
						questInfo.mText = binaryReader.ReadString();
						questInfo.mPrefab = binaryReader.ReadString();
						for (int i = 0; i < questInfo.mParam.Length; i++)
						{
							questInfo.mParam[i] = binaryReader.ReadUInt32();
						}
						// A repeated quest ID overwrites the earlier record, so the last one in
						// the blob wins.
						map[questInfo.mQuestID] = questInfo;
					}
				}
			}
		}
	}
}
