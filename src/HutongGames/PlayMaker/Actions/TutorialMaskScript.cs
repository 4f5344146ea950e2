/*
 * Runs a PlayMaker state that switches one tutorial button mask on or off. It passes maskOn to the
 * QuestMng mask method chosen by maskID, and repeats the call every frame until that method
 * returns true. Once it does, the state finishes and sends finishEvent if one is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class TutorialMaskScript : FsmStateAction 
	{
		//マスクタイプ
		public enum tutorialMaskId
		{
			/// <summary>
			/// 牧場メニューボタンマスク
			/// </summary>
			_MapMenu,

			/// <summary>
			/// 牧場メニュー馬ボタンマスク
			/// </summary>
			_MapHorse,

			/// <summary>
			/// 馬選択ボタンマスク
			/// </summary>
			_MapHorseSelect,

			/// <summary>
			/// 牧場育成結果ボタン（スキップ）ボタンマスク
			/// </summary>
			_MapTrainResult,

			/// <summary>
			/// 給餌場く戻る」ボタンマスク
			/// </summary>
			_FeedReturn,

			/// <summary>
			/// 給餌場メニューボタン２番目以外マスク
			/// </summary>
			_FeedMenu,

			/// <summary>
			/// 育成画面　育成マスク
			/// </summary>
			_TrainUp,

			/// <summary>
			/// くじ引きガチャを引くボタン
			/// </summary>
			_Gacha,
		}

		/// <summary>
		/// Holds the last result of the chosen QuestMng mask call, and true ends the retries in
		/// OnUpdate.
		/// </summary>
		private bool isMaskEnd = false;

		public tutorialMaskId maskID;							/// マスクかけるボタンのID
		
		public bool maskOn = true;			   /// マスクをオンにするか　ONOFF切り替えに使う

		public FsmEvent finishEvent;						/// イベント終了　この後つなげるなにか
		
		public override void Reset()
		{
			//イベント削除
			finishEvent = null;
		}
		
		public override void OnEnter()
		{
			maskSet();
		}

		public override void OnUpdate()
		{
			// A false result is retried on the next frame, so a mask whose button is not ready yet
			// is set later without blocking the game. A result that never turns true keeps the
			// state running.
			if (!isMaskEnd)
			{
				maskSet();
			}
			else
			{
				//処理を終了させる
				Finish();

				// With no event set, the state only finishes and no transition fires.
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
			}
		}

		/// <summary>
		/// マスクをONにしたりOFFにしたりする
		/// </summary>
		private void maskSet()
		{
			// An ID with no case leaves isMaskEnd unchanged.
			switch (maskID)
			{
				case tutorialMaskId._MapMenu:
					isMaskEnd = QuestMng.mask_FeildMenu(maskOn);
					break;

				case tutorialMaskId._MapHorse:
					isMaskEnd = QuestMng.mask_TrainMenuSelect(maskOn);
					break;

				case tutorialMaskId._MapHorseSelect:
					isMaskEnd = QuestMng.mask_TrainSelect(maskOn);
					break;

				case tutorialMaskId._MapTrainResult:
					isMaskEnd = QuestMng.mask_TrainResult(maskOn);
					break;

				case tutorialMaskId._FeedReturn:
					isMaskEnd = QuestMng.mask_FeedReturn(maskOn);
					break;

				case tutorialMaskId._FeedMenu:
					isMaskEnd = QuestMng.mask_FeedMenu(maskOn);
					break;

				case tutorialMaskId._TrainUp:
					isMaskEnd = QuestMng.mask_TrainUp(maskOn);
					break;

				case tutorialMaskId._Gacha:
					isMaskEnd = QuestMng.mask_Gacha(maskOn);
					break;
			}
		}
	}
}
