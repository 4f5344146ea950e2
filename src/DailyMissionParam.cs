/*
 * Holds daily-mission constants and static helpers: the Japanese notification texts, the
 * PlayerPrefs keys for mission state, and DeleteKye, which clears the stored mission time and
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;
using _NetTask;
using System;

public class DailyMissionParam {
	public DailyMissionParam(){
	}

 

	//ミッション情報
	public class OneMissionInfo
	{
		public uint 	mMissionType;

		public MissionInfoCore		mMissionCore  = new MissionInfoCore();
		public	string		mMissionTitle = string.Empty;
		public	string		mMissionString = string.Empty;
		public  ObjectData	mReward = new ObjectData();

		public bool			mOverlapMissionID = false;			//データ同期時ミッションIDが重なっていたら保存しておく
	}
	
	public static int m_MissionMax = 32;							//ミッションは最大32
	public static int m_MissionRewardObjNum = 5;					//OBJ報酬

	//通知初期設定
	// msg=メッセージ
	public static string MakeClearMsg(string msg)
	{
		return "おめでとうございます！\nミッションを達成しました\n\n画面左の実績＆ミッションから\nクリア報酬を受け取りましょう！";
	}
	public static string MakeDailyNotificationMsg(string msg)
	{
		return "・デイリーミッション\n【" + msg + "】\n\n";
	}
	public static string MakeMultiNotificationMsg(int num,DateTime startTime,DateTime endTime){
		// The period shown starts the day after startTime and ends on endTime's date, both written
		// as year/month/day with unpadded numbers.
		startTime = startTime.AddDays (1);
		return "・コンプリートミッション\n" + startTime.Year.ToString () + "/" + startTime.Month.ToString () + "/"
			+ startTime.Day.ToString () + "～" + endTime.Year.ToString () + "/" + endTime.Month.ToString () + "/"
			+ endTime.Day.ToString () + "\n上記期間中にデイリーミッションを\n" + num.ToString () + "回達成で報酬ゲット！";
	}

	//レベル2以外のミッションのタイトルを並べた文言を返す
	public static string MakeDailyNotificationMsg(MissionInfo[] info)
	{
		List<string> msgList = new List<string>();
		// The output starts and ends with an extra newline, so an array with no qualifying
		// missions yields only two newlines.
		string msg = "\n";
		for(int i = 0; i < info.Length; i++){
			// Missions of level 2 are left out; each other title is wrapped in 【】 on its own line,
			// in array order.
			if (info[i].mMissionCore.mMissionLevel != 2)
				{
					MissionInfo TmpInfo = new MissionInfo();
					TmpInfo = info[i];

						msg = msg + "【" + TmpInfo.mMissionTitle + "】\n";
				
			}
		}
		msg = msg + "\n";

		return msg;
	}

	public static string MakeMultiNotificationMsg()
	{
		return "上記ミッション全てクリアで\n更に報酬ゲット！";
	}

	//PlayerPrefs
	public static readonly string	m_IsMissionClearMsg = "IsMissionClearMsg";		//バナー表示
	public static readonly string	m_GetMissionTime = "GetMissionTime";			//ミッション取得時間読み込み
	public static readonly string[] m_MissionFlagKey = {
		"MissionNotify",
		"MissionSendLastReward",
		"MissionClear",
		"MissionRecivedReward",
		"MissionOld"
	};



	// ミッションフラグ
	public static readonly int 	ERROR_NUM	= -1;




	/////////////////////////////////////////////////////////////
	// 本文言
	//     

	public static readonly string	m_ClearMsgTitle = "ミッション達成！";

	public static readonly string	m_NotificationMsgTitle = "本日のミッション";

	public static readonly string	m_NonMissionText = "現在のミッションはありません"; 	//ミッションがなくてもお知らせで使用する

	public static readonly string	m_SendRewardMsgTitle = "ミッション達成！"; 	

	public static readonly string	m_SendRewardMsg = "おめでとうございます！\nミッションを達成しました\n\n前日までの報酬は\nプレゼントボックスに配布しているので\n受け取ってください"; 	





	/// <summary>
	/// Removes the mission time key and every key in m_MissionFlagKey; m_IsMissionClearMsg is left
	/// in place.
	/// </summary>
	public static void DeleteKye(){
		PlayerPrefs.DeleteKey( m_GetMissionTime );

		for (int i=0; i<m_MissionFlagKey.Length; i++)
		{
			PlayerPrefs.DeleteKey( m_MissionFlagKey[i] );
		}

		
	}
}
