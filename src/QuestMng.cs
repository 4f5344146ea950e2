/*
 * Keeps one persistent component that tracks quest progress: it starts quest prefabs and tutorial
 * sequences, decides which quests are cleared from server data plus a locally saved table of flags
 * and counters, and darkens or disables named UI objects during guided steps. UpdateQuestData
 * stores the server's quest IDs and then UpdateQuestClearFlag reloads the saved bitmasks and
 * counters, measures the user's horses, races, facilities and friends, writes progress values into
 * the quest info and sets clear bits. Clear bits and counters live in one static dictionary keyed
 * by QuestKey; each setClearFlag call loads it on first use and rewrites the whole per-user file,
 * storing an MD5 digest of the bytes in PlayerPrefs that loadClearFlag compares before reading the
 * file. Masking helpers look objects up by full hierarchy path from maskList, indexed by MaskID,
 * and most report success only when a Collider was found, so the grouped helpers stop at the first
 * object that fails.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;

/// <summary>
/// Reached through the static instance property, which finds or creates the single component; Awake
/// keeps it alive across scene loads and OnDestroy releases the static reference.
/// </summary>
public class QuestMng : MonoBehaviour
{
	/// <summary>
	/// Each value is used as an index into maskList, so the enum and the array must keep the same
	/// order and the same length (28 entries each); inserting a value in one without the other
	/// shifts every later path.
	/// </summary>
	public enum MaskID : int
	{
		_MapQuest = 0,
		_MapAchieve,
		_MapHelp,

		_MapGacha,
		_MapShop,
		_MapMenu,
		_MapFriend,
		_MapClub,
		_MapTrainUp,

		_TrainCancel,
		_TrainData,
		_TrainHarness,

		_TrainMenuCancel,
		_TrainMenuRight,
		_TrainMenuLeft,
		_TrainMenuHaibi,

		_TrainResult,

		_FeedMenuReturn,
		_FeedMenuShop,
		_FeedMenuGacha,

		_TrainUpList,
		_TrainUpSelect,
		_TrainUpReset,
		_TrainUpClose,
		_TrainUpGachaMark,

		_GachaButton,
		_GachaClose,
		_Gacha,
	}

	/// <summary>
	/// Absolute hierarchy paths passed to GameObject.Find; the leading slash anchors the search at
	/// a root object, and segments such as "(Clone)" must match the instantiated object names
	/// exactly, or the lookup returns null and the mask call reports failure.
	/// </summary>
	public static string[] maskList =
	{
		//メインフィールド
		"/CommonMenu/ScreenPlacementLeft/QuestInfo/Button",					//クエスト
		"/CommonMenu/ScreenPlacementLeft/QuestInfo/ButtonAchieve",			//達成状況
		"/CommonMenu/ScreenPlacementLeft/QuestInfo/ButtonWeb",				//Web
		"/CommonMenu/ScreenPlacementRight/ButtonGatcha",					//ガチャ
		"/CommonMenu/ScreenPlacementRight/ButtonShop",						//たずな屋
		"/CommonMenu/ScreenPlacementRight/MenuButton",						//メニュー
		"/CommonMenu/ScreenPlacementRight/MainMenuFriendButtonPrefab",		//ともだち
		"/CommonMenu/ScreenPlacementRight/ButtonClub",						//クラブ
		"/CommonMenu/ScreenPlacementRight/TrainUp",							//トレーニング

		//調教設定UI
		"/SceneRoot/MapUnitTrainingPrefab(Clone)/ButtonCancel",				//戻る
		"/SceneRoot/MapUnitTrainingPrefab(Clone)/ButtonOK",					//決定
		"/SceneRoot/MapUnitTrainingPrefab(Clone)/ButtonHarness",			//ハーネスと鞭	
		//新調教設定UI
		"/SceneRoot/MainTrainSelectPrefab(Clone)/Cancel",					//戻る
		"/SceneRoot/MainTrainSelectPrefab(Clone)/RightButton",				//右
		"/SceneRoot/MainTrainSelectPrefab(Clone)/LeftButton",				//左
		"/SceneRoot/MainTrainSelectPrefab(Clone)/Haibi",					//装備テキスト

		//調教リザルト
		"/SceneRoot/TrainingResultPrefab(Clone)/Close",						//調教結果閉じる

		//補助金
		"/Feeding/GUI/ReturnButton",										//戻るボタン無効
		"/Feeding/GUI/FeedMenuPrefab/ButtonShop",							//たずな屋
		"/Feeding/GUI/FeedMenuPrefab/ButtonGatcha",							//ガチャ

		//調教するウマ選択
		"/InfoTrainScene2Prefab/select_btn/List",							//ウマ一覧ボタン
		"/InfoTrainScene2Prefab/select_btn/Select",							//このウマに乗る
		"/InfoTrainScene2Prefab/select_btn/Reset",							//しないボタン
		"/InfoTrainScene2Prefab/CloseBtn",									//閉じるボタン
		"/InfoTrainScene2Prefab/select_btn/List/gacha",						//ガチャ

		//ガチャ
		"/Scene_GatchaPrefab/Panel0Horse/Scroll0/Mover/Gasha_SRA_ticketPrefab(Clone)/Price_btnC",	//申し込むボタン
		"/Scene_GatchaPrefab/CloseBtn",										//閉じるボタン
		"/Scene_GatchaPrefab/Panel0Horse/Scroll0/Mover/Gasha_SRA_ticketPrefab(Clone)/Price_btnC/PayIconC",	//たずなボタン
	};

	/// <summary>
	/// Keys of the saved flag table: values 0-9 hold one Int64 bitmask per quest category (quest ID
	/// divided by 100), and 10-15 hold counters and the first received horse ID, all stored as
	/// Int64 under the integer value of the key.
	/// </summary>
	public enum QuestKey : int
	{
		Category0 = 0,
		Category1 = 1,
		Category2 = 2,
		Category3 = 3,
		Category4 = 4,
		Category5 = 5,
		Category6 = 6,
		Category7 = 7,
		Category8 = 8,
		Category9 = 9,

		ManualRaceCount = 10,			//手動レースを行った回数 
		ReceiveHorseID = 11,			//初受け取りウマのID
		ReceiveHorseRaceCount = 12,		//初受け取りウマとのレース回数
		RaceLegType1 = 13,				//レース　逃げに出走した回数
		RaceLegType2 = 14,				//レース　先行に出走した回数
		RaceLegType3 = 15,				//レース　追い込みに出走した回数
	}

	private static QuestMng s_Instance = null;

	/// <summary>
	/// Lazily resolves the singleton: it uses the cached reference, else searches the loaded scenes
	/// for an existing QuestMng, else creates a new GameObject named QuestMng and adds the
	/// component, whose Awake then marks it to survive scene loads.
	/// </summary>
	public static QuestMng instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof( QuestMng ) ) as QuestMng;

				if( s_Instance == null )
				{
					var _go = new GameObject();
					_go.name = "QuestMng";
					s_Instance	= _go.AddComponent( typeof( QuestMng ) ) as QuestMng;
				}
			}

			return s_Instance;
		}
	} /* instance */

	/// <summary>
	/// Reports whether the singleton has been resolved, without searching for or creating one as
	/// instance does.
	/// </summary>
	public static bool exist()
	{
		return ( null != s_Instance );
	} /* exist() */

	/// <summary>
	/// Quest definitions parsed in Start; every lookup by quest ID in this class goes through this
	/// object.
	/// </summary>
	private QuestParam mQuestParam = new QuestParam();
	public bool FakeTutorialEnd;
	/// <summary>
	/// In-memory copies of the saved counters; UpdateQuestClearFlag reloads them from the flag
	/// table, and the add methods increment them and save the new value immediately.
	/// </summary>
	private int manualRaceCount_;				//手動レースを行った回数 
	private UInt64 receiveHorseID_;				//初受け取りウマのID
	private int receiveHorseRaceCount_;			//初受け取りウマとのレース回数
	private int raceLegType1RaceCount_;			//レース　逃げに出走した回数
	private int raceLegType2RaceCount_;			//レース　先行に出走した回数
	private int raceLegType3RaceCount_;			//レース　追い込みに出走した回数

	/// <summary>
	/// Static table shared by every instance; loadClearFlag fills it only while it is null, so the
	/// first load in the process decides its content and later calls reuse it.
	/// </summary>
	static Dictionary<int, long> ClearFlag_ = null;
	/// <summary>
	/// Returned unchanged by isInvokeHorseMakeTutorial; this class only reads it.
	/// </summary>
	public bool mIsInvokeHorseMakeTutorial = false;

	/**
	 * チュートリアル用 CPUユーザーID
	 */
	private readonly uint _CPU_USERID = 1001;	//CPU(DB定数参照)

	private  void Awake()
	{
		// Keeps the component across scene changes, so mQuestSeq and the counters persist while
		// scenes switch.
		DontDestroyOnLoad( this );
	}
	private void OnDestroy()
	{
		// Clearing the static reference makes the next instance access search the scene again or
		// create a fresh component.
		s_Instance	= null;
	}

	/// <summary>
	/// Quest definitions come from the raw bytes of the QuestInfoData text asset; the cast assumes
	/// the load returned a TextAsset.
	/// </summary>
	private void Start()
	{
		UnityEngine.Object obj = AssetBundleManager.ResourcesLoad( "QuestInfoData", typeof( TextAsset ) );
		TextAsset info = (TextAsset)obj;
		mQuestParam.QuestInfoInit(info.bytes);
	}

	public void setEventInfo(_NetTask.QuestInfo info)
	{
		// Stores the server's event info on the parsed quest data so later lookups can use it.
		mQuestParam.mEventInfo = info;
	}

	/// <summary>
	/// Quest IDs currently held for the user, replaced wholesale by UpdateQuestData; tutorial
	/// lookups scan it in array order.
	/// </summary>
	public _NetTask.QUEST_ID[] m_questID = new _NetTask.QUEST_ID[4];
	/// <summary>
	/// Running quest sequences keyed by quest ID, filled by InvokeQuest and emptied one entry at a
	/// time by RemoveQuest.
	/// </summary>
	public Dictionary<_NetTask.QUEST_ID, GameObject> mQuestSeq = new Dictionary<_NetTask.QUEST_ID, GameObject>();
	/// <summary>
	/// Per-category clear bitmasks indexed by quest ID / 100; UpdateQuestClearFlag loads slots 0-3,
	/// and IDs of 400 or more take the event path in IsQuestClear, so they never index this array.
	/// </summary>
	private Int64[] m_questClearFlag = new Int64[5];

	/// <summary>
	/// The array is resized to the server list, so an empty list leaves no held quests; clear state
	/// is recomputed right after, which needs GameContext user data to be present.
	/// </summary>
	public void UpdateQuestData( _NetTask.QuestData[] data )
	{
		m_questID = new _NetTask.QUEST_ID[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			m_questID[i] = data[i].mQuestID;
		}

		UpdateQuestClearFlag();

	} /* UpdateQuestData() */

	/// <summary>
	/// A tutorial already running in mQuestSeq is returned without starting anything; otherwise the
	/// first tutorial-type quest in m_questID order is started and returned, and 0 means no
	/// tutorial was found.
	/// </summary>
	public _NetTask.QUEST_ID InvokeTutorial()
	{
		//クエストシーケンスから探す
		foreach (var res in mQuestSeq)
		{
			//クエストIDから対象クエスト情報を取得
			_NetTask.QuestInfo questinfo;
			if (!mQuestParam.TryGetQuestInfo( res.Key, out questinfo))
			{
				continue;
			}

			//クエスト種別を見て起動
			if (questinfo.mQuestType == _NetTask.QUEST_TYPE.QUEST_TYPE_TUTORIAL)
			{
				return res.Key;

			}
		}


		//全クエストリストから探す
		_NetTask.QUEST_ID returnQuestID = 0;
		for (int i = 0; i < m_questID.Length; i++)
		{
			//クエストIDから対象クエスト情報を取得
			_NetTask.QuestInfo questinfo;
			if (!mQuestParam.TryGetQuestInfo( m_questID[i], out questinfo))
			{
				continue;
			}

			//クエスト種別を見て起動
			if (questinfo.mQuestType == _NetTask.QUEST_TYPE.QUEST_TYPE_TUTORIAL)
			{
				// InvokeQuest can return without starting when the info or prefab is missing, yet
				// this ID is still returned to the caller.
				InvokeQuest(m_questID[i]);
				returnQuestID = m_questID[i];
				//Quest_Tutorial_09が初の育成完了
				if ( "QUEST_TUTORIAL_09" == m_questID[i].ToString() ) {
					// Runs only when the started tutorial's enum name is exactly
					// QUEST_TUTORIAL_09; the test is on the name string, so renaming that enum
					// member changes whether this call happens.
					Scene_CommonMenu.Noah_CPE();
				}

				// Only the first tutorial in array order is started per call.
				break;
			}
		}

		return returnQuestID;

	} /* InvokeTutorial() */

	public bool isInvokeTutorial()
	{
		// True when any running sequence is a tutorial, because getInvokedTutorial returns 0 only
		// when none is found.
		return (0 == getInvokedTutorial()) ? false : true;
	} /* isInvokeTutorial() */


	/// <summary>
	/// Returns the ID stored in the quest info of the first running tutorial found; Dictionary
	/// enumeration order is not defined, so with several running tutorials any one of them may come
	/// back.
	/// </summary>
	public _NetTask.QUEST_ID getInvokedTutorial()
	{
		//起動済みシーケンスから探す
		foreach (var res in mQuestSeq)
		{
			//クエストIDから対象クエスト情報を取得
			_NetTask.QuestInfo questinfo;
			if (!mQuestParam.TryGetQuestInfo( res.Key, out questinfo))
			{
				continue;
			}

			//クエスト種別を見て起動
			if (questinfo.mQuestType == _NetTask.QUEST_TYPE.QUEST_TYPE_TUTORIAL)
			{
				return questinfo.mQuestID;
			}
		}

		//なければ0
		return 0;
	} /* getInvokedTutorial() */

	/// <summary>
	/// Returns quietly when the quest has no info or its prefab at "Quest/" plus mPrefab fails to
	/// load; otherwise the clone is recorded before its QuestBase receives the ID.
	/// </summary>
	public void InvokeQuest( _NetTask.QUEST_ID questID )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if (!mQuestParam.TryGetQuestInfo( questID, out questinfo))
		{
			return;
		}

		//プレハブを生成
		GameObject obj = AssetBundleManager.ResourcesLoad( "Quest/" + questinfo.mPrefab ) as GameObject;
		if (obj == null)
		{
			return;
		}

		GameObject clone = GameObject.Instantiate(obj) as GameObject;

		// The indexer overwrites any earlier entry for the same ID instead of throwing, so the map
		// holds only the latest clone per quest.
		mQuestSeq[questID] = clone;

		//クエストIDを渡す
		QuestBase quest = clone.GetComponent<QuestBase>();
		// The prefab must carry a QuestBase component, or GetComponent returns null and this
		// assignment throws after the clone is already recorded.
		quest.questID_ = questID;

	} /* InvokeQuest() */


	public bool isInvokeQuest()
	{
		// True when any running sequence has a quest type from 0 up to but not including
		// QUEST_TYPE_TUTORIAL; every entry is visited and tutorials do not count.
		bool invoke = false;
		foreach (var res in mQuestSeq)
		{
			//クエストIDから対象クエスト情報を取得
			_NetTask.QuestInfo questinfo;
			if (!mQuestParam.TryGetQuestInfo( res.Key, out questinfo))
			{
				continue;
			}

			//クエスト種別を見て起動
			if (0 <= questinfo.mQuestType && _NetTask.QUEST_TYPE.QUEST_TYPE_TUTORIAL > questinfo.mQuestType)
			{
				invoke = true;
			}
		}
		return invoke;
	} /* isInvokeQuest() */

	public void RemoveQuest(_NetTask.QUEST_ID questID)
	{
		// Only drops the map entry; the clone GameObject is not destroyed here, and an ID that is
		// not present is ignored by Dictionary.Remove.
		mQuestSeq.Remove(questID);
	} /* RemoveQuest() */

	public void GetQuestID(GameObject gob)
	{
	}

	/**
	* 達成クエスト情報の取得
	* @param quest 達成クエストID
	* @param info 達成クエスト情報
	* @return 達成クエスト情報成功時　TRUE 
	*/
	public bool TryGetQuestInfo( _NetTask.QUEST_ID quest, out _NetTask.QuestInfo info )
	{
		// Forwards to the parsed quest data; info is whatever QuestParam outputs when the lookup
		// fails.
		return mQuestParam.TryGetQuestInfo(quest, out info);
	} /* TryGetQuestInfo() */

	//-------------------------------------------------実績ここから

	private static string getOldFilePath()
	{
		// Older per-user file name qf<userID>.bytes, read only by upgrade and deleted once its
		// content has been converted.
		return string.Format("{0}/qf{1}.bytes", Application.persistentDataPath, GameContext.instance.mUserData.mUserID);
	}

	/// <summary>
	/// Converts the older format (int32 key, int32 value, 8 bytes per record) into the current one
	/// (int32 key, int64 value, 12 bytes), stores the new file's MD5 digest in PlayerPrefs and
	/// deletes the old file; returns at once when no old file exists.
	/// </summary>
	private static void upgrade()
	{
		if (!File.Exists(getOldFilePath()))
		{
			return;
		}

		Dictionary<int, int> upgradeClearFlag = new Dictionary<int, int>();

		{
			string path = getOldFilePath();

			byte[] b = null;
			try
			{
				b = File.ReadAllBytes( path );
			}
			catch
			{
				// An unreadable old file is left in place, so a later upgrade call tries the
				// conversion again.
				return;
			}

			MemoryStream ms = null;
			BinaryReader br = null;
			try
			{
				ms = new MemoryStream( b );
				br = new BinaryReader( ms );

				// Records are counted by remaining bytes; a trailing partial record makes
				// ReadInt32 throw, which the empty catch swallows, keeping the records read so
				// far. Example: a 20-byte file runs at 20, 12 and 4, and the third pass reads one
				// int then throws, leaving 2 records.
				for( int i = b.Length; i > 0; i -= 8 )
				{
					int key = br.ReadInt32();
					int flag = br.ReadInt32();
					// A repeated key makes Add throw, which ends reading at that record in the
					// same way.
					upgradeClearFlag.Add( key, flag );
				}
			}
			catch
			{
			}
			finally
			{
				if( br != null ){	br.Close();	}
				if( ms != null ){	ms.Close();	}
			}
		}

		{
			string path = getFilePath();

			FileStream fs = null;
			BinaryWriter bw = null;
			try
			{
				// FileMode.Create truncates any existing current-format file, so its previous
				// content is replaced by the converted records.
				fs = new FileStream(path, FileMode.Create);
				bw = new BinaryWriter(fs);

				foreach (var res in upgradeClearFlag)
				{
					// The old 32-bit value is widened to Int64 so the record matches the 12-byte
					// layout loadClearFlag reads.
					Int64 flag = (Int64)res.Value;
					bw.Write(res.Key);
					bw.Write(flag);
				}
			}
			catch
			{
			}
			finally
			{
				if (bw != null)
				{
					try
					{
						bw.Close();
					}
					catch
					{
					}

					bw = null;
				}

				if (fs != null)
				{
					try
					{
						fs.Close();
					}
					catch
					{
					}

					fs = null;
				}
			}
		}

		// If any step here throws, the old file stays on disk and the conversion runs again on a
		// later upgrade call.
		try
		{
			byte[] nb = File.ReadAllBytes(getFilePath());
			using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				// The digest is stored under the new file's full path as key, as 32 uppercase hex
				// characters with dashes removed, the same form loadClearFlag builds for its
				// comparison.
				PlayerPrefs.SetString(getFilePath(), BitConverter.ToString(md5.ComputeHash(nb)).Replace("-", string.Empty));
			}
			File.Delete(getOldFilePath());
		}
		catch
		{
		}
	} /* upgrade() */

	private static string getFilePath()
	{
		// Current per-user file qfl<userID>.bytes under persistentDataPath; its full path also
		// serves as the PlayerPrefs key for its digest.
		return string.Format("{0}/qfl{1}.bytes", Application.persistentDataPath, GameContext.instance.mUserData.mUserID);
	}

	/// <summary>
	/// Runs only while ClearFlag_ is null: it upgrades any old file, creates an empty table, then
	/// fills it from the current file only when the file's MD5 hex digest equals the string stored
	/// in PlayerPrefs under the file path.
	/// </summary>
	public static void loadClearFlag()
	{
		if (ClearFlag_ == null)
		{
			upgrade();

			// The table is created before reading, so a missing file, a read error or a digest
			// mismatch all leave an empty table, and later calls do not retry because the table is
			// no longer null.
			ClearFlag_ = new Dictionary<int, Int64>();
			string path = getFilePath();

			byte[] b = null;
			try
			{
				b = File.ReadAllBytes( path );
				using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
				{
					byte[] eb = md5.ComputeHash( b );
					string signature = BitConverter.ToString(eb).Replace("-", string.Empty );
					string ss = PlayerPrefs.GetString( path, string.Empty );
					// Any file whose digest differs from the stored one is ignored entirely, not
					// partly read.
					if ( signature != ss )
					{
						return;
					}
				}
			}
			catch
			{
				return;
			}

			MemoryStream ms = null;
			BinaryReader br = null;
			try
			{
				ms = new MemoryStream( b );
				br = new BinaryReader( ms );

				// Same record walk as upgrade with 12-byte records; example: 24 bytes give passes
				// at 24 and 12, two records, and a trailing fragment or a duplicate key ends
				// reading through the swallowed exception.
				for( int i = b.Length; i > 0; i -= 12 )
				{
					int key = br.ReadInt32();
					Int64 flag = br.ReadInt64();
					ClearFlag_.Add( key, flag );
				}
			}
			catch
			{
			}
			finally
			{
				if( br != null ){	br.Close();	}
				if( ms != null ){	ms.Close();	}
			}
		}
	}


	public static void saveClearFlag()
	{
		// Does nothing until a load has created the table; otherwise rewrites the whole file from
		// the dictionary and stores the MD5 digest of the same bytes in PlayerPrefs.
		if (ClearFlag_ != null)
		{
			string path = getFilePath();

			FileStream fs = null;
			BinaryWriter bw = null;
			try
			{
				fs = new FileStream(path, FileMode.Create);
				bw = new BinaryWriter(fs);
				// The memory copy receives every write the file gets, so the digest is computed
				// from identical bytes without reading the file back.
				MemoryStream ms = new MemoryStream();
				BinaryWriter msbw = new BinaryWriter(ms);

				foreach (var res in ClearFlag_)
				{
					bw.Write(res.Key);
					bw.Write(res.Value);

					msbw.Write(res.Key);
					msbw.Write(res.Value);
				}

				byte[] b = ms.ToArray();
				using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
				{
					byte[] eb = md5.ComputeHash( b );
					string signature = BitConverter.ToString(eb).Replace("-", string.Empty );
					// If writing throws before this point, the catch skips it and PlayerPrefs
					// keeps the previous digest.
					PlayerPrefs.SetString( path, signature );
				}
			}
			catch
			{
			}
			finally
			{
				if (bw != null)
				{
					try
					{
						bw.Close();
					}
					catch
					{
					}

					bw = null;
				}

				if (fs != null)
				{
					try
					{
						fs.Close();
					}
					catch
					{
					}

					fs = null;
				}
			}
		}
	} /* saveClearFlag() */

	/* セット */
	public static void setClearFlag( QuestKey key, Int64 flag )
	{
		// Each call loads the table if needed, replaces or adds the value, then rewrites the
		// entire file, so frequent calls each cost a full save.
		loadClearFlag();
		int iKey = (int)key;
		if( ClearFlag_.ContainsKey(iKey) )
		{
			ClearFlag_[iKey] = flag;
		}
		else
		{
			ClearFlag_.Add( iKey, flag );
		}
		saveClearFlag();
	} /* setClearFlag() */

	public void SetQuestClearFlag(_NetTask.QUEST_ID quest)
	{
		//クリアじゃない場合
		if (IsQuestClear(quest) == false)
		{
			//見ているカテゴリの進行状況フラグを更新
			int category = (int)quest / 100;
			// Category is the hundreds part and the bit is the remainder: quest 207 gives category
			// 2 and mask 1 << 7 = 128, OR-ed into slot 2 and then saved under QuestKey 2.
			m_questClearFlag[category] |= (Int64)0x01 << ((int)quest % 100);

			//save
			setClearFlag((QuestMng.QuestKey)category, m_questClearFlag[category]);

			//クエストメニュー（メインメニュー左側）が生成されていれば、そこでも反映させる
			GameObject QuestMenu = GameObject.Find("/CommonMenu/ScreenPlacementLeft/QuestInfo");
			// The quest menu is updated only when it currently exists in the scene, and it must
			// carry a MainMenuQuestMenu component.
			if (QuestMenu != null)
			{
				MainMenuQuestMenu m = QuestMenu.GetComponent<MainMenuQuestMenu>();
				m.setClear(quest, true);
			}
		}
	}

	/// <summary>
	/// Loads on first use and returns the saved value, or defaultValue when the key was never set
	/// or the file was rejected at load.
	/// </summary>
	public static long getClearFlag( QuestKey key, Int64 defaultValue )
	{
		loadClearFlag();
		int iKey = (int)key;
		Int64 flag;
		if( ClearFlag_.TryGetValue(iKey, out flag) )
		{
			return flag;
		}
		return defaultValue;
	} /* getClearFlag() */

	//-------------------------------------------------実績ここまで

	//-------------------------------------------------クエストここから


	/**
	* イベントクエストを取得。
	* @param quest クエストID
	* @return QuestData　あればイベントクエスト情報。なければnull
	*/
	public _NetTask.QuestData getEventQuest(_NetTask.QUEST_ID quest)
	{
		// Linear scan of the server quest list; the first matching entry wins and null means the
		// quest is absent.
		foreach (_NetTask.QuestData dt in GameContext.instance.mUserData.mQuestData)
		{
			if (dt.mQuestID == quest)
			{
				return dt;
			}
		}

		return null;
	}

	/**
	* クエスト条件をバイナリから上書き (クリアフラグ以外)
	* @param quest クエストID
	* @param val 更新後の条件数値
	*/
	public void updateQuestValue( _NetTask.QUEST_ID quest, uint[] val )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// The array is replaced only when the new one is no longer than the current one; a
			// longer array is ignored.
			if (questinfo.mParam.Length >= val.Length)
			{
				questinfo.mParam = val;
			}
		}
	}
	/**
	* クエスト条件として現在の進行状況の値を入れる
	* @param quest クエストID
	* @param status 現在の進行数値
	*/
	public void updateQuestValue( _NetTask.QUEST_ID quest, int status )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// Writes progress into the STATUS slot as uint; a negative status wraps to a large
			// unsigned value in this cast.
			questinfo.mParam[(int)_NetTask.QUEST_VALUE_ID.STATUS] = (uint)status;
		}
	}
	/**
	* クエスト条件として現在の進行状況の値を入れる(こっちは直指定)
	* @param quest クエストID
	* @param id cExcelDB.js 参照
	* @param status 現在の進行数値
	*/
	public void updateQuestValue( _NetTask.QUEST_ID quest, _NetTask.QUEST_VALUE_ID id, int status )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// Writes into any named slot, so callers can store a second progress value beside
			// STATUS.
			questinfo.mParam[(int)id] = (uint)status;
		}
	}


	/**
	* 条件となるパラメータを取得 (クリアフラグ以外)
	* @param quest クエストID
	*/
	uint getQuestRequest( _NetTask.QUEST_ID quest )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// Reads the REQUEST slot; an unknown quest yields 0, which every non-negative count
			// meets in the checks of UpdateQuestClearFlag.
			return questinfo.mParam[(int)_NetTask.QUEST_VALUE_ID.REQUEST];
		}

		//見つからないと０で返しておく
		return 0;
	}

	/**
	* 現在の進行状況を取得
	* @param quest クエストID
	*/
	uint getQuestStatus( _NetTask.QUEST_ID quest )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// Reads the STATUS slot written by updateQuestValue; 0 when the quest is unknown.
			return questinfo.mParam[(int)_NetTask.QUEST_VALUE_ID.STATUS];
		}

		//見つからないと０で返しておく
		return 0;
	}

	/**
	* 指定したパラメータを取得
	* @param quest クエストID
	* @param id cExcelDB.js 参照
	*/
	uint getQuestValue( _NetTask.QUEST_ID quest, _NetTask.QUEST_VALUE_ID id  )
	{
		//クエストIDから対象クエスト情報を取得
		_NetTask.QuestInfo questinfo;
		if( TryGetQuestInfo(quest, out questinfo ))
		{
			// Reads the named slot directly; 0 when the quest is unknown.
			return questinfo.mParam[(int)id];
		}

		return 0;
	}
	/**
	* イベントクエスト用クリア判定
	* @param dt クエストのイベント情報
	*/

	private bool IsEventClear( _NetTask.QuestData dt )
	{
		// Only QUEST_EVENT_01 can count as cleared, once the REQUEST entry of its server values is
		// above 0; every other event ID, listed or not, returns false.
		switch( dt.mQuestID )
		{
			case _NetTask.QUEST_ID.QUEST_EVENT_01:	//チュートリアル参加賞
				{
					if (0 < dt.mValue[(int)_NetTask.QUEST_VALUE_ID.REQUEST])
					{
						return true;
					}
				}
				break;

			case _NetTask.QUEST_ID.QUEST_EVENT_02:	//かけらたいへん
				break;

			case _NetTask.QUEST_ID.QUEST_EVENT_03:	//ドキドキハロウィン
				break;

			case _NetTask.QUEST_ID.QUEST_EVENT_04:	//ドキドキハロウィン体験版
				break;

			case _NetTask.QUEST_ID.QUEST_EVENT_05:	//今日から初心者
				break;

			case _NetTask.QUEST_ID.QUEST_EVENT_06:	//今日から初心者★
				break;
		}

		return false;
	} /* IsEventClear() */

	/**
	* クエスト名からクリア判定
	* @param quest クエストID
	*/

	public bool IsQuestClear(_NetTask.QUEST_ID quest)
	{
		//イベントクエストならすぐ判定する
		_NetTask.QuestData dt = getEventQuest( quest );
		// IDs of 400 and above are decided only by server event data, and a missing entry means
		// not cleared.
		if (400 <= (int)quest)
		{
			return dt != null && IsEventClear( dt );
		}

		//通常クエストはここから
		//サーバーがTRUEならクリア状況取得済みとする
		if (dt != null && 0 != dt.mCleared)
		{
			// A nonzero server clear flag takes precedence over the local bitmask.
			return true;
		}

		//クエストIDから対象クエスト情報を取得
		int category = (int)quest / 100;
		// Same split as SetQuestClearFlag: quest 310 tests bit 1 << 10 of slot 3.
		return (0 != (m_questClearFlag[category] & (Int64)0x01 << ((int)quest % 100)));
	} /* IsQuestClear() */

	/**
	 * 2つ以上発生でクエストが出現
	 * @param quest クエストID
	 * @return true:受注中
	 */
	public bool IsQuestOrder(_NetTask.QUEST_ID quest)
	{
		// Looks the ID up among the held quest IDs from the last UpdateQuestData call.
		return (Array.IndexOf(m_questID, quest) > 0) ? true : false;
	} /* IsQuestOrder() */

	//レース手動ボタンを押した回数
	public void addManualRaceCount()
	{
		// Increments the in-memory count and saves it immediately; UpdateQuestClearFlag must have
		// loaded the saved count first, otherwise counting restarts from 0 and that value is
		// saved.
		manualRaceCount_++;
		setClearFlag(QuestMng.QuestKey.ManualRaceCount, manualRaceCount_);
	}

	//初受け取りウマのIDをセットする
	public void setReceiveHorse(UInt64 horseID)
	{
		//定数が初受け取りウマのIDという場合だけ受け取る。（ゲーム開始時に引いたウマは受け取らない）
		if (receiveHorseID_ == 0)
		{
			// Stored only while no horse ID is held, so later horses never replace the first; the
			// value is saved bit for bit as Int64.
			receiveHorseID_ = horseID;
			setClearFlag(QuestMng.QuestKey.ReceiveHorseID, (Int64)(receiveHorseID_));		//save
		}
	}

	public long getReceiveHorse()
	{
		// Reads the saved value rather than the field, returning 0 when nothing was saved.
		return getClearFlag(QuestMng.QuestKey.ReceiveHorseID, 0);
	}

	//初受け取りウマとのレース回数
	public void addRaceCountHorseID(UInt64 horseID)
	{
		//ウマIDの値が０はユーザーで指定を見分けられないので、値を１にする。
		if( horseID == 0 )
		{
			// Turning 0 into 1 keeps a horse ID of 0 from matching the unset value 0: with no
			// received horse, addRaceCountHorseID(0) compares 0 with 1 and counts nothing.
			horseID += 1;
		}

		//ウマのIDが同値だったらカウント
		if (receiveHorseID_ == horseID)
		{
			// Only races with the first received horse are counted, and each one is saved
			// immediately.
			receiveHorseRaceCount_++;
			setClearFlag(QuestMng.QuestKey.ReceiveHorseRaceCount, receiveHorseRaceCount_);		//save
		}
	}

	//逃げ、先行、追い込みに出走した回数
	public void addRaceCountLegType(int legType)
	{
		// Leg types 1, 2 and 3 each have their own counter and key (13, 14, 15); any other value
		// changes nothing.
		if (legType == 1)
		{
			raceLegType1RaceCount_++;
			setClearFlag(QuestMng.QuestKey.RaceLegType1, raceLegType1RaceCount_);		//save
		}
		if (legType == 2)
		{
			raceLegType2RaceCount_++;
			setClearFlag(QuestMng.QuestKey.RaceLegType2, raceLegType2RaceCount_);		//save
		}
		if (legType == 3)
		{
			raceLegType3RaceCount_++;
			setClearFlag(QuestMng.QuestKey.RaceLegType3, raceLegType3RaceCount_);		//save
		}
	}

	/**
	 * チュートリアルが終了しているか (チュートリアル)
	 * @return q:チュートリアル7が終了している場合
	 */
	public bool isTutorailEnd()
	{
		// Tutorial end check against QUEST_TUTORIAL_07.
		return isTutorialEndBase(_NetTask.QUEST_ID.QUEST_TUTORIAL_07);
	} /* isTutorailEnd() */

	/**
	 * チュートリアルが終了しているか (調教とスキップ)
	 * @return q:チュートリアル8が終了している場合
	 */
	public bool isTrainingTutorailEnd()
	{
		// Tutorial end check against QUEST_TUTORIAL_08.
		return isTutorialEndBase(_NetTask.QUEST_ID.QUEST_TUTORIAL_08);
	} /* isTrainingTutorailEnd() */

	public bool isTutorialEndBase(_NetTask.QUEST_ID targetID)
	{
		// Returns false while any held quest is a tutorial whose ID is at or below targetID; with
		// no such quest, including an empty list, it returns true.
		bool sts = true;
		for (int i = 0; i < m_questID.Length; i++)
		{
			//クエストIDから対象クエスト情報を取得
			_NetTask.QuestInfo questinfo;
			if (mQuestParam.TryGetQuestInfo(m_questID[i], out questinfo))
			{
				//クエスト種別を見て起動
				if (questinfo.mQuestType == _NetTask.QUEST_TYPE.QUEST_TYPE_TUTORIAL)
				{
					//EXCELで指定したIDまでが対象
					if (targetID >= m_questID[i])
					{
						sts = false;
					}
				}
			}
		}
		return sts;
	} /* isTutorialEndBase() */

	/**
	 * クエスト更新
	 */
	public void UpdateQuestClearFlag()
	{
		// Only categories 0-3 are loaded from the table; slot 4 keeps its prior value.
		for (int category = 0; category < 4; ++category)
		{
			m_questClearFlag[category] = getClearFlag((QuestKey)category, 0);
		}

		//定数の値をロード
		manualRaceCount_ = (int)getClearFlag(QuestMng.QuestKey.ManualRaceCount, 0);		//手動レースを行った回数

		// The Int64-to-UInt64 cast keeps the bits, so the horse ID saved by setReceiveHorse comes
		// back unchanged.
		receiveHorseID_ = (UInt64)getClearFlag(QuestMng.QuestKey.ReceiveHorseID, 0);		//初受け取りウマ特殊実績

		receiveHorseRaceCount_ = (int)getClearFlag(QuestMng.QuestKey.ReceiveHorseRaceCount, 0);		//初受け取りウマとのレース回数特殊実績

		raceLegType1RaceCount_ = (int)getClearFlag(QuestMng.QuestKey.RaceLegType1, 0);		//レース　逃げに出走した回数
		raceLegType2RaceCount_ = (int)getClearFlag(QuestMng.QuestKey.RaceLegType2, 0);		//レース　先行に出走した回数
		raceLegType3RaceCount_ = (int)getClearFlag(QuestMng.QuestKey.RaceLegType3, 0);		//レース　追い込みに出走した回数

		_NetTask.UserData user = GameContext.instance.mUserData;

		//牧場ウマデータを調べてレースランク、牧場にいる馬の数を求める
		int gRaceRank = 7;		//ランクがより低ければ変える
		int horseCnt = 0;				//牧場にいる馬　いるだけでいい
		foreach (_NetTask.HorseData dt in GameContext.instance.mUserData.mHorseData)
		{
			// Entries with unique ID 0 are skipped, so horseCnt counts only horses with a nonzero
			// ID.
			if (dt.mUniqueID == 0)
				continue;


			if (gRaceRank > dt.mRaceGrade)
			{
				gRaceRank = (int)dt.mRaceGrade;
			}

			horseCnt++;
		}

		//見栄えランクを取得
		uint linePoint = user.mPlayData.mOwnerClass[0];

		//クエスト用変数
		_NetTask.QUEST_ID questID;


		//==== ここから チュートリアル種別 ====//

		//メニューを開くクエストは開始時にクリアしておく
		questID = _NetTask.QUEST_ID.QUEST_NONE;
		// QUEST_NONE is marked cleared on the first update and skipped on later ones.
		if (IsQuestClear(questID) == false)
		{
			SetQuestClearFlag(questID);
		}


		//==== ここから レース種別 ====//

		questID = _NetTask.QUEST_ID.QUEST_NORMAL_102;
		if (IsQuestClear(questID) == false)
		{
			//各距離のレース走回数を集計
			int runnedRaceCount = 0;
			// Run counts from the three arrays are summed into one total.
			foreach (uint runCount in user.mPlayData.mRaceRunCount) runnedRaceCount += (int)runCount;
			foreach (uint runCount in user.mPlayData.mRaceRunCountEasy) runnedRaceCount += (int)runCount;
			foreach (uint runCount in user.mPlayData.mRaceRunCountHard) runnedRaceCount += (int)runCount;

			//表示用は3を引いた値
			int dispRaceCount = runnedRaceCount;
			// Displayed progress is the total minus 3, floored at 0, while the clear test below
			// still uses the full total: 5 runs show 2 and clear a request of 5.
			dispRaceCount -= 3;
			if(0 > dispRaceCount){
				dispRaceCount = 0;
			}
			updateQuestValue(questID, dispRaceCount);

			uint request = getQuestRequest(questID);
			// uint compared with int widens both to long, so the comparison stays numeric even for
			// negative counts.
			if (request <= runnedRaceCount)
			{
				SetQuestClearFlag(questID);
			}
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_103;
		if (IsQuestClear(questID) == false)
		{
			// Each win quest clears on any win at one index summed over the three win arrays; 103
			// uses index 5, and 106, 108, 110, 112 and 114 use indexes 4 down to 0.
			uint winNum = user.mPlayData.mRaceWinCount[5];
			winNum += user.mPlayData.mRaceWinCountEasy[5];
			winNum += user.mPlayData.mRaceWinCountHard[5];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_106;
		if (IsQuestClear(questID) == false)
		{
			uint winNum = user.mPlayData.mRaceWinCount[4];
			winNum += user.mPlayData.mRaceWinCountEasy[4];
			winNum += user.mPlayData.mRaceWinCountHard[4];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}


		//見栄えランクで判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_107;
		// Owner class thresholds rise by one per quest: 3, 4, 5 and 6 for 107, 109, 111 and 113;
		// no progress value is written for these.
		if ((IsQuestClear(questID) == false) && (linePoint >= 3))
		{
			SetQuestClearFlag(questID);
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_108;
		if (IsQuestClear(questID) == false)
		{
			uint winNum = user.mPlayData.mRaceWinCount[3];
			winNum += user.mPlayData.mRaceWinCountEasy[3];
			winNum += user.mPlayData.mRaceWinCountHard[3];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}

		//見栄えランクで判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_109;
		if ((IsQuestClear(questID) == false) && (linePoint >= 4))
		{
			SetQuestClearFlag(questID);
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_110;
		if (IsQuestClear(questID) == false)
		{
			uint winNum = user.mPlayData.mRaceWinCount[2];
			winNum += user.mPlayData.mRaceWinCountEasy[2];
			winNum += user.mPlayData.mRaceWinCountHard[2];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}

		//見栄えランクで判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_111;
		if ((IsQuestClear(questID) == false) && (linePoint >= 5))
		{
			SetQuestClearFlag(questID);
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_112;
		if (IsQuestClear(questID) == false)
		{
			uint winNum = user.mPlayData.mRaceWinCount[1];
			winNum += user.mPlayData.mRaceWinCountEasy[1];
			winNum += user.mPlayData.mRaceWinCountHard[1];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}

		//見栄えランクで判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_113;
		if ((IsQuestClear(questID) == false) && (linePoint >= 6))
		{
			SetQuestClearFlag(questID);
		}

		//レース勝利数で判定
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_114;
		if (IsQuestClear(questID) == false)
		{
			uint winNum = user.mPlayData.mRaceWinCount[0];
			winNum += user.mPlayData.mRaceWinCountEasy[0];
			winNum += user.mPlayData.mRaceWinCountHard[0];
			if (winNum > 0) 
			{
				SetQuestClearFlag(questID);
			}
		}

		//==== ここから 施設種別 ====//
		//牧場用パラメータ
		int unitCntMax = 0;
		int ijirinokataCnt = 0;
		int kugurinokataCnt = 0;
		int gassyaCnt = 0;
		int jisyocyou = 0;
		int bokujyouku1CountMax = 0;
		int bokujyouku2CountMax = 0;

		//牧場の施設本数算出
		ObjectParam objPrm = GameContext.instance.mObjectParam;
		// One pass over facilities fills every count; a facility whose type has no object info is
		// skipped entirely, including for the type 111 count.
		foreach (_NetTask.FacilityData fds in user.mFacilities)
		{
			ObjectParam.ObjectInfo objInfo;
			if (!objPrm.TryGetObjectInfo((_NetTask.OBJECT_TYPE)fds.mType, out objInfo))
			{
				continue;
			}

			if (objInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY)	//ルームブランケット系
			{
				unitCntMax++;
				// Levels are cumulative: a level-3 facility counts toward both the level-2 and
				// level-3 totals, so levels 1, 2 and 3 give totals of 3, 2 and 1.
				if( 2 <= fds.mLevel )	//Ｌｖ２以上
					bokujyouku2CountMax++;
				if (3 <= fds.mLevel)	//Ｌｖ３以上
					bokujyouku1CountMax++;
			}
			if (objInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY)	//天井ネット系
			{
				ijirinokataCnt++;
			}
			if (objInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION)	//サイクルビデオ系
			{
				kugurinokataCnt++;
			}
			if (objInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND)	//ウェーブ系
			{
				gassyaCnt++;
			}

			// Type 111 is counted regardless of its category.
			if (fds.mType == 111)
			{
				jisyocyou++;
			}
		}

		//ウェーブ系の残り数
		int gassyaRestCnt = 77 - gassyaCnt;

		//牧場収容ユニット
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_207;
		if (IsQuestClear(questID) == false)
		{
			// Quests 207, 210 and 304 all use the same training-facility total and differ only by
			// their REQUEST value.
			updateQuestValue(questID, unitCntMax);
			uint request = getQuestRequest(questID);
			if (request <= unitCntMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//牧場収容ユニット
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_210;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, unitCntMax);
			uint request = getQuestRequest(questID);
			if (request <= unitCntMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//牧場収容ユニット
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_304;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, unitCntMax);
			uint request = getQuestRequest(questID);
			if (request <= unitCntMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//サイクルビデオ系の導入
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_305;
		if (IsQuestClear(questID) == false)
		{
			uint request = getQuestRequest(questID);
			// Reading REQUEST before writing STATUS makes no difference, as they are separate
			// slots.
			updateQuestValue(questID, kugurinokataCnt);
			if (request <= kugurinokataCnt)
			{
				SetQuestClearFlag(questID);
			}
		}

		//天井ネット系の導入
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_311;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, ijirinokataCnt);
			uint request = getQuestRequest(questID);
			if (request <= ijirinokataCnt)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ルームブランケット系Lv.２
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_307;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, bokujyouku2CountMax);
			uint request = getQuestRequest(questID);
			if (request <= bokujyouku2CountMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ルームブランケット系Lv.２
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_310;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, bokujyouku2CountMax);
			uint request = getQuestRequest(questID);
			if (request <= bokujyouku2CountMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ルームブランケット系Lv.３
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_312;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, bokujyouku1CountMax);
			uint request = getQuestRequest(questID);
			if (request <= bokujyouku1CountMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ルームブランケット系Lv.３
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_314;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, bokujyouku1CountMax);
			uint request = getQuestRequest(questID);
			if (request <= bokujyouku1CountMax)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ウェーブ系の残り数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_208;
		// Progress is 77 minus the counted facilities; with 80 of them it is -3, which wraps in
		// the uint progress cast, while the widened comparison simply fails.
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, gassyaRestCnt);
			uint request = getQuestRequest(questID);
			if (request <= gassyaRestCnt)
			{
				SetQuestClearFlag(questID);
			}
		}

		//ウェーブ系の残り数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_212;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, gassyaRestCnt);
			uint request = getQuestRequest(questID);
			if (request <= gassyaRestCnt)
			{
				SetQuestClearFlag(questID);
			}
		}

		//特定施設の導入
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_213;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, jisyocyou);
			uint request = getQuestRequest(questID);
			if (request <= jisyocyou)
			{
				SetQuestClearFlag(questID);
			}
		}

		//牧場にいる馬の数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_214;
		if (IsQuestClear(questID) == false)
		{
			// Uses the count of horses with a nonzero unique ID gathered above.
			updateQuestValue(questID, horseCnt);
			uint request = getQuestRequest(questID);
			if (request <= horseCnt)
			{
				SetQuestClearFlag(questID);
			}
		}


		//追い込みに出走した回数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_306;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, raceLegType3RaceCount_);
			uint request = getQuestRequest(questID);
			if (request <= raceLegType3RaceCount_)
			{
				SetQuestClearFlag(questID);
			}
		}

		//手動レースを行った回数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_309;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, manualRaceCount_);
			uint request = getQuestRequest(questID);
			if (request <= manualRaceCount_)
			{
				SetQuestClearFlag(questID);
			}
		}

		//逃げと先行に出走した回数
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_313;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, raceLegType1RaceCount_);
			// Quest 313 tracks two counts in separate slots, STATUS and VALUE_3, and clears only
			// when both reach the single REQUEST value: with request 3, counts 4 and 2 leave it
			// open.
			updateQuestValue(questID, _NetTask.QUEST_VALUE_ID.VALUE_3, raceLegType2RaceCount_);
			uint requestRunAway = getQuestRequest(questID);

			if ((requestRunAway <= raceLegType1RaceCount_) &&
			    (requestRunAway <= raceLegType2RaceCount_))
			{
				SetQuestClearFlag(questID);
			}
		}

		// Friend-based quests are checked last, with the same clear bookkeeping.
		updateFriendQuest();
	}

	/*
		* CPU(DB定数参照）友達受注ならびにチュートリアルメールのクリアフラグ
		* true:CPU友達または、CPU受注の場合
		*/
	public bool isCPUFriend()
	{
		// Scans every friend entry for the CPU user ID and returns true if any matches.
		bool q = false;

		//友達の場合
		for (int i = 0, cnt = GameContext.instance.mUserData.mFriendData.Length; cnt > i; i++)
		{
			uint userID = GameContext.instance.mUserData.mFriendData[i].mUserID;
			if (userID == _CPU_USERID)
			{
				q = true;
			}
		}

		return q;

	} /* isCPUFriend() */

	//受信チュートリアルメール
	public bool isCPUMail()
	{
		// Scans every message header's sender for the CPU user ID and returns true if any matches.
		bool q = false;

		//チュートリアルメールの場合
		for (int i = 0, cnt = GameContext.instance.mUserData.mMessageHeaders.Length; cnt > i; i++)
		{
			uint type = GameContext.instance.mUserData.mMessageHeaders[i].mFrom;
			if (type == _CPU_USERID)
			{
				q = true;
			}
		}

		return q;

	} /* isCPUMail() */


	/**
	* ロビーから即実行できないクエストを判定
	*/
	public void updateFriendQuest()
	{
		// Returns without touching clear state when no GameContext exists.
		if (!GameContext.Exists())
		{
			return;
		}

		//クエスト用変数
		_NetTask.QUEST_ID questID = 0;
		_NetTask.UserData user = GameContext.instance.mUserData;

		//フレンド受注
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_104;
		if (IsQuestClear(questID) == false)
		{
			// Quest 104 clears once the CPU user appears among the friends.
			bool isCPUFriend = instance.isCPUFriend();
			if (isCPUFriend)
			{
				SetQuestClearFlag(questID);
			}
		}

		//申請中
		int friendRequestCount = 0;
		//=== フレンドクエストここから
		foreach (_NetTask.FriendData dt in user.mFriendData)
		{
			// Only entries still in request status are counted, and this single count feeds the
			// four quests below, which differ only by REQUEST.
			if (dt.mFriendStatus == _NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST)
			{
				friendRequestCount++;
			}
		}

		//だんだん仲良くなりましょう
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_206;
		if (IsQuestClear(questID) == false)
		{

			updateQuestValue(questID, friendRequestCount);
			uint request = getQuestRequest(questID);
			if (request <= friendRequestCount)
			{
				SetQuestClearFlag(questID);
			}
		}

		//とても仲良くなりましょう
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_209;
		if (IsQuestClear(questID) == false)
		{

			updateQuestValue(questID, friendRequestCount);
			uint request = getQuestRequest(questID);
			if (request <= friendRequestCount)
			{
				SetQuestClearFlag(questID);
			}
		}

		//一番仲良くなろう
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_211;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, friendRequestCount);
			uint request = getQuestRequest(questID);
			if (request <= friendRequestCount)
			{
				SetQuestClearFlag(questID);
			}
		}

		//もっと仲良くなろう
		questID = _NetTask.QUEST_ID.QUEST_NORMAL_216;
		if (IsQuestClear(questID) == false)
		{
			updateQuestValue(questID, friendRequestCount);
			uint request = getQuestRequest(questID);
			if (request <= friendRequestCount)
			{
				SetQuestClearFlag(questID);
			}
		}
	}
	//-------------------------------------------------クエストここまで

	//画面のマスクボタンや、マスク部分を指定したものにする
	public static bool maskCollider(MaskID id, bool isMask)
	{
		// The path comes from maskList at the enum index; a missing object returns false and
		// changes nothing.
		GameObject obj = GameObject.Find(maskList[(int)id]);
		bool sts = false;
		if (obj != null)
		{
			//チュートリアル系のマスク
			UIButton ub = obj.GetComponent<UIButton>();
			if (ub != null)
			{
				// Masking tints the button black, and unmasking restores white.
				ub.SetColor(isMask ? Color.black : Color.white);
			}

			//通常ボタンのマスク
			Collider col = obj.GetComponent<Collider>();
			if (col != null)
			{
				// Disabling the collider blocks taps; success is reported only when a collider
				// exists.
				col.enabled = !isMask;
				sts = true;

				// ガチャマークのマスク
				if (id == MaskID._TrainUpList)
				{
					// For the horse list button the gacha mark is tinted too, and that lookup's
					// result replaces the return value.
					sts = maskUIAutoSprite(MaskID._TrainUpGachaMark, isMask);
				}
			}
		}

		return sts;
	}

	//コライダー＋テキストマスク
	public static bool maskColliderAndText(MaskID id, bool isMask = true)
	{
		// Same as maskCollider plus text fading; alpha is applied to every SpriteText under the
		// object even when no collider was found, yet the result still depends on the collider.
		GameObject obj = GameObject.Find(maskList[(int)id]);
		bool sts = false;
		if (obj != null)
		{
			//チュートリアル系のマスク
			UIButton ub = obj.GetComponent<UIButton>();
			if (ub != null)
			{
				ub.SetColor(isMask ? Color.black : Color.white);
			}

			//通常ボタンのマスク
			Collider col = obj.GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = !isMask;
				sts = true;

				// ガチャマークのマスク
				if (id == MaskID._TrainUpList)
				{
					sts = maskUIAutoSprite(MaskID._TrainUpGachaMark, isMask);
				}
			}

			//テキストマスク
			SpriteText[] st = obj.GetComponentsInChildren<SpriteText>();
			foreach (SpriteText texts in st)
			{
				Color col2 = texts.Color;
				if (isMask)
				{
					// Alpha 0 hides the text and alpha 1 shows it, while the RGB values are kept.
					col2.a = 0;
				}
				else
				{
					col2.a = 1;
				}
				texts.SetColor(col2);
			}
		}

		return sts;
	}

	//オートスプライトのマスク
	public static bool maskUIAutoSprite(MaskID id, bool isMask)
	{
		// Reports success whenever the object exists, whether or not it has a UIAutoSprite.
		GameObject obj = GameObject.Find(maskList[(int)id]);
		bool sts = false;
		if (obj != null)
		{
			//チュートリアル系のマスク
			UIAutoSprite icon = obj.GetComponent<UIAutoSprite>();
			if (icon != null)
			{
				icon.SetColor(isMask ? Color.black : Color.white);
			}

			sts = true;
		}

		return sts;
	}


	//シンプルスプライトのマスク
	public static bool maskSimpleSprite(MaskID id, bool isMask)
	{
		// Reports success whenever the object exists, whether or not it has a SimpleSprite.
		GameObject obj = GameObject.Find(maskList[(int)id]);
		bool sts = false;
		if (obj != null)
		{
			//チュートリアル系のマスク
			SimpleSprite icon = obj.GetComponent<SimpleSprite>();
			if (icon != null)
			{
				icon.SetColor(isMask ? Color.black : Color.white);
			}

			sts = true;
		}

		return sts;
	}



	//メニューを落とす
	public static bool mask_FeildMenu(bool isMask = true)
	{
		bool sts;
		// Applied in a fixed order, returning false at the first object that fails, which leaves
		// earlier ones changed and later ones untouched; _MapHelp comes last.
		sts = maskCollider(MaskID._MapQuest, isMask);		//クエスト
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapAchieve, isMask);	//達成
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapGacha, isMask);		//ガチャ
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapShop, isMask);		//商店
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapMenu, isMask);		//メニュー
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapFriend, isMask);		//フレンド
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapClub, isMask);		//クラブ
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapTrainUp, isMask);		//調教上げ
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapHelp, isMask);		//ヘルプ
		if (sts == false)
		{
			return sts;
		}

		return sts;
	} /* mask_FeildMenu() */


	//調教メニューを出す
	public static bool mask_TrainMenuSelect(bool isMask)
	{

		bool sts;
		// Each later step runs only when the previous one succeeded.
		sts = maskCollider(MaskID._TrainCancel, isMask);		//戻る
		if (sts == true)
		{
			sts = maskColliderAndText(MaskID._TrainData, isMask);		//決定
		}

		if (sts == true)
		{
			sts = maskColliderAndText(MaskID._TrainHarness, isMask);	//ハーネス
		}

		return sts;
	} /* mask_TrainMenuSelect() */

	//新調教メニューを出す
	public static bool mask_TrainSelect(bool isMask)
	{

		bool sts;
		// Nested chain: a failure at any step skips all the buttons after it.
		sts = maskCollider(MaskID._TrainMenuCancel, isMask);		//戻る
		if (sts == true)
		{
			sts = maskCollider(MaskID._TrainMenuRight, isMask);		//右
			if (sts == true)
			{
				sts = maskCollider(MaskID._TrainMenuLeft, isMask);	//左
				if (sts == true)
				{
					sts = maskColliderAndText(MaskID._TrainMenuHaibi, isMask);	//装備テキスト
				}
			}
		}

		return sts;
	} /* mask_TrainSelect() */

	//トレーニング結果
	public static bool mask_TrainResult(bool isMask)
	{
		// Single close button of the training result screen.
		return maskCollider(MaskID._TrainResult, isMask);		//クローズ
	} /* mask_TrainResult() */

	//補助金メニューセレクト
	public static bool mask_FeedReturn(bool isMask)
	{
		// Single return button of the feeding screen.
		return maskCollider(MaskID._FeedMenuReturn, isMask);		//クローズ
	} /* mask_FeedReturn() */

	//補助金画面を出す
	public static bool mask_FeedMenu(bool isMask)
	{

		bool sts;
		// Shop first, and gacha only if the shop step succeeded.
		sts = maskColliderAndText(MaskID._FeedMenuShop, isMask);		//たずな屋
		if (sts == true)
		{
			sts = maskColliderAndText(MaskID._FeedMenuGacha, isMask);	//ガチャ
		}

		return sts;
	} /* mask_FeedMenu() */




	//調教アップ
	public static bool mask_TrainUp(bool isMask)
	{
		bool sts;
		// The list button step also tints the gacha mark, through the _TrainUpList case.
		sts = maskColliderAndText(MaskID._TrainUpList, isMask);		//ウマ一覧ボタン
		if (sts == true)
		{
			sts = maskColliderAndText(MaskID._TrainUpSelect, isMask);	//選択
			if (sts == true)
			{
				sts = maskColliderAndText(MaskID._TrainUpReset, isMask);	//戻る
				if (sts == true)
				{
					sts = maskCollider(MaskID._TrainUpClose, isMask);	//クローズ
				}
			}
		}

		return sts;
	} /* mask_TrainUp() */

	public static bool mask_Gacha(bool isMask)
	{
		bool sts;
		// The gacha display step uses SimpleSprite and succeeds whenever its object exists.
		sts = maskColliderAndText(MaskID._GachaButton, isMask);		//申し込み
		if (sts == true)
		{
			sts = maskSimpleSprite(MaskID._Gacha, isMask);				//ガチャ表示
			if (sts == true)
			{
				sts = maskCollider(MaskID._GachaClose, isMask);		//クローズ
			}
		}

		return sts;
	} /* mask_Gacha() */


	/**
	 * ウマ作りチュートリアル終了
	 * @return true:要求中
	 */
	public bool isInvokeHorseMakeTutorial()
	{
		// Returns the public field as set elsewhere.
		return mIsInvokeHorseMakeTutorial;
	} /* isInvokeHorseMakeTutorial() */

	//クラブ以外のメニュー
	public static bool maskMenusExceptClub(bool isMask)
	{
		bool sts;
		// Same sequence as mask_FeildMenu with _MapClub left out, so the club button keeps its
		// current state.
		sts = maskCollider(MaskID._MapQuest, isMask);		//クエスト
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapAchieve, isMask);	//達成
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapGacha, isMask);		//ガチャ
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapShop, isMask);		//商店
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapMenu, isMask);		//メニュー
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapFriend, isMask);		//フレンド
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapTrainUp, isMask);		//調教上げ
		if (sts == false)
		{
			return sts;
		}

		sts = maskCollider(MaskID._MapHelp, isMask);		//ヘルプ
		if (sts == false)
		{
			return sts;
		}

		return sts;
	} /* maskMenusExceptClub() */

	// ボタンを取得する
	public static UIButton findButton(MaskID id)
	{
		// Returns the UIButton on the object at the path, or null when the object or component is
		// missing.
		GameObject obj = GameObject.Find(maskList[(int)id]);
		bool sts = false;
		if (obj != null)
		{
			return obj.GetComponent<UIButton>();
		}
		return null;
	} /* findButton() */
}
