/**
 * @file   CommonDialog.cs
 * @brief  PopUp表示をcsv形式で作成。@n
 *         打ち込み作業をもれなくするユーザ側で都合のいいような形に変更しやすくするため
 */

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/**
 * @class  CommonDialog.cs
 * @brief  このスクリプトを@n
 * CommonPopupプレハブにアタッチした上で@n
 * createInstance,set関数を使って生成する
 */
public class CommonDialog : MonoBehaviour
{
	/// Dialog表示時のデフォルトのz座標
	public const float DefaultZOffset = -22f;

	/// Dialogのデフォルトの幅
	public const float DefaultWidth = 700f;

	/// Dialogのデフォルトの高さ
	public const float DefaultHeight = 398f;

	/// Dialogのデフォルトのy座標
	public const float DefaultPosY = 40f;
	/// Dialogのデフォルトの幅（アイテム売却などの小さめ）
	public const float DefaultSmallWidth = 596f;
	/// Dialogのサイズの最低値
	public const float BGMinSize = 256f;

	/// Dialog四隅のサイズ
	public const float EdgeSize = 128f;

    ///Dialogのタイトル枠のサイズ
	public const float TitleHeight = 64f;

	/// Dialog外周辺からコンポーネントまでの幅
	public const float Padding = 25f;

    ///ボタンまでの間隔
	public const float ButtonPadding = 15f;
	
	/// アイコンまでの間隔
	public const float IconPadding = 20f;

	/// アイコンまでの間隔(Y)
	public const float IconPaddingY = 30f;

	/// アイコンの最低サイズ
	public const float MinIconSize = 80f;

	/// <summary>
	/// Raw dialog size in scene units. Assign through Width and Height instead of these fields,
	/// because only the properties clamp to the 256 minimum that the background math in setup and
	/// resize depends on.
	/// </summary>
	public float width_;
	public float height_;

	/// <summary>
	/// The nine background sprites of a nine-slice frame. The code places L at negative x, R at
	/// positive x, D at negative y and U at positive y. The C pieces are the centre column or row.
	/// setup and resize size and place them from width_ and height_.
	/// </summary>
	public SimpleSprite bgCC_;
	public SimpleSprite bgCD_;
	public SimpleSprite bgCU_;
	public SimpleSprite bgLC_;
	public SimpleSprite bgLD_;
	public SimpleSprite bgLU_;
	public SimpleSprite bgRC_;
	public SimpleSprite bgRD_;
	public SimpleSprite bgRU_;
	
	/// <summary>
	/// button0_ is the left button and button1_ the right one when both are shown. Their clicks
	/// reach OnClickButton0 and OnClickButton1, which report 0 and 1. close_ reports 2. None of
	/// these is assigned in code, so they must be wired in the prefab.
	/// </summary>
	public UIButton button0_;
	public UIButton button1_;
	public UIButton close_;
	
	/// <summary>
	/// text_ holds the main message. The four extra texts are filled and right- or centre-aligned
	/// only by the setup overload that takes left, left2, center and right messages.
	/// </summary>
	public SpriteText title_;
	public SpriteText text_;
	public SpriteText left_text_;
	public SpriteText left2_text_;
	public SpriteText right_text_;
	public SpriteText center_text_;
	
	/// <summary>
	/// icon_ is shown only when iconTexture_ is non-null at setup time. collisionMask_ is moved to
	/// world x,y zero, and its renderer follows the showMask flag.
	/// </summary>
	public SimpleSprite icon_;
	public SimpleSprite collisionMask_;
	/// <summary>
	/// bgRich_ replaces the nine-slice frame when rich is true. mark_ is hidden only by the
	/// old-design factory. ratio_ is only ever switched on, by the ratio setup. m_hanabi is
	/// instantiated each time setup runs with rich.
	/// </summary>
	public GameObject bgRich_;
	public GameObject mark_;
	public GameObject ratio_;
	public GameObject m_hanabi;

	/// <summary>
	/// Icon state copied in by the factories before set is called, because setup reads it. uvRect_
	/// selects the part of the texture to draw. texWidth_ and texHeight_ are the size before the
	/// 220 cap. material_, when set, is applied to icon_.
	/// </summary>
	private Texture2D iconTexture_;
	private Rect uvRect_;
	public float texWidth_ = 0;
	public float texHeight_ = 0;
	private Material material_;
	/// <summary>
	/// Shared by every instance and loaded once by initialize. It stays null while the resource
	/// cannot be loaded, and then every factory returns null.
	/// </summary>
	private static GameObject commonDialogPrefab_ = null;
	/// <summary>
	/// Multicast delegate invoked by every click handler. The OnClickButtonDelegate setter replaces
	/// the whole list, while addOnClickDelegate appends to it.
	/// </summary>
	private OnClickButton onClickButtonDelegate_;
	/// <summary>
	/// Caller-owned payload carried with the dialog. Both setup overloads reset it to null, so it
	/// must be assigned after the dialog is created.
	/// </summary>
	private System.Object userData_;

	/*
	 * ボタンを押した時に呼ばれるデリゲート
	 */
	public delegate void OnClickButton(GameObject dialog, int buttonNo);

	/*
	* ダイアログID
	*/
	public enum ID
	{
		/// <summary>
		/// Values are ids of rows in the binary table. tryGet and createDialog cast them to short
		/// and match them against Entry.id_. The list is not in numeric order and skips numbers, so
		/// only each member's value matters, and renumbering a member breaks its lookup.
		/// </summary>
		None = 0,
		NotEnoughAT = 1,	/**< 「ATが足りません。 @n回復するのを待ってから操作してください。」 */
		NotEnoughDP = 2,	/**< 「DPが足りません。」 */
		NotEnoughCP = 3,	/**< 「CPが足りません。 CPは厩舎施設の拡張で消費されるメニコン用の特殊通貨です。」 */
		NotEnoughFlower = 4,/**< 「フラワーが足りません。」 */
		FullRetire = 5,			/** < 「引退牧場が一杯です。」 */
		FullTraining = 6,		/** < 「トレーニング可能な馬の数が施設のレベルを超えました。」 */
		FullStall = 7,			/** < 「育成可能な馬の数が施設のレベルを超えました。」 */
		FullActive = 8,			/** < 現役馬管理が満杯です。 */
		FullCP = 9,				/** < CPが上限に達しました。 */
		FullAT = 10,				/** < ATが上限に達しました。 */
		FullInventry = 11,		/** < アイテムボックスが満杯です。 */
		OwnerLevelUp = 12,		/** < 「オーナーレベルが上がりました。」 */
		OwnerGetItem = 13,		/** < 「アイテムを入手しました。」 */
		OwnerGetHeart = 14,		/** < 「ハートを入手しました。」 */
		LegType = 15,
		OwnerRankUp = 16,	/**< 「オーナーランクが上がりました。」 */
		UnlockAchieve = 17,	/**< 「アチーブメント開放」 */
		GetItem = 18,		/**< 「アイテムを入手しました。」 */
		PurchaceItem = 19,	/**< 「アイテムを購入しました。」 */
		GetNewAccountReward = 20, /**< 「新規アカウントボーナスを入手しました。→おかえりなさい」 */
		GetInviteReward = 21,/**< 「招待者ボーナスを入手しました。」 */
		GetBeInvitedReward = 22,/**< 「被招待者ボーナスを入手しました。」 */
		GetStampReward = 23,	/**< 「スタンプをためてお得に手に入れよう」 */
		LimitedBeginBargain = 24,/**< 「期間限定特価がスタートしました。」 */
		LimitedBeginSale = 25,	/**< 「期間限定セールがスタートしました。」 */
		LimitedInBargain = 26,	/**< 「期間限定特価が発売中です。」 */
		LimitedInSale = 27,	/**< 「期間限定セールが開催中です。」 */
		AddSRARetire = 28,	/**< 「牧場一杯。SRAと引き換えにする？」 */
		ConfirmRace = 29,	/**< 「レースに出走させますか?」 */
		ConfirmRetire = 30,	/**< 「引退させてもいい？」。前半で何らかの評価あり。 */
		NewboneToCenter = 31,	/**< 「引退中央に送った。」 */
		ConfirmFullFriendOther = 36,	/**< 「フレンド一杯。新しいフレはどうする？」 */
		ConfirmFullFriendMine = 37,	/**< 「フレンド一杯。新しいフレはどうする？」 */
		DoneRelease = 38,	/**< 解放したの。 */
		NotifyGetNew = 39,	/**< 新種解放。 */
		ConfirmNameNew = 40,	/**< 新種の名前。 */
		ConfirmGetNew = 41,	/**< 本当に引退させていいの？ */
		ChangeOperation = 42,/**< タッチ操作のタイプを変更しますか？ */
		ConfirmRaceSure = 43,/**< 本当に引退させていいの？ */
		VisitFiendFarm = 44,	/**< フレンド一杯。新しいフレはどうする？ */
		BeFriend = 45,		/**< 一遍フレンにしてあげてもいいよ */
		GetItemWithFlower = 46,	/**< 姐さんが果物送ってきた */
		RetireLast = 47,		/**< 名花。種牡馬や繁殖牝馬に出来るスロットが一杯です */
		UpgradeFacility = 48,/**< 施設の強化 */
		MoveToFarm = 49,		/**< 引退牧場に移動 */
		PutMenko = 50,		/**< メニコン装着 */
		ConfirmRelease = 51,	/**< リリースしてもいいの？ */
		ConfirmNewEntry = 52,/**< 新規登録していいの？  */
		DeleteFriend = 53,	/**< オーナー解除  */
		FeedNothing = 54,	/**< 貧困オーナー  */
		DoneRetire = 55,		/**< 引退したの  */
		DoneBeFriend = 56,	/**< オーナー申請したの  */
		DonePutMenko = 57,	/**< メニコン装着したの  */
		DoneTweet = 58,		/**< 呟いたの  */
		DoneSendMail = 59,	/**< メールを送ったの  */
		DoneBreed = 60,		/**< 編成したの  */
		ErrorEmptyName = 61,		/**< ログインID入力して  */
		ErrorPassLenOver = 62,	/**< パスワードが長すぎ  */
		ErrorPassLenShort = 63,	/**< パスワードが短すぎ  */
		ErrorWrongInvite = 64,	/**< 招待コードが不正  */
		ErrorConnection = 65,	/**< レースの実行に失敗しました  */
		ConfirmOffTweet = 66,	/**< Twitter連携オフにする？  */
		ConfirmInputMail = 67,	/**< メールアドレスを登録する？  */
		ErrorLoading = 68,		/**< 通信エラー決定キャンセル  */
		ErrorProhibitChar = 69,	/**< 半角スペースは使えません  */
		ErrorLogin = 70,			/**< ログインに失敗しました  */
		ErrorPassword = 71,		/**< パスワードが正しくありません  */
		ErrorPassMismatch__ = 72, /**< 確認用パスワードが一致しません  */
		ErrorPassLength__ = 73,	/**< パスワードは***文字以上入力してください  */
		ConfirmChangePass = 74,	/**< パスワード修正します  */
		SendTempPass = 75,		/**< 仮パスワード送りました  */
		ErrorUnlockOp = 76,	/**< アンロックされている操作アシストしかできません  */
		QuestClear = 77,		/**< クエストをクリアしました! */
		QuestNotify = 78,		/**< クエストが発生しました */
		QuestGoal = 79,		/**< クエストが全て完了しました */
		CampaignRewardDummy = 81,		/**< ダミーでボーナスもらった */
		StalkWarnRetire = 82,		/**< 同種統合を行うと、ストーク馬が引退牧場に送られて移動できなくなります。このまま統合を行いますか？」 */
		StalkWarnSRA = 83,			/**< 「おめがは引退牧場の空きが不足しています。同種統合によって未所持パターンを獲得した場合、SRAへ構成選手が入りきらない可能性があります。ストークへ送りますか？」 */
		StalkExplain = 84,			/**< 行った！。このあと厩舎に送られて編成するかストークす。 */
		StalkSuccess = 85,			/**< 行きました!厩舎に送られて編成するかストークしました。 */
		BreedWarnSir = 87,			/**< sire選択したのに新なの？ */
		BreedWarnDam = 88,			/**< dam選択したのに新なの？ */
		TestConfirmBuy = 80,			/**< 購入しますか？ */
		RewardForWin = 89,			/**< 勝利ボーナス */
		RewardForIN3 = 90,			/**< 3位以内ボーナス */
		RewardForIN5 = 91,			/**< 5位以内ボーナス */
		RewardForTime = 92,			/**< 歴代タイムボーナス */
		RewardForRival = 93,			/**< 一番うまそうな馬ボーナス */
		RewardForRank = 94,			/**< 最強馬決定戦ボーナス */
		RewardForNone = 95,			/**< 期待してる馬とか不正オーダーとか */
		RewardForQuest = 96,			/**< クエストクリア */
		RewardForAchievement = 97,	/**< アチーブメントクリア */
		ItemStorage = 98,			/**< 金庫へ移す */
		RewardForMyRecord = 99,		/**< 記録達成報酬 */
		NotEnoughATCloseOnly = 100,	/**< ATが足りません。 @転厩でわけがわからなくなるので言うことを聞いてください。*/
		FriendFlowerErr = 106,		/**< フラワーが足りません。 @「足りないからあげられないよ、そのとき出来なかったら貸しも作れないよ」 */
		TwitterSuccess = 101,			/**< Twitter連携に成功しました。 */
		TwitterFail = 102,			/**< ごめんなさい。 */
		TwitterRelease = 103,			/**< Twitter連携を解除しますか */
		TwitterReleaseSuccess = 104,	/**< Twitter連携を解除しました */
		TwitterReleaseFail = 105,		/**< Twitter連携を解除にしますか */
		FieldBuy = 107,				/**< 土地を購入しました */
		FieldBuyCancel = 108,			/**< 土地を購入しますか */
		UnitGradeUpCancel = 109,		/**< 強化開始　失敗すると2・3個に分割 */
		UnitGradeUpMax = 110,			/**< レベルマックス強化以外は調整を使ってください */
		ConfirmPutMenko = 111,		/**< メニコンを装着しますか */
		ConfirmPutOffMenko = 112,		/**< メニコン装着を解除しますか */
		DonePutOffMenko = 113,		/**< メニコンの装着が解除出来ました */
		AddTrainBoost = 114,			/**< ブーストゲージを追加しました */
		NotEnoughSRAGatchaTicket = 117,     /**< SRAガチャが引けません */
		ToSRAGatcha = 116,			/**< SRAガチャに送ります。よろしいですか。 */
		AcceptBeFriend = 118,			/**< フレンド申請を受託します。 */
		SentFlower = 119,				/**< 送られてきたフラワーを確認します。 */
		ConfirmDrawSRAGatcha = 120,	/**< SRAガチャを実行します。 */
		ErrorHorseName = 122,			/**< 馬名が不正の時。 */
		ErrorBadCharStartWith = 123, /**< 使えない文字。 */
		ErrorOwnerNameLen = 124,		/**< オーナー名が少なすぎるとき。 */
		ErrorEmptyPass = 125,			/**< パスワード入れて。 */
		ErrorInputEmpty = 126,		/**< 空欄はダメよ。 */
		ErrorOldPass = 127,			/**< 古いので扉が開かないよ。 */
		ErrorPassMismatch = 128,		/**< 不一致。 */
		ErrorFriendMessageLen = 129,	/**< このメッセージは長すぎです。 */
		ErrorAlreadyUsedOwnerName = 130,  /**< このオーナー名はすでに使用されています。他の名前か他のニフティIDで使用してください。  */
		ErrorWrongSerialNo = 131,		/**< シリアルコードが間違っています。 */
		ErrorAlreadyGetSerialNo = 132,/**< 同じ種類のシリアルコードは使えません。 */
		GetItemSerialNo = 133,		/**< シリアルコードで「*」を手に入れました。 */
		ConfirmAcceptBeFriend = 134,	/**< フレンド申請を受託します。本当によろしいですか？ */
		ConfirmRefuseBeFriend = 135,	/**< フレンド申請を拒否します。本当によろしいですか？ */
		RefuseBeFriend = 136,			/**< フレンド申請を拒否しました。 */
		TrainExplain = 137,			/**< 馬の修正があるよって */
		ConfirmDeleteFriend = 138,	/**< オーナー解除していいの */
		WarnStalkMax = 139,			/**< ストーク枠一杯だよ。 */
		WarnFriendMessage = 141,		/**< 送信後、フレンドメッセージを変更できるのは{0}時間後です。 */
		ConfirmBreeding = 142,		/**< 本当に編成していいか */
		HorsePresent = 143,			/**< 馬をプレゼントボックスへ移動していいの？ */
		DoneComment = 144,			/**< コメント送ったよ */
		ErrorCommentLength = 145,		/**< コメント長すぎ */
		UnlockFriendRace = 149,		/**< 友馬レース開放*/
		ErrorMaxSRA = 150,			/**< SRA上限超えるよ。あとで受け取ってな */
		RaceFriendCreatePromote = 151,/**< 友馬レース作ったの。昇格レースを一つ進めるよ */
		RaceFriendCreateEnd = 152,	/**< 友馬レース作ったの。これで初期実装は終わりだよ又アトデネ */
		ConfirmSellItem = 153,		/**< アイテムを売るの？ */
		ConfirmSellHorse = 154,		/**< 現役馬を売るの？ */
		ResultSell = 155,				/**< 売れたよ！*/
		RewardForAchievement2 = 156,			/**< アチーブメントクリア２*/
		DetailFriendMatch0 = 157,				/**< フレンド対抗戦の説明*/
		DetailFriendMatch1 = 158,				/**< フレンド対抗戦の説明１*/
		DetailCarnival00 = 159,				/**< 年間総合司会者アワードの説明*/
		DetailCarnival01 = 160,				/**< 年間総合司会者アワードの説明*/
		DetailOwnerClass0 = 161,				/**< オーナー競馬のレース説明*/
		DetailOwnerClass1 = 162,				/**< オーナー競馬のレース説明*/
		DrawGatcha = 163,                     /**< どっちかいいの*/
		WarnMaxTrainHorses = 164,				/**< 育成馬頭数上限です。送信できません。*/
		RewardForInstall = 165,               /**< ボーナス*/
		ResetMail = 166,						/**< メルマガを解除しますか？ */
		ErrorMailEmpty = 167,					/**< メルマガ入力してください。 */
		RetryRace = 168,						/**< レースを再開しますか？ */
		RetryComm = 169,						/**< 通信再開しますか？ */
		OwnerGetMaxAT = 170,					/**< ATが上限を超える */
		ErrorInviteDuplicate = 171,			/**< 招待コード重複エラー */
		RewardForEvent = 173,					/** < ボーナス */
		DetailHighRoller0 = 174,				/**< ハイロ―ラの説明*/
		DetailHighRoller1 = 175,				/**< ハイロ―ラの説明*/
		PresentRecieveAll = 176,				/**< プレゼント全部受け取りますか？ */
		WarnMaxBulkSelling = 177,				/**< 一括売却は30頭までです。受け取り部分はそのままでよいですか？ */
		WarnNewAccount = 178,					/**< 旧端末で進行中の新規アカウントの読み込みを解除して別アカウントを作成しますか？		 */
		ChangeNickName = 179,					/**< ニックネームを変更しました。 */
		WarnGrowLimitCount = 180,				/**< 快速生産下限*/
		
		FinishGrow = 183,						/**< ストック処理完了*/
		StartGrow = 184,						/**< ストック処理開始*/			
		FinishReplay = 185,					/**< 過去レース&再生完了*/
		OwnerIconCreate = 186,				/**< オーナーアイコン制作完了*/
		OwnerIconDelete = 187,				/**< オーナーアイコン制作をキャンセルしますか？*/
		ConfirmRegistRanking = 188,			/**< オーナーアイコンランキングへの登録の確認*/
		WarnDisableRanking = 189,				/**< オーナーアイコンランキングへ登録できない旨の警告*/
		FinishCancelGrow = 191,				/**< ストック解除*/
		GetRankingCenter = 192,				/**< ランキングセンター受け取り完了*/
		GetNickNamePlate = 193,				/**<ニックネームプレートを取得*/
		ConfirmCompleteGrow = 194,			/**< 即時　クレド完了 */
		NotEnoughPremiumGatchaTicket = 195,	/**< リミテッドガチャ券が足りません。 */
		OwnerIconLock = 196,					/**< オーナーアイコン鍵かける*/
		OwnerIconSuccess = 197,				/**< オーナーアイコンランキング成功*/
		OwnerIconFail = 198,					/**< オーナーアイコンランキング失敗*/
		OwnerIconDeleteSuccess = 199,			/**< オーナーアイコン削除成功*/
		OwnerIconUnlock = 200,				/**< アイコンの鍵を開けるアイテムがまだ取得されていません	*/
		FullGP = 201,							/**< GPが上限に達しました */
		ConfirmCompleteGrowCP = 202,			/**< スキップ費用実質無料化メッセージ */
		ConfirmCancelGrow = 203,				/**< ストック中止の成否をメッセージ窓を用いて通知 */
		RaceReplayUseTicket = 204,			/**< チケットを使用するか？ */
		RaceReplayUserAT = 205,             /**< AT回復する？ */
		ConfirmRegistOverWhip = 206,			/**< 負荷ステータスで登録しますか？ */
		OwnerGetFriendMax = 207,				/**< フレンド数上限 */
		OwnerGetItemHorseMax = 208,			/**< ItemBox、馬の所持頭数上限 */
		RankTopDisp = 209,					/**あなたのオーナーレベルは**です。ランキング20位以内に入ると**ランキングセンターでランキングリストに名前が表示されます。@現在のランキングリスト獲得のボーナスはオーナーレベル*##失格。　*/
		ErrorInvalidMailChar = 210,			/**< メールアドレスが不正 */
		NotEnoughRaceTicket = 212,			/**< レースチケットが足りません。 */
		VSPerfectWin = 213,					/**< 友馬と日付がパーフェクト */
		VSWin = 214,							/**< 勝利数のみ */
		VSLose = 215,							/**< 敗北 */
		VSBonus = 216,						/**< 友馬ボーナス発生 */
		GetBonus = 217,						/**< レースボーナス獲得 */
		TimeBonusEP = 218,					/**< タイムボーナス（祝成功）*/
		TimeBonusItem = 219,					/**< タイムボーナス（項目）*/
		WarnSpeedTickets = 220,				/**< 倍速チケットを変換する場合倍速フラグtrue */
		GrowHorseFirstUse = 222,				/**< ストックした馬は前走の馬になります。よろしいですか？ */
		HelpAutoTrain = 223,					/**< 指定もT固定で調教すると、該当馬の対応調教記憶が消去されます。よろしいですか？ */
		HelpSpeedTrain = 224,					/**< 指定もT固定で調教すると、該当馬の対応調教記憶が消去されます。よろしいですか？ */
		SelectedFoodZero = 225,				/**< 餌中止する？ */
		ChangeOperationAssist = 226,			/**< 操作アシストを変更しますか？ */
		ErrorPresentBox = 227,				/**< プレゼントメッセージの文字数以上になると、メッセージが送れませんよ */
		ErrorMaxSRAToDepot = 228,				/**< SRAを引退牧場に移動する時、SRAの引退馬数が施設のレベルを超える場合 */
		UnlockRaceModeNormal0 = 229,			/**< 「ノーマルモードが開放されました */
		UnlockRaceModeNormal1 = 230,			/**< 「ノーマルモードが開放されました */
		UnlockRaceModeHard0 = 232,			/**< ハードモードが開放されました */
		UnlockRaceModeHard1 = 233,			/**< ハードモードが開放されました */
		LockRaceModeNormal = 235,			/**< 「ノーマルモードは設定できません */
		LockRaceModeHard = 236,			/**< ハードモードは設定できません */
		OwnerGradePromoteRetry = 237,	/**< オーナー昇格レースの再挑戦は1レース1回のみ挑戦できます */
		DetailOwnerPromote0 = 238,			/**< オーナー昇格レースの説明 */
		DetailOwnerPromote1 = 239,			/**< オーナー昇格レースの説明 */
		RecommentdOwnerClassMatch = 240,			/**< 推奨オーナー対抗戦の説明 */
		NotEnoughItem = 241,			/**< アイテムの交換で使用する個数です。 */
		ChangeRaceModeEasy = 242,				/**< レースモードをEasyに変更しますか？ */
		ChangeRaceModeNormal = 243,			/**< レースモードをNormalに変更しますか？ */
		ChangeRaceModeHard = 244,			/**< レースモードをHardに変更しますか？ */
		OwnerGradePromoteRetryFail = 245,	/**< オーナー昇格レースの再挑戦に失敗しました */
		DetailCarnival10 = 246,				/**< フレンドカーニバルの説明１(上記はキーフレームのみ使うので１を使用) */
		DetailCarnival11 = 247,
		ConfirmAgingRace = 248,				/**< 成長優先レースの確認メッセージ */
		InfoOptionCheck = 249,				/**< 説明文 */
		RaceRetry = 250,						/**<リトライの確認メッセージ*/
		EnableLockHorse = 251,				/**< 鍵型かけ機能のみ使用可能　*/
		LockHorse = 252,						/**< 鍵型かけ機能のみ使用可能　*/
		ConfirmGuestPlay = 253,				/**< お試しで遊んでいいの */
		StartNameEntry = 254,					/**< このレースの名前を登録する場合、レースが終わるAT回復時間が現在時刻より３時間遅くなります。続行しますか？ */
		ResultSellItem = 255,					/**< アイテム売れたよ！*/
		ErrorMaxStables = 256,				/**< 厩舎施設強化で施設を強化してください。 */
		ConfirmUseBreedRight = 257,			/**< 繁殖レースに出場するには繁殖権が必要です。現在所持している修正証明書からランダムに消費しますが使用してよろしいですか？ */
		ErrorMaxBreedCharm = 258,				/**< 該当レースは修正証明書の消費の制限はありませんが、修正証明書は将来つかうければいけないことになるかもしれないので、注意してください。 */
		ErrorNumBreedRights = 259,			/**< 繁殖権の数がたりないので、参加できません。 */
		ErrorMaxHorsesInFarm = 260,			/**< 牧場に馬が上限分いるので、編成そしてレースをこなしてください。 */
		OwnerGradeRewardGet = 261,			/**< オーナーレベルが上がって報酬を受け取りました！ */
		ConfirmSellHorseMileage = 262,		/**< 選択した馬を売却しますか？ */
		ResultSellMileage = 263,
		WarnSellRealHorse = 264,			/**< 登録済みの現実馬は優先されます。本当に売却しますか？ */
		ErrorMaxStables2 = 265,				/**< 厩舎施設強化で施設を強化してください。 */
		ConfirmReleaseNoFarm = 266,			/**< リリースしない牧場があります。このままリリースしますか？ */
		ClubErrorMemberMax = 267,				/**< クラブメンバー定員オーバー */
		ClubErrorRaceRights = 268,			/**< クラブのレース権が少ないのでキャンセルする */
		ClubErrorNoClub = 269,				/**< クラブに入っていない. */
		ClubErrorFindFilter = 270,			/**< "は入力できません" */
		ClubErrorNoClubName = 271,			/**< クラブ名が入っていない */
		ClubCreateConfirm = 272,				/**< クラブを作成しますか？*/
		ClubCreateSuccess = 273,				/**< クラブを作成しました。*/
		ClubBackDownConfirm = 274,			/**< 脱退しますか? */
		ClubBackDownSuccess = 275,			/**< クラブを脱退しました。 */
		ClubJoinSuccess = 276,				/**< クラブに参加しました。 */
		ClubJoinRequestSuccess = 277,			/**< クラブに参加申請を出しました */
		ClubManageConfirm = 278,				/**< クラブメンバー強制脱退しますか? */
		ClubManageSuccess = 279,				/**< クラブメンバー強制脱退しました。 */
		ClubChangeLeaderConfirm = 280,		/**< クラブリーダーを変更しますか? */
		ClubChangeLeaderSuccess = 281,		/**< クラブリーダーを変更しました。 */
		ClubRemoveConfirm = 282,				/**< 承認リストから除外しますか? */
		ClubRemoveSuccess = 283,				/**< 承認リストから除外しました。 */
		ClubErrorEmpty = 284,					/**< 未入力フィールドがあります */
		ClubRefuseConfirm = 285,				/**< 入部申請を拒否しますか？ */
		ClubRefuseSuccess = 286,				/**< 入部申請を拒否しました。 */
		ClubAcceptConfirm = 287,				/**< 入部申請を許可しますか？ */
		ClubAcceptSuccess = 288,				/**< 入部申請を許可しました。 */
		ClubAllRefuseConfirm = 289,			/**< 入部申請をすべて拒否しますか？ */
		ClubAllRefuseSuccess = 290,			/**< 入部申請を全て拒否しました。 */
		ClubAcceptError = 291,				/**< 人数超過で入部できなかった */
		ClubErrorMatching = 292,				/**< クラブ対抗戦オーナー数いない */
		ClubErrorRaceHorse = 293,				/**< クラブ対抗戦馬数がいない */
		ClubReplayConfirm = 294,				/**< クラブ対抗戦リプレイを許可しますか? */
		ClubMatchChangeMaster = 295,			/**< メンバーの編成を変更しました。 */
		ClubErrorChangeLeader = 296,			/**< クラブリーダー譲り渡しようとしたが、推薦関係で相応しくない */
		ClubBreakConfirm = 297,				/**< クラブ解散の確認*/
		ClubBreakSuccess = 298,				/**< クラブ解散完了*/
		ClubLeaveConfirm = 299,				/**< クラブ離脱の確認*/
		ClubLeaveSuccess = 300,				/**< クラブ離脱完了*/
		ClubLeaveError = 301,					/**< クラブ離脱不可*/
		ClubErrorMatchExpired = 302,			/**< クラブ対抗戦期限切れ */
		ClubReward = 306,						/**< 報酬 */
		ClubMatchHelp0 = 307,					/**< クラブ対抗戦の説明0 */
		ClubMatchHelp1 = 308,					/**< クラブ対抗戦の説明1 */
		ClubMatchHelp2 = 309,					/**< クラブ対抗戦の説明2 */
		ClubMatchHelp3 = 310,					/**< クラブ対抗戦の説明3 */
		ClubMatchHelp4 = 311,					/**< クラブ対抗戦の説明4 */
		ClubMatchHelp5 = 312,					/**< クラブ対抗戦の説明5 */
		ClubMatchHelp6 = 313,					/**< クラブ対抗戦の説明6 */
		ClubMatchHelp7 = 314,					/**< クラブ対抗戦の説明7 */
		ClubErrorSexLimit = 315,				/**< クラブ性別制限 */
		ClubWarnLockClub = 316,				/**< クラブロック中 */
		ClubPrivateMatch = 317,				/**< 3回クラブプライベートマッチ試遊 */
		ClubConfirmWorldGrow = 318,			/**< クラブ結成メッセージ */
		ClubErrorMoveProhibited = 319,		/**< クラブ移動を表明しているので入部できない	 */
		NotSPRaceCountRecover = 320,			/**< 該当レースのAT回復が不可能な場合 */
		RaceRightsRecovery = 321,				/**< レース権で回復しますか？ */
		RaceRightsFullRecovery = 322,	/**< 全て回復しますか？　*/
		RaceRightsRecoveryFailed = 323,/**< 回復できるレース権が足りません */
		RaceRightsRecoveryComplete = 324,/**< レース権で参加回数を全回復しました */
		HorseDataIsOld = 325,			/**< 馬のデータが古いです */
		RaceResultCaution = 326,							/**< レース結果ですが問題ありますか*/
		RaceResultAndReplayCaution = 327,					/**さらにリプレイ表示*/
		ReplayWhileCreating = 328,		/**< リプレイ生成中です。 */
		RaceResultRequestTimeOut = 329,			/**< 「馬 リザルト要求がタイムアウト」の場合 */
		RaceResultIsOld = 330,				/**< 「![古い]「馬」」の場合 */
		RaceDataIsInvalid = 331,				/**< 「![データ不正]「馬」」の場合 */
		AtRecovery = 332,			/**< AtRecoveryの残り時間を現在時刻に更新しますか？ */
		BeginnerOnly0 = 333,					/** < 初心者限定についての説明 */
		BeginnerOnly1 = 334,					/** < 初心者限定VS出場確認 */
		gathering0 = 335,					/** < 広報機能(ギャザリング)下限 */
		gathering1 = 336,					/** < 広報機能(ギャザリング) */
		REWARD_FOR_FIRST_MATCH = 337,					//!< 初対戦マッチ
		REWARD_FOR_SPECIAL_GIFT = 338,					//!< 特別報酬
		REWARD_FOR_FIRST_MATCH_SPECIA = 339,					//!<初対戦マッチ特別報酬
		AtRecovery_nil = 340,			/**< AtRecoveryの残り時間を現在時刻に更新しますか？ */
		Stallion_limit = 341,			/*< 限定商品 */
		Limited_lamppost = 342,			/*< 限定商品 */
		Limited_real_racehorse = 343,			/*< 限定商品 */
	}

	/*
	 * タップしたボタンが返す値
	 */
	public enum Return
	{
		/// <summary>
		/// These numbers are the buttonNo values the click handlers pass to the delegate:
		/// OnClickMask −1, OnClickButton0 0, OnClickButton1 1, OnClickClose 2, onClickButton2 3.
		/// Button2 has no explicit value and takes 3 by following Close.
		/// </summary>
		Mask = -1,		/**< マスクした時 */
		Cancel = 0,		/**< キャンセルボタンを押した時 */
		OK = 1,			/**< OKボタンを押した時 */
		Close = 2,		/**< X_Close_ボタンを押した時 */
		Button2,		/**< ボタン2を押した時 */
	}

	/*
	 * テキスト内で置き換える文字列の位置
	 */
	public enum ParamID : int
	{
		/// <summary>
		/// Each member's ordinal is the placeholder index in the message table. createDialog passes
		/// paramStrings_ to AppendFormat, so "{1}" becomes the HorseName string and "{3}" the
		/// ItemName string. Inserting or reordering members shifts every later placeholder.
		/// </summary>
		OwnerName,
		HorseName,
		SexType,
		ItemName,
		CategoryName,
		ItemNum,
		Hour,
		Minute,
		Reliance,
		RaceShortName,
		PrevOwnerLevel,
		NextOwnerLevel,
		PrevOwnerTitle,
		NextOwnerTitle,
		AchievementName,
		ContinuingDay,
		FacilityPrevLevel,
		FacilityPrevEffect,
		FacilityNextLevel,
		FacilityNextEffect,
		RewardName,
		NumLastVisits,
		NumLastFlowers,
		GetExp,
		Rank,
		QuestRequest,
		QuestStatus,
		QuestValue02,
		QuestValue03,
		PrevOwnerRankSafix,
		NextOwnerRankSafix,
		PrevOwnerRankPrefix,
		NextOwnerRankPrefix,
		Day,
		otherOwnerName,
		otherOwnerRank,
		otherOwnerHorseName,
		SellDP,
		UpBreedingCount,
		MaxAT,
		RankTopName0,
		RankTopWin0,
		RankTopName1,
		RankTopWin1,
		RankTopName2,
		RankTopWin2,
		/// <summary>
		/// Count of placeholder slots, 46, used to size paramStrings_. It must stay last, and a
		/// "{46}" or higher in a message makes AppendFormat throw a FormatException.
		/// </summary>
		Num
	}
	
	public void addOnClickDelegate(OnClickButton onClickDelegate)
	{
		// Adds to the current list rather than replacing it. A later call to set or
		// OnClickButtonDelegate drops anything added here, so call it after the dialog has been
		// created.
		onClickButtonDelegate_ += onClickDelegate;
	}
	
	/**
	 * CommonDialogDBからのみ使用すること。他からCloneしないように気をつける。
	 */
	private CommonDialog()
	{
	}

	/*
	 * CloseのTouch人だけ使うdefaultデリゲート
	 */
	public static void onClickDefault(GameObject dialog, int buttonNo)
	{
		// Mask clicks arrive as −1 and are ignored, so only a real button (0 to 3) closes the
		// dialog.
		if(0 <= buttonNo)
		{
			UnityEngine.Object.Destroy(dialog);
		}
	}

	/*
	 * ダイアログの幅。最低サイズは256になります。
	 */
	public float Width
	{
		get
		{
			return width_;
		}
		set
		{
			// Values below 256 are raised to 256. For example, the old-design factory asks for a
			// height of 128 and gets 256. This keeps the centre pieces of the frame (size minus
			// 256) from going negative.
			width_ = value < BGMinSize ? BGMinSize : value;
		}
	}

	/*
	 * ダイアログの高さ。最低サイズは256になります。
	 */
	public float Height
	{
		get
		{
			return height_;
		}
		set
		{
			// Same clamp as Width. A height of 200 becomes 256, which makes the centre row zero
			// high and leaves only the four 128-high edge rows.
			height_ = value < BGMinSize ? BGMinSize : value;
		}
	}
	
	
	void Awake()
	{
		// Instantiate runs Awake before the factory returns. The factories assign iconTexture_
		// afterwards, so this reset cannot wipe an icon passed to createInstance.
		iconTexture_ = null;
	}



	/*
	 * ダイアログサイズを指定したdialogの表示内容設定。
     * 最低サイズは256になります。
	 * width, height: サイズ
	 * activeButton0   : ボタンをアクティブにします
	 * activeButton1   : ボタンをアクティブにします
	 * activeClose     : 右上のCloseボタンを表示する。
	 * title           : ダイアログのタイトル
	 * msg             : ダイアログのメッセージ
	 * buttonName0     : 左側のボタンの名前
	 * buttonName1     : 右側のボタンの名前
	 * btDelegate      : ボタンの処理
	 * showMask        : マスクを表示するか
	 * centering       : テキストを中央揃えにするか
	 * shop            : ショップでのダイアログか否か
	 */
	public void set(
		float width, float height,
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate, bool showMask, bool centering, bool shop, bool yCentering, bool rich
	)
	{
		// Width and Height must be assigned before setup, which reads the clamped width_ and
		// height_ for every position it computes.
		Width = width;
		Height = height;
		
		// Replaces any delegate added earlier, including ones from addOnClickDelegate.
		OnClickButtonDelegate = btDelegate;
		setup(activeButton0, activeButton1, activeClose,title, msg,
				  buttonName0, buttonName1,
				  showMask, centering, shop, yCentering, rich);
	}

	public void set(
		float width, float height,
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate, bool showMask, bool centering, bool shop, bool yCentering, bool rich, bool ratio, string left_msg, string left2_msg, string center_msg, string right_msg, float positiontype = 0
	)
	{
		// Same order as the first overload. This one routes to the setup that also fills the four
		// side texts and can show ratio_.
		Width = width;
		Height = height;
		
		OnClickButtonDelegate = btDelegate;
		setup(activeButton0, activeButton1, activeClose, title, msg,
		      buttonName0, buttonName1, showMask, centering, shop, yCentering, rich,ratio, left_msg,left2_msg,center_msg, right_msg, positiontype);
	}
	
	/*
	 * ダイアログ標準サイズでのダイアログの表示内容設定。
	 * activeButton0   : ボタンをアクティブにします
	 * activeButton1   : ボタンをアクティブにします
	 * activeClose     : 右上のCloseボタンを表示する。
	 * title           : ダイアログのタイトル
	 * msg             : ダイアログのメッセージ
	 * buttonName0     : 左側のボタンの名前
	 * buttonName1     : 右側のボタンの名前
	 * btDelegate      : ボタンの処理
	 * showMask        : マスクを表示するか
	 * centering       : テキストを中央揃えにするか
	 * shop            : ショップでのダイアログか否か
	 */
	public void set(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate, bool showMask, bool centering, bool shop, bool yCentering, bool rich
	)
	{
		// Without an explicit size the dialog is 596 by 398.
		Width = DefaultSmallWidth;
		Height = DefaultHeight;

		OnClickButtonDelegate = btDelegate;
		setup(activeButton0, activeButton1, activeClose,title, msg,
		      buttonName0, buttonName1,
		      showMask, centering, shop, yCentering, rich);
	}
	
	/**
	 * オブジェクトの表示内容の設定
	 * 最低サイズは256になります。
	 */
	private void setup(
		bool activeButton0, bool activeButton1, bool activeClose,
     	 string title, string msg,
		 string buttonName0, string buttonName1,
         bool showMask, bool centering, bool shop, bool yCentering, bool rich, float positiontype = 0)
	{
		//ユーザデータを破棄
		userData_ = null;

		//背景サイズの設定。
		float titleHeight = TitleHeight;
		// Size of the frame's centre pieces: the dialog size minus two 128-unit edges. At 700 by
		// 398 this gives 444 by 142.
		float halfWidth = width_ - BGMinSize;
		float halfHeight = height_ - BGMinSize;

		// Offset of the edge pieces from the centre: half the centre piece plus half an edge (64).
		// At 700 by 398 this gives ±286 on x and ±135 on y. TitleHeight is used here because it
		// equals half of EdgeSize.
		float halfBGWidth = halfWidth * 0.5f + titleHeight;
		float halfBGHeight = halfHeight * 0.5f + titleHeight;

		// The rich path swaps the whole nine-slice frame for bgRich_ and also instantiates
		// m_hanabi. The instance is not parented here.
		if(rich)
		{
			// 特殊背景リッチ用
			GameObject eff = UnityEngine.Object.Instantiate(m_hanabi) as GameObject;
			bgRich_.gameObject.SetActive(true);
			bgCC_.gameObject.SetActive(false);
			bgCD_.gameObject.SetActive(false);
			bgCU_.gameObject.SetActive(false);
			bgLC_.gameObject.SetActive(false);
			bgLD_.gameObject.SetActive(false);
			bgLU_.gameObject.SetActive(false);
			bgRC_.gameObject.SetActive(false);
			bgRD_.gameObject.SetActive(false);
			bgRU_.gameObject.SetActive(false);
		}
		else
		{
			// 通常背景
			bgRich_.gameObject.SetActive(false);
			// Each piece is sized and then moved on one or two axes. Centre pieces keep their
			// prefab offset on the other axis.
			bgCC_.SetSize(halfWidth, halfHeight);						// なか
			bgCD_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCD_, -halfBGHeight);	// したまん中
			bgCU_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCU_,  halfBGHeight);	// うえまん中
			bgLC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgLC_, -halfBGWidth);	// ひだりまん中
			bgLD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLD_, -halfBGWidth, -halfBGHeight);	// ひだりした
			bgLU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLU_, -halfBGWidth,  halfBGHeight);	// ひだりうえ
			bgRC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgRC_,  halfBGWidth);	// みぎまん中
			bgRD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRD_,  halfBGWidth, -halfBGHeight);	// みぎした
			bgRU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRU_,  halfBGWidth,  halfBGHeight);	// みぎうえ
		}
		
		//文章コンポーネントに設定。
		Vector3 pos = Vector3.zero;
		// All text and buttons are placed at local z −0.1 relative to the dialog.
		pos.z = -0.1f;
		
		// テキスト(ウエのエリア)をセット
		halfHeight = height_ * 0.5f - TitleHeight - Padding;
		// halfHeight and halfWidth are reused here with new meanings: the top and left edges of
		// the text area. At 700 by 398 this is y 199−64−25 = 110 and x −(350−25) = −325.
		halfWidth = -(width_*0.5f - Padding);
		
		// Width available to text: the dialog width less 25 on each side, e.g. 650 at width 700.
		float iconTextWidthPadding = width_ - 50;	//左右の余白は25ずつ
		if(iconTexture_ != null)
		{
			icon_.gameObject.SetActive(true);
			
			float iconWidth = texWidth_;
			float iconHeight = texHeight_;
			// The longer side is capped at 220 and the aspect ratio is kept. A 300×150 texture
			// becomes 220×110; a 100×300 one becomes about 73×220. A texture within 220 keeps its
			// own size.
			if( iconWidth > iconHeight )
			{
				if( iconWidth > 220f )
				{
					iconHeight = 220f / iconWidth * iconHeight;
					iconWidth = 220f;
				}
			}
			else
			{
				if( iconHeight > 220f )
				{
					iconWidth = 220f / iconHeight * iconWidth;
					iconHeight = 220f;
				}
			}
			
			//背景素材のマテリアルが設定されていたらアイコンにも設定する
			if( null != material_ )
			{
				// material_ is set only by the table-driven factory. Without it the icon keeps the
				// prefab's material.
				icon_.SetMaterial(material_);
			}
			// The scaled width and height set the drawn size, and uvRect_ selects the part of the
			// texture that is drawn.
			ObjectUtil.setTextureToSprite(icon_, iconTexture_, uvRect_, iconWidth, iconHeight);
			// The icon sits at the left of the text area and is centred vertically. In the 300×150
			// example its centre is at x −325+110 = −215.
			setOffset(ref icon_, halfWidth + iconWidth * 0.5f, 0.0f);
			// Text then starts after the icon plus 20. In the example the start moves to −85 and
			// the text width falls from 650 to 410.
			halfWidth += iconWidth + IconPadding;
			iconTextWidthPadding -= iconWidth + IconPadding;
		}
		else
		{
			icon_.gameObject.SetActive(false);
		}
		
		// Wraps the message at the space left beside the icon, or at the full inner width when
		// there is no icon.
		text_.maxWidth = iconTextWidthPadding;


		
		// セリを考えると一文字揃えを中央よせにしたほうがかっこいい
		if(centering)
		{
			// Centred text is anchored at the middle of the free area. yCentering moves it from
			// the top line of the text area to the dialog's vertical centre.
			text_.Anchor = yCentering? SpriteText.Anchor_Pos.Middle_Center :SpriteText.Anchor_Pos.Upper_Center;
			text_.alignment = SpriteText.Alignment_Type.Center;
			pos.x = halfWidth + iconTextWidthPadding * 0.5f;
			pos.y = yCentering? 0.0f : halfHeight;
			text_.transform.localPosition = pos;
		}
		else
		{
			// Left-aligned text is anchored at its top-left. With yCentering its top edge, not its
			// middle, is at y 0.
			text_.Anchor = SpriteText.Anchor_Pos.Upper_Left;
			text_.alignment = SpriteText.Alignment_Type.Left;
			pos.x = halfWidth;
			if(!yCentering)
			{
				pos.y = halfHeight;
			}
			else
			{
				pos.y = 0.0f;
			}
			text_.transform.localPosition = pos;
		}
		
		// Labels are written even for hidden buttons, so the names stay on the objects if a caller
		// activates them later.
		text_.Text = msg;
		title_.Text = title;
		
		//ボタンコンポーネントに設定。
		button0_.gameObject.SetActive(activeButton0);
		// Title and labels are written even when null; the factories replace null with an empty
		// string before calling set.
		button1_.gameObject.SetActive(activeButton1);

		button0_.Text = buttonName0;
		button1_.Text = buttonName1;

		//ボタンの位置を移動させる。
		pos = Vector3.zero;
		pos.z = -0.1f;
		
		// Two buttons sit at ±(width+25)/2 around the centre. The y value puts each button's
		// bottom 25 above the dialog's bottom edge: for height 398 and a 60-high button,
		// (−398+60)/2+25 = −144.
		if(activeButton0 && activeButton1)
		{
			pos.x -= 0.5f * (button0_.width + Padding);
			pos.y = (-height_ + button0_.height) * 0.5f + ButtonPadding + 10f;
			button0_.transform.localPosition = pos;
			pos.x += (button0_.width + Padding);
			button1_.transform.localPosition = pos;
		}
		else if(activeButton0)
		{
			// A single button is centred on x 0 at the same height.
			pos.y = (-height_ + button0_.height) * 0.5f + ButtonPadding + 10f;
			button0_.transform.localPosition = pos;
		}
		else if(activeButton1)
		{
			pos.y = (-height_ + button1_.height) * 0.5f + ButtonPadding + 10f;
			button1_.transform.localPosition = pos;
		}

		// The close button is never shown on a rich dialog, whatever activeClose says.
		if( activeClose && !rich )
		{
			// Closeボタン
			close_.gameObject.SetActive(true);
		}
		else
		{
			// Closeボタン
			close_.gameObject.SetActive(false);
		}
		
		//ダイアログ全体の当たり判定
		var col = gameObject.GetComponent<Collider>() as BoxCollider;
		// The dialog's collider must be a BoxCollider. The cast yields null otherwise, and the
		// next lines would throw. Its box is set to the clamped dialog size.
		var colSize = col.size;
		colSize.x = width_;
		colSize.y = height_;
		col.size = colSize;
		
		//コリジョンマスクのON OFF
		pos = collisionMask_.transform.position;
		// Only the mask's world x and y are reset. Its world z stays as in the prefab.
		pos.x = 0.0f;
		pos.y = 0.0f;
		collisionMask_.transform.position = pos;
		// showMask only changes whether the mask is drawn. Its collider is not touched here.
		collisionMask_.GetComponent<Renderer>().enabled = showMask;

		//SE鳴らすー
		AudioDB spriteDB = GameContext.instance.mAudioDB;
		// Click sounds are assigned only to active buttons, so hidden ones keep the prefab's
		// sound. In shop mode the right button takes its clip from the Shop category instead of
		// the System one.
		if( shop )
		{
			//ショップならSEが違う
			if( activeButton0 )
			{
				button0_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.cancel );
			}
			if( activeButton1 )
			{
				button1_.soundOnClick = spriteDB.get( AudioDB.Category.Shop, 0 );
			}
			if( activeClose )
			{
				close_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.window_close_b );
			}
		}
		else
		{
			if( activeButton0 )
			{
				button0_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.cancel );
			}
			if( activeButton1 )
			{
				button1_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
			}
			if( activeClose )
			{
				close_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.window_close_b );
			}
		}
	}

	/// <summary>
	/// Does the same as the shorter setup, and in addition fills left, left2, center and right
	/// texts, shows ratio_ when asked, and can shift the side texts with positiontype.
	/// </summary>
	private void setup(
		bool activeButton0, bool activeButton1, bool activeClose,
     	 string title, string msg,
		 string buttonName0, string buttonName1,
         bool showMask, bool centering, bool shop, bool yCentering, bool rich, bool ratio, string left_msg, string left2_msg, string center_msg, string right_msg, float positiontype = 0)
	{
		//ユーザデータを破棄
		userData_ = null;
		
		//背景サイズの設定。
		float titleHeight = TitleHeight;
		float halfWidth = width_ - BGMinSize;
		float halfHeight = height_ - BGMinSize;
		
		float halfBGWidth = halfWidth * 0.5f + titleHeight;
		float halfBGHeight = halfHeight * 0.5f + titleHeight;
		
		if(rich)
		{
			// 特殊背景リッチ用
			GameObject eff = UnityEngine.Object.Instantiate(m_hanabi) as GameObject;
			bgRich_.gameObject.SetActive(true);
			bgCC_.gameObject.SetActive(false);
			bgCD_.gameObject.SetActive(false);
			bgCU_.gameObject.SetActive(false);
			bgLC_.gameObject.SetActive(false);
			bgLD_.gameObject.SetActive(false);
			bgLU_.gameObject.SetActive(false);
			bgRC_.gameObject.SetActive(false);
			bgRD_.gameObject.SetActive(false);
			bgRU_.gameObject.SetActive(false);
		}
		else
		{
			// 通常背景
			bgRich_.gameObject.SetActive(false);
			bgCC_.SetSize(halfWidth, halfHeight);						// なか
			bgCD_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCD_, -halfBGHeight);	// したまん中
			bgCU_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCU_,  halfBGHeight);	// うえまん中
			bgLC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgLC_, -halfBGWidth);	// ひだりまん中
			bgLD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLD_, -halfBGWidth, -halfBGHeight);	// ひだりした
			bgLU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLU_, -halfBGWidth,  halfBGHeight);	// ひだりうえ
			bgRC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgRC_,  halfBGWidth);	// みぎまん中
			bgRD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRD_,  halfBGWidth, -halfBGHeight);	// みぎした
			bgRU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRU_,  halfBGWidth,  halfBGHeight);	// みぎうえ
		}
		
		// ratio_ is only switched on here. When ratio is false it keeps its prefab state.
		if(ratio)
		{
			ratio_.gameObject.SetActive(true);
		}
		//文章コンポーネントに設定。
		Vector3 pos = Vector3.zero;
		pos.z = -0.1f;
		
		// テキスト(ウエのエリア)をセット
		halfHeight = height_ * 0.5f - TitleHeight - Padding;
		halfWidth = -(width_*0.5f - Padding);
		
		float iconTextWidthPadding = width_ - 50;	//左右の余白は25ずつ
		if(iconTexture_ != null)
		{
			icon_.gameObject.SetActive(true);
			
			float iconWidth = texWidth_;
			float iconHeight = texHeight_;
			if( iconWidth > iconHeight )
			{
				if( iconWidth > 220f )
				{
					iconHeight = 220f / iconWidth * iconHeight;
					iconWidth = 220f;
				}
			}
			else
			{
				if( iconHeight > 220f )
				{
					iconWidth = 220f / iconHeight * iconWidth;
					iconHeight = 220f;
				}
			}
			
			//背景素材のマテリアルが設定されていたらアイコンにも設定する
			if( null != material_ )
			{
				icon_.SetMaterial(material_);
			}
			ObjectUtil.setTextureToSprite(icon_, iconTexture_, uvRect_, iconWidth, iconHeight);
			setOffset(ref icon_, halfWidth + iconWidth * 0.5f, 0.0f);
			halfWidth += iconWidth + IconPadding;
			iconTextWidthPadding -= iconWidth + IconPadding;
		}
		else
		{
			icon_.gameObject.SetActive(false);
		}
		
		// All five texts wrap at the same width. The side texts keep their prefab positions except
		// for the positiontype shifts further down.
		text_.maxWidth = iconTextWidthPadding;
		left_text_.maxWidth = iconTextWidthPadding;
		left2_text_.maxWidth = iconTextWidthPadding;
		right_text_.maxWidth = iconTextWidthPadding;
		center_text_.maxWidth = iconTextWidthPadding;
		
		
		
		// セリを考えると一文字揃えを中央よせにしたほうがかっこいい
		if(centering)
		{
			text_.Anchor = yCentering? SpriteText.Anchor_Pos.Middle_Center :SpriteText.Anchor_Pos.Upper_Center;
			text_.alignment = SpriteText.Alignment_Type.Center;
			pos.x = halfWidth + iconTextWidthPadding * 0.5f;
			pos.y = yCentering? 0.0f : halfHeight;
			text_.transform.localPosition = pos;

		}
		else
		{
			text_.Anchor = SpriteText.Anchor_Pos.Upper_Left;
			text_.alignment = SpriteText.Alignment_Type.Left;
			pos.x = halfWidth;
			if(!yCentering)
			{
				pos.y = halfHeight;
			}
			else
			{
				pos.y = 0.0f;
			}
			text_.transform.localPosition = pos;
		}
		
		text_.Text = msg;
		title_.Text = title;
		
		// center_text_ follows yCentering but never moves. The other three are right-aligned and
		// anchored at their top-right corner, so their prefab x is their right edge.
		center_text_.Anchor = yCentering? SpriteText.Anchor_Pos.Middle_Center :SpriteText.Anchor_Pos.Upper_Center;
		center_text_.alignment = SpriteText.Alignment_Type.Center;
		
		left_text_.Anchor = SpriteText.Anchor_Pos.Upper_Right;
		left_text_.alignment = SpriteText.Alignment_Type.Right;
		
		left2_text_.Anchor = SpriteText.Anchor_Pos.Upper_Right;
		left2_text_.alignment = SpriteText.Alignment_Type.Right;
		
		right_text_.Anchor = SpriteText.Anchor_Pos.Upper_Right;
		right_text_.alignment = SpriteText.Alignment_Type.Right;
		
		// Null messages are passed straight to SpriteText.Text. No factory replaces the side texts
		// with empty strings.
		left_text_.Text = left_msg;
		left2_text_.Text = left2_msg;
		right_text_.Text = right_msg;
		center_text_.Text = center_msg;
		
		//ボタンコンポーネントに設定。
		button0_.gameObject.SetActive(activeButton0);
		button1_.gameObject.SetActive(activeButton1);
		
		button0_.Text = buttonName0;
		button1_.Text = buttonName1;
		
		//ボタンの位置を移動させる。
		pos = Vector3.zero;
		pos.z = -0.1f;
		
		if(activeButton0 && activeButton1)
		{
			pos.x -= 0.5f * (button0_.width + Padding);
			pos.y = (-height_ + button0_.height) * 0.5f + ButtonPadding + 10f;
			button0_.transform.localPosition = pos;
			pos.x += (button0_.width + Padding);
			button1_.transform.localPosition = pos;
		}
		else if(activeButton0)
		{
			pos.y = (-height_ + button0_.height) * 0.5f + ButtonPadding + 10f;
			button0_.transform.localPosition = pos;
		}
		else if(activeButton1)
		{
			pos.y = (-height_ + button1_.height) * 0.5f + ButtonPadding + 10f;
			button1_.transform.localPosition = pos;
		}
		
		if( activeClose && !rich )
		{
			// Closeボタン
			close_.gameObject.SetActive(true);
		}
		else
		{
			// Closeボタン
			close_.gameObject.SetActive(false);
		}
		
		//ダイアログ全体の当たり判定
		var col = gameObject.GetComponent<Collider>() as BoxCollider;
		var colSize = col.size;
		colSize.x = width_;
		colSize.y = height_;
		col.size = colSize;
		
		//コリジョンマスクのON OFF
		pos = collisionMask_.transform.position;
		pos.x = 0.0f;
		pos.y = 0.0f;
		collisionMask_.transform.position = pos;
		collisionMask_.GetComponent<Renderer>().enabled = showMask;
		
		//SE鳴らすー
		AudioDB spriteDB = GameContext.instance.mAudioDB;
		if( shop )
		{
			//ショップならSEが違う
			if( activeButton0 )
			{
				button0_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.cancel );
			}
			if( activeButton1 )
			{
				button1_.soundOnClick = spriteDB.get( AudioDB.Category.Shop, 0 );
			}
			if( activeClose )
			{
				close_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.window_close_b );
			}
		}
		else
		{
			if( activeButton0 )
			{
				button0_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.cancel );
			}
			if( activeButton1 )
			{
				button1_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
			}
			if( activeClose )
			{
				close_.soundOnClick = spriteDB.get( AudioDB.Category.System, (int)AudioDB.System.window_close_b );
			}
		}


		// Any nonzero value applies the fixed layout: left2_text_ to local x 100 and center_text_
		// to local x −30.4, keeping their y and z.
		if( positiontype != 0 )
		{
			Vector3 sl = left2_text_.transform.localPosition;
			sl.x = 100f;
			left2_text_.transform.localPosition = sl;

			Vector3 c = center_text_.transform.localPosition;
			c.x = -30.4f;
			center_text_.transform.localPosition = c;
			 
			Vector3 r = right_text_.transform.localPosition;
			r.x = 60.4f;
			right_text_.transform.localPosition = r; 
		}
    }
	
	//SetOffset系は、Transformを直接探さないといけないので楽するため
	private void setOffsetX(ref SimpleSprite obj, float offset)
	{
		// These helpers change only the named axes. The other axis and z keep their current local
		// values.
		Vector3	pos = obj.transform.localPosition;
		pos.x = offset;
		obj.transform.localPosition = pos;
	}
	private void setOffsetY(ref SimpleSprite obj, float offset)
	{
		Vector3	pos = obj.transform.localPosition;
		pos.y = offset;
		obj.transform.localPosition = pos;
	}
	private void setOffset(ref SimpleSprite obj, float offsetx, float offsety)
	{
		Vector3	pos = obj.transform.localPosition;
		pos.x = offsetx;
		pos.y = offsety;
		obj.transform.localPosition = pos;
	}
	
	//以下、用意しているボタンに紐づけられるデリゲート
	public void OnClickButton0()
	{
		// Each click handler passes its fixed number to the delegate. With no delegate, clicks do
		// nothing and the dialog stays open, because only delegates such as onClickDefault destroy
		// it.
		if(onClickButtonDelegate_ != null)
			onClickButtonDelegate_(gameObject, 0);
	}
	public void OnClickButton1()
	{
		if(onClickButtonDelegate_ != null)
			onClickButtonDelegate_(gameObject, 1);
	}
	public void OnClickClose()
	{
		if(onClickButtonDelegate_ != null)
			onClickButtonDelegate_(gameObject, 2);
	}
	public void OnClickMask()
	{
		// Passes −1 (Return.Mask). onClickDefault and onClickInfoOptionCheck ignore this value.
		if(onClickButtonDelegate_ != null)
			onClickButtonDelegate_(gameObject, -1);
	}
	
	/*
	 * CommonDialogで基本的にデリゲートしていてほしい内容
	 */
  	public OnClickButton OnClickButtonDelegate
    {
      	set 
		{
			// Setting null removes all handlers, including ones from addOnClickDelegate.
			onClickButtonDelegate_ = value;
		}
    }
    public Texture2D IconTexture
    {
     	set
        {
          // Sets only the texture. It takes effect on the next setup, and uvRect_, texWidth_ and
          // texHeight_ keep their old values.
          iconTexture_ = value;
        }
    }
	public System.Object UserData
    {
     	get
        {
          return userData_;
        }
        set
        {
          userData_ = value;
        }
    }
	
	/*
	 * prefabのロード
	 */
	public static void initialize()
	{
		// The first successful load is kept for good. A failed load leaves the field null, so the
		// next factory call tries again.
		if(commonDialogPrefab_ == null)
		{
			commonDialogPrefab_ = AssetBundleManager.ResourcesLoad("CommonDialog") as GameObject;
		}
	}
	//----------------------------------------------------------------------------------------
	
	/*
	 * Dialogインスタンスの作成
	 */
	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
      	OnClickButton btDelegate,
	  	Texture2D iconTexture,
	  	string iconText, bool showMask, float z, bool centering
 	)
	{
		// Every factory follows the same order: load the prefab, instantiate it at the requested
		// position, hand it to SceneRoot.addChild, copy icon state into the component, then call
		// set, which lays everything out from that state.
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			// Default placement is 40 above centre at the caller's z.
			pos.y = DefaultPosY;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
            uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(uiCommonDialog);

			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			// Icon fields must be written before set, because setup decides on icon_ and the text
			// width from them.
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				// Source and region sizes are the same, so the UV rect covers the whole texture.
				commonDialog.uvRect_ = ObjectUtil.pixelToUV((uint)iconTexture.width, (uint)iconTexture.height, (uint)iconTexture.width, (uint)iconTexture.height);
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}
            //サイズの設定など見た目も整える。

			commonDialog.set(
				activeButton0, activeButton1, activeClose,
	     		title, msg,
				"キャンセル", "OK",
	      		btDelegate, showMask, centering, false, false,false
			);
			
			return uiCommonDialog;
		}
		return null;
	}
	/*
	 * 座標着き　Dialogインスタンスの作成
	 */
	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
		string title, string msg,
		OnClickButton btDelegate,
		Texture2D iconTexture,
		string iconText, bool showMask, float z, bool centering, float x, float y, float width, float height
		)
	{
		initialize();

		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			// Same as the default factory, but with the caller's x, y and a custom size that is
			// clamped to at least 256.
			pos.y = y;
			pos.x = x;
			pos.z = z;

			if(title == null)
			{
				title = string.Empty;
			}

			if(msg == null)
			{
				msg = string.Empty;
			}

			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);

			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				commonDialog.uvRect_ = ObjectUtil.pixelToUV((uint)iconTexture.width, (uint)iconTexture.height, (uint)iconTexture.width, (uint)iconTexture.height);
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}
			//サイズの設定など見た目も整える。
			commonDialog.set(
			width, height,
			activeButton0,activeButton1,
			activeClose,
			title, msg,
			"キャンセル", "OK",
			btDelegate, showMask, centering, false, false,false
			);

			return uiCommonDialog;
		}
		return null;
	}
	
	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
      	OnClickButton btDelegate,
	  	Texture2D iconTexture,
	  	Rect textureRect,
	  	bool showMask, float z, bool centering
 	)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = DefaultPosY;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
            uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(uiCommonDialog);

			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				// The caller's rect picks part of the texture. texWidth_ and texHeight_ still come
				// from the full texture, so the 220 cap applies to the full size.
				commonDialog.uvRect_ = textureRect;
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}
            //サイズの設定など見た目も整える。

			commonDialog.set(
				activeButton0, activeButton1, activeClose,
	     		title, msg,
				"キャンセル", "OK",
	      		btDelegate, showMask, centering, false, false, false
			);
			
			return uiCommonDialog;
		}
		return null;
	}


	//昔のデザイン（警告用など）
	public static GameObject createInstance(
		string title, string msg, float z)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = DefaultPosY;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
            uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
            SceneRoot.addChild(uiCommonDialog);

			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			// mark_ is switched off, and the dialog is 400 wide; the requested 128 height is
			// clamped to 256. It has no buttons, no close button and no delegate, so nothing in it
			// closes it, and the caller must destroy the returned object.
			commonDialog.mark_.SetActive(false);
			commonDialog.set(
							 400.0f, EdgeSize,
							 false,false, false,
							 title, msg,
							 "キャンセル", "OK",
							 null, true, true, false, true, false
											 );
										
			return uiCommonDialog;
		}
		return null;
	}

	//ButtonYesNo付き
	public static GameObject createInstance(
		string title, string msg, OnClickButton btDelegate, float z, float x, float y, bool button = true, int height = 378, int witdh_ = 600)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = y;
			pos.x = x;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			// This local is passed in the centering slot of set, so the text is centred and the
			// normal nine-slice frame is used. Only the right button, labelled OK, appears, and
			// only when button is true.
			bool rich = true;
			commonDialog.set(
			witdh_, height,
			false, button, false,
			title, msg,
			string.Empty, "OK",
			btDelegate, true, rich, false, false ,false
			);
			
			return uiCommonDialog;
		}
		return null;
	}

//サイズ変更可
	public static GameObject createInstance(
		string title, string msg, OnClickButton btDelegate, float z, float x, float y, float width, float height, bool is_button)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = y;
			pos.x = x;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			// Same pattern: the local rich fills the centering argument. The dialog has a
			// caller-sized frame, a mask, and an optional OK button.
			bool rich = true;
			commonDialog.set(
				width, height,
				false, is_button, false,
				title, msg,
				string.Empty, "OK",
				btDelegate, true, rich, false, false, false
				);
			
			return uiCommonDialog;
		}
		return null;
	}

	//サイズ変更可
	public static GameObject createInstance(
		string title, string msg, OnClickButton btDelegate, float z, float x, float y, float width, float height, bool is_button, bool is_close, bool is_ratio, 
	                                        string left_msg, string left2_msg, string center_msg, string right_msg)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = y;
			pos.x = x;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}

			commonDialogPrefab_ratio = AssetBundleManager.ResourcesLoad("CommonDialog") as GameObject;
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			bool rich = true;
			// Uses the extended set with positiontype 0, so the side texts keep their prefab
			// positions. is_close controls the close button.
			commonDialog.set(
			width, height,
			false, is_button, is_close,
			title, msg,
			string.Empty, "OK",
			btDelegate, true, rich, false, false ,false, is_ratio, left_msg, left2_msg, center_msg,right_msg, 0
			);
			
			return uiCommonDialog;
		}
		return null;
	}

	//サイズ変更可
	public static GameObject createInstance(
		string title, string msg, OnClickButton btDelegate, float z, float x, float y, float width, float height, bool is_button, bool is_close, bool is_ratio, 
		string left_msg, string left2_msg, string center_msg, string right_msg, float positiontype)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = y;
			pos.x = x;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			commonDialogPrefab_ratio = AssetBundleManager.ResourcesLoad("CommonDialog") as GameObject;
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			bool rich = true;
			// Same as the overload above, but forwards positiontype, so a nonzero value applies
			// the fixed x positions for left2 and center.
			commonDialog.set(
				width, height,
				false, is_button, is_close,
				title, msg,
				string.Empty, "OK",
				btDelegate, true, rich, false, false ,false, is_ratio, left_msg, left2_msg, center_msg,right_msg, positiontype
				);
			
			return uiCommonDialog;
		}
		return null;
	}
	
	//Twitterエラー用Close無しのみ
	public static GameObject createTwitterInstance(
		string title, string msg, OnClickButton btDelegate, float z)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			// Centred at y 0 and 800 by 378, with only the right OK button, a mask and
			// left-aligned text.
			pos.y = 0;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.set(
			(float)800, (float)378,
			false, true, false,
			title, msg,
			string.Empty, "OK",
			btDelegate, true, false, false, false,false
			);
			
			return uiCommonDialog;
		}
		return null;
	}
	
	public static GameObject createRetireInstance(
		CommonDialogDB.Entry entry, string msg, OnClickButton btDelegate, float z)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			// Button count from the table: 2 or more shows both buttons, 1 shows only the right
			// button, 0 shows none. Any nonzero close_ shows the close button.
			bool activeButton0 = (entry.numButtons_ >= 2 ? true : false);
			bool activeButton1 = (entry.numButtons_ >= 1 ? true : false);
			bool activeClose = (entry.close_ == 0 ? false : true);
			
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = 0f;
			pos.z = z;
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);
			
			//何らかの情報を送っておく
			
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			// This dialog never shows an icon. Title and message are left empty and the labels
			// come from the entry; the size is 800 by 550 at y 0.
			commonDialog.iconTexture_ = null;
			
			commonDialog.set(
							((float)800), (float)550,
							activeButton0,activeButton1, activeClose,
							string.Empty, string.Empty,
							entry.buttonName0_, entry.buttonName1_,
							btDelegate, true, (entry.layout_ == 0 ? false : true), false, false ,false
							);
			
			return uiCommonDialog;
		}
		return null;
	}
	
	
	/**
	 * @breif 既存の5種類のデフォルト幅と縦幅のダイアログを生成する
	 */
	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate,
	  	Texture2D iconTexture,
	  	string iconText, bool showMask, float z
 	)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			// Uses the default small size, left-aligned text, and the caller's own button labels
			// with null turned into empty strings.
			pos.y = DefaultPosY;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			if(buttonName0 == null)
			{
				buttonName0 = string.Empty;
			}
			
			if(buttonName1 == null)
			{
				buttonName1 = string.Empty;
			}
			
			GameObject uiCommonDialog;
            uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild( uiCommonDialog );
            SceneRoot.addChild(uiCommonDialog);

			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				commonDialog.uvRect_ = ObjectUtil.pixelToUV((uint)iconTexture.width, (uint)iconTexture.height, (uint)iconTexture.width, (uint)iconTexture.height);
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}




			//サイズの設定など見た目も整える。
			uiCommonDialog.GetComponent<CommonDialog>().set(
															activeButton0, activeButton1, activeClose,
															title, msg,
															buttonName0, buttonName1,
															btDelegate, showMask, false, false, false,false
															);
										
			return uiCommonDialog;
		}
		return null;
	}
	
	
	/*
	 * Dialogインスタンスの作成
	 */
	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate,
	  	Texture2D iconTexture,
	  	string iconText, bool showMask, float z, bool isCentering
 	)
	{
		// Builds a UV rect for the full texture when there is an icon. The empty Rect passed
		// otherwise is never read, because setup skips the icon when the texture is null.
		Rect uvRect = (iconTexture != null)
			? ObjectUtil.pixelToUV((uint)iconTexture.width, (uint)iconTexture.height, (uint)iconTexture.width, (uint)iconTexture.height)
			: new Rect();
		return createInstance(
			activeButton0, activeButton1, activeClose,
			title, msg,
			buttonName0, buttonName1,
			btDelegate,
			iconTexture,
			uvRect,
			iconText, showMask, z, isCentering, false);
	}

	public static GameObject createInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
		string title, string msg,
		string buttonName0, string buttonName1,
		OnClickButton btDelegate,
		Texture2D iconTexture,
		Rect uvRect,
		string iconText, bool showMask, float z, bool isCentering, bool rich
		)
	{
		// isCentering feeds both the horizontal centering and yCentering flags of set, so centred
		// text is also centred vertically.
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = DefaultPosY;
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			if(buttonName0 == null)
			{
				buttonName0 = string.Empty;
			}
			
			if(buttonName1 == null)
			{
				buttonName1 = string.Empty;
			}
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild(uiCommonDialog);

            //伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				commonDialog.uvRect_ = uvRect;
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}
            //サイズの設定など見た目も整える。
			uiCommonDialog.GetComponent<CommonDialog>().set(
															activeButton0, activeButton1, activeClose,
															title, msg,
															buttonName0, buttonName1,
															btDelegate, showMask, isCentering, false, isCentering, rich
															);
			
			return uiCommonDialog;
		}
		return null;
	}

	/*
	 * Dialogインスタンスの作成
	 */
	public static GameObject createLargeInstance(
		bool activeButton0, bool activeButton1, bool activeClose,
     	string title, string msg,
		string buttonName0, string buttonName1,
      	OnClickButton btDelegate,
	  	Texture2D iconTexture,
	    Rect uvRect,
	  	string iconText, bool showMask, float z, bool isCentering
 	)
	{
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			// 通常ダイアログより大きいので中央表示
			pos.y = 0f;
			// An 880-wide dialog at the default height 398, centred at y 0 instead of 40.
			pos.z = z;
			
			if(title == null)
			{
				title = string.Empty;
			}
			
			if(msg == null)
			{
				msg = string.Empty;
			}
			
			if(buttonName0 == null)
			{
				buttonName0 = string.Empty;
			}
			
			if(buttonName1 == null)
			{
				buttonName1 = string.Empty;
			}
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild( uiCommonDialog );
	
			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			if( null != iconTexture )
			{
				commonDialog.uvRect_ = uvRect;
				commonDialog.texWidth_ = iconTexture.width;
				commonDialog.texHeight_ = iconTexture.height;
			}
            //サイズの設定など見た目も整える。
			uiCommonDialog.GetComponent<CommonDialog>().set(
															// 880だと子の描画がはみ出て見えてたので怪しかったら調整
															880, DefaultHeight,
															activeButton0, activeButton1, activeClose,
															title, msg,
															buttonName0, buttonName1,
															btDelegate, showMask, isCentering, false, isCentering ,false
															);
			
			return uiCommonDialog;
		}
		return null;
	}
	
	//-------------
	//マスタ化対応
	private static GameObject createInstance(
		CommonDialogDB.Entry		info,
		string						msg,
      	OnClickButton				btDelegate,
		Texture2D					iconTexture,
		Rect						uvRect,
		float						texWidth,
		float						texHeight,
		Material					material,
		bool						showMask,
		float						z,
		bool						shop,
		bool						rich
 	)
	{
		// Used by the table-driven paths. Unlike the other factories it copies all icon fields
		// unconditionally, including material, so a null texture simply hides the icon.
		initialize();
		
		//CommonDialog
		if(commonDialogPrefab_ != null)
		{
			bool activeButton0 = (info.numButtons_ >= 2 ? true : false);
			bool activeButton1 = (info.numButtons_ >= 1 ? true : false);
			bool activeClose = (info.close_ == 0 ? false : true);
			
			//prefabからインスタンス生成
			Vector3 pos = Vector3.zero;
			pos.y = DefaultPosY;
			pos.z = z;
			
			GameObject uiCommonDialog;
			uiCommonDialog = UnityEngine.Object.Instantiate(commonDialogPrefab_, pos, Quaternion.identity) as GameObject;
			SceneRoot.addChild( uiCommonDialog );
			
			//伝達事項を送っておく。
			CommonDialog commonDialog = uiCommonDialog.GetComponent<CommonDialog>();
			commonDialog.iconTexture_ = iconTexture;
			commonDialog.uvRect_ = uvRect;
			commonDialog.texWidth_ = texWidth;
			commonDialog.texHeight_ = texHeight;
			commonDialog.material_ = material;
			
			// size_ 0 selects the 596 width and any other value the 700 width; the height is
			// always 398. A nonzero layout_ centres the text.
			float width = info.size_ == 0 ? DefaultSmallWidth : DefaultWidth;

			//サイズの設定など見た目も整える。
			commonDialog.set(
				width,DefaultHeight,
				activeButton0, activeButton1, activeClose,
				info.title_, msg,
				info.buttonName0_, info.buttonName1_,
				btDelegate, showMask, (info.layout_ == 0 ? false : true), shop, false ,rich
				);
			
			return uiCommonDialog;
		}
		return null;
	}

	private static GameObject commonDialogPrefab_ratio = null;

	public static GameObject createInstance(
		CommonDialog.ID										id,
		CommonDialog.OnClickButton							btDelegate,
		bool												showMask,
		float												z
	)
	{
		// Shows the table text without filling placeholders and returns null for an unknown id.
		// CommonDialogDB.createDialog instead fills the placeholders and shows a fallback message.
		CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		
		CommonDialogDB.Entry entry;
		if(!commonDialogDB.tryGet(id, out entry))
		{
			return null;
		}
		
		return createInstance(
				entry,
				entry.comment_,
				btDelegate,
				null,
				new Rect(),
				1.0f, 0,
				null,
				showMask, z,
				false, false);
	}
	
	// カスタムのデリゲートを与える場合。
	// ただしMask を登録する。
	public static void addMaskClickDelegate(GameObject dialog, EZValueChangedDelegate onClickMask)
	{
		// The dialog must have a direct child named MaskPrefab. A copy of it takes the clicks: the
		// original's collider is turned off, and the copy is invisible and carries a UIButton with
		// the caller's delegate.
		GameObject prefab = dialog.transform.FindChild("MaskPrefab").gameObject;
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent = dialog.transform;
		// The parent is set before the local position, so the copy lands exactly over the original
		// inside the dialog.
		obj.transform.localPosition = prefab.transform.localPosition;
		prefab.GetComponent<Collider>().enabled = false;
		UIButton btn = obj.AddComponent<UIButton>();
		obj.GetComponent<Renderer>().enabled = false;
		btn.SetValueChangedDelegate(onClickMask);
	}
	
	private void addLocalPositionY(Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y += y;
		trans.localPosition = pos;
	}
	
	/// <summary>
	/// Not read by addCheckBox. Callers pass it as the name argument so they can find the box later
	/// by that name.
	/// </summary>
	public const string CheckBoxName = "checkBox";
	
	/// <summary>
	/// Loads and attaches the check box, and returns silently if the prefab cannot be loaded. A
	/// positive sizeOffset makes the dialog taller and spreads the content: with 60, offset_y is
	/// −25, so the box and both buttons move down 25 and the text moves up 25, while each frame
	/// edge moves 30.
	/// </summary>
	public void addCheckBox(string name, float sizeOffset)
	{
		GameObject prefab = AssetBundleManager.ResourcesLoad("CheckBoxPrefab") as GameObject;
		if(null == prefab)
		{
			return;
		}
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.name = name; // activeInHierarchy を使わせていただきます
		// マスク用デリゲートを追加する前に親オブジェクトを決めとかんと、クリックすると
		// 親階層へダイアログ位置を参照しにいくので、別の所へ飛んでくのです。。
		obj.transform.parent = this.transform;
		// Fixed spot left of centre and below the middle, drawn in front of other children at z
		// −0.4.
		obj.transform.localPosition = new Vector3(-190, -90, -0.4f);
		EZValueChangedDelegate del;
		del = onClickCheckBox;
		UIStateToggleBtn toggle = obj.GetComponent<UIStateToggleBtn>();
		toggle.SetValueChangedDelegate(del);
		if(0 < sizeOffset)
		{
			float offset_y = -(sizeOffset - 10.0f) * 0.5f;
			resize(width_, height_ + sizeOffset);
			addLocalPositionY(obj.transform, offset_y);
			addLocalPositionY(this.button0_.transform, offset_y);
			addLocalPositionY(this.button1_.transform, offset_y);
			addLocalPositionY(this.text_.transform, -offset_y);
		}
	}

	/// <summary>
	/// Runs only when the toggle reaches a nonzero state, opening the InfoOptionCheck dialog
	/// without a mask at z −22.8. Returning to state 0 does nothing.
	/// </summary>
	private static void onClickCheckBox(IUIObject obj)
	{
		UIStateToggleBtn toggle = obj as UIStateToggleBtn;
		if(null == toggle)
		{
			return;
		}
		if(0 == toggle.StateNum)
		{
			return;
		}
		CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
		GameObject dialog = commonDialogDB.createDialog(CommonDialog.ID.InfoOptionCheck, (CommonDialog.OnClickButton)onClickInfoOptionCheck, false, -22.8f);
	}
	
	private static void onClickInfoOptionCheck(GameObject dialog, int buttonNo)
	{
		// Any button except the mask (−1) destroys the info dialog.
		if(0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog);
		}
	}
	
	/// <summary>
	/// Tags the dialog, its mask and its right button "GUI" and hides the mask's renderer. The
	/// object must carry a CommonDialog.
	/// </summary>
	public static void setDialogMask(GameObject dialog)
	{
		dialog.tag = "GUI";
		CommonDialog commonDialog = dialog.GetComponent<CommonDialog>();
		commonDialog.collisionMask_.tag = "GUI";
		commonDialog.collisionMask_.GetComponent<Renderer>().enabled = false;
		commonDialog.button1_.tag = "GUI";
	}
	
	/// <summary>
	/// Rebuilds only the nine-slice frame for the new clamped size. The collider, texts and buttons
	/// keep their places, so callers such as addCheckBox move those themselves.
	/// </summary>
	private void resize(float width, float height)
	{
		Width = width;
		Height = height;
		
		//背景サイズの設定。
		float titleHeight = TitleHeight;
		float halfWidth = width_ - BGMinSize;
		float halfHeight = height_ - BGMinSize;
		
		float halfBGWidth = halfWidth * 0.5f + titleHeight;
		float halfBGHeight = halfHeight * 0.5f + titleHeight;
		
		bgCC_.SetSize(halfWidth, halfHeight);						// なか
		bgCD_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCD_, -halfBGHeight);	// したまん中
		bgCU_.SetSize(halfWidth, EdgeSize); setOffsetY(ref bgCU_,  halfBGHeight);	// うえまん中
		bgLC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgLC_, -halfBGWidth);	// ひだりまん中
		bgLD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLD_, -halfBGWidth, -halfBGHeight);	// ひだりした
		bgLU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgLU_, -halfBGWidth,  halfBGHeight);	// ひだりうえ
		bgRC_.SetSize(EdgeSize, halfHeight); setOffsetX(ref bgRC_,  halfBGWidth);	// みぎまん中
		bgRD_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRD_,  halfBGWidth, -halfBGHeight);	// みぎした
		bgRU_.SetSize(EdgeSize, EdgeSize); setOffset(ref bgRU_,  halfBGWidth,  halfBGHeight);	// みぎうえ
	}
	
	/// <summary>
	/// Reports 3, which matches Return.Button2, to the same delegate the fixed buttons use.
	/// </summary>
	private void onClickButton2(IUIObject obj)
	{
		if(onClickButtonDelegate_ != null)
			onClickButtonDelegate_(gameObject, 3);
	}
	
	public void addButton2(string name)
	{
		// ボタンを複製する
		GameObject newButton = new GameObject("Button2");
		newButton.transform.parent = this.transform;
		GameObject textObj = new GameObject("text");
		textObj.transform.parent = newButton.transform;
		textObj.transform.localPosition = new Vector3(0, 0, -0.1f);
		newButton.layer = textObj.layer = GameStatic.GUILayer;
		MeshRenderer rend = textObj.AddComponent<MeshRenderer>();
		rend.sharedMaterial = button0_.spriteText.GetComponent<Renderer>().sharedMaterial;
		SpriteText text = textObj.AddComponent<SpriteText>();
		text.Copy(button0_.spriteText);
		text.Text = name;
		UIButton button = newButton.AddComponent<UIButton>();
		button.spriteText = text;
		button.Copy(button0_);
		button.Text = name;
		button.scriptWithMethodToInvoke = null;
		button.methodToInvoke = string.Empty;
		button.SetValueChangedDelegate(onClickButton2);
		button.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		// 位置をあわせる
		Vector3 pos = Vector3.zero;
		pos.z = -0.1f;
		// Re-lays out three buttons left to right at the two-button height. With 200-wide buttons,
		// button0_ moves to −215, the new button to 10 and button1_ to 235, using a step of
		// width+25.
		float interval = button0_.width + Padding;
		pos.x -= button0_.width + ButtonPadding;
		pos.y = (-height_ + button0_.height) * 0.5f + ButtonPadding + 10f;
		button0_.transform.localPosition = pos;
		pos.x += interval;
		button.transform.localPosition = pos;
		pos.x += interval;
		button1_.transform.localPosition = pos;
	}

	// -------------
	// マスタ化対応
	// CommonDialog,Param.lst から作る。DB 化
	public class CommonDialogDB
	{
		/// <summary>
		/// One row of the message table. layout_ nonzero centres the text; numButtons_ sets which
		/// buttons show, as in createRetireInstance; size_ 0 selects the small width; close_
		/// nonzero shows the close button. comment_ is a format string whose placeholders are
		/// ParamID indices.
		/// </summary>
		public struct Entry
		{
			public short							id_;
			public byte								layout_;
			public byte								numButtons_;
			public byte								imageID_;
			public byte								label_;
			public byte								size_;
			public byte								close_;
			public string							title_;
			public string							comment_;
			public string							buttonName0_;
			public string							buttonName1_;

			/// <summary>
			/// Fallback used when an id is missing: no title, no text, no labels, and numButtons_
			/// 1, so only the right button shows.
			/// </summary>
			public void setNone()
			{
				id_ = 0;
				layout_ = 0;
				numButtons_ = 1;
				imageID_ = 0;
				label_ = 0;
				size_ = 0;
				close_ = 0;
				title_ = string.Empty;
				comment_ = string.Empty;
				buttonName0_ = string.Empty;
				buttonName1_ = string.Empty;
			}
			
			private static string checkString(string str)
			{
				return (str == null) ? string.Empty : str;
			}
			
			/// <summary>
			/// Binary layout: a uint32 row count, then for each row an int16 id, six bytes, and
			/// four BinaryReader length-prefixed strings. Any read error, such as data shorter than
			/// the count promises, makes the whole call return null.
			/// </summary>
			public static Dictionary<short, Entry> ReadBin(byte[] bytes)
			{
				try
				{
					MemoryStream ms = new MemoryStream(bytes);
					BinaryReader br = new BinaryReader(ms);
					
					uint tableSize = br.ReadUInt32();
					Dictionary<short, Entry> table = new Dictionary<short, Entry>();

					// One struct is filled for each row. Storing it in the dictionary copies the
					// value, so reusing it does not change earlier rows.
					Entry entry;
					for(uint i = 0; i < tableSize; ++i)
					{
						entry.id_ = br.ReadInt16();
						entry.layout_ = br.ReadByte();
						entry.numButtons_ = br.ReadByte();
						entry.imageID_ = br.ReadByte();
						entry.label_ = br.ReadByte();
						entry.size_ = br.ReadByte();
						entry.close_ = br.ReadByte();
						entry.title_ = checkString(br.ReadString());
						entry.comment_ = checkString(br.ReadString());
						entry.buttonName0_ = checkString(br.ReadString());
						entry.buttonName1_ = checkString(br.ReadString());
						// Rows with id 0 or below are dropped. A repeated id overwrites the
						// earlier row, so the last one in the data wins.
						if(entry.id_ > 0)
						{
							table[entry.id_] = entry;
						}
					}

					return table;
				}
				catch
				{
					return null;
				}
			}
		}
		
		/// <summary>
		/// Null until load succeeds. tryGet, createDialog and getText(ID) call into it directly, so
		/// load must have produced a table before they are used.
		/// </summary>
		private Dictionary<short, Entry>									entries_;
		/// <summary>
		/// Fill-in values indexed by ParamID. clear does not touch them, so a value stays in place
		/// for every later message until it is overwritten.
		/// </summary>
		private string[]													paramStrings_;
		/// <summary>
		/// Reused for every formatted message and emptied with Length = 0 first, so text from an
		/// earlier call never leaks in.
		/// </summary>
		private StringBuilder												builder_;
		/// <summary>
		/// Icon state staged for the next dialog. createDialog passes it on and then clear drops
		/// the texture and material.
		/// </summary>
		private Texture2D													iconTexture_;
		private Rect														uvRect_;
		private float														texWidth_;
		private float														texHeight_;
		private Material													material_;
		
		public CommonDialogDB()
		{
			// Every slot starts as an empty string, so a placeholder nobody has set renders as
			// nothing instead of throwing on a null.
			paramStrings_ = new string[(int)ParamID.Num];
			builder_ = new StringBuilder();
			uvRect_ = new Rect();
			//他で設定していない値は空にしておく
			for(int i = 0;i != paramStrings_.Length;++i)
			{
				paramStrings_[i] = string.Empty;
			}
			clear();
		}
		
		public void load(byte[] bytes)
		{
			// Only the first successful load counts. Since ReadBin returns null on failure, a
			// failed load leaves entries_ null and a later call can try again.
			if(entries_ == null)
			{
				entries_ = Entry.ReadBin(bytes);
			}
		}
		/*
		 * 変数の初期化
		 */
		public void clear()
		{
			// Resets only the texture and material. uvRect_, the sizes and all fill-in strings are
			// kept.
			iconTexture_ = null;
			material_ = null;
		}
		
		/*
		 * 指定したidのエントリを探す
		 */
		public bool tryGet(ID msgID, out Entry entry)
		{
			return entries_.TryGetValue((short)msgID, out entry);
		}

		/*
		 * 指定したidのエントリを元にダイアログを作る。
		 * btDelegateがnullなら、ダイアログデフォルトのfunctionを設定
		 */
		public GameObject createDialog(ID msgID, OnClickButton btDelegate,
									   bool showMask, float z)
		{
			// Plain dialogs: shop and rich are off. The two-argument overload also turns the mask
			// on and uses the default z of −22.
			return createDialog(msgID, btDelegate, showMask, z, false, false);
		}
		public GameObject createDialog(ID msgID, OnClickButton btDelegate)
		{
			return createDialog(msgID, btDelegate, true, CommonDialog.DefaultZOffset, false, false);
		}

		public GameObject createDialog(
			ID										msgID,
			CommonDialog.OnClickButton				btDelegate,
			bool									showMask,
			float									z,
			bool									shop,
			bool									rich
			)
		{
			//指定したidでデータが取得出来なかった時はメッセージだけ変えて空のものを返す。
			string message;
			Entry entry;
			if(!entries_.TryGetValue((short)msgID, out entry))
			{
				// A missing id still produces a dialog. The text becomes the enum name, its number
				// and " cannot be found", e.g. "ConfirmRace29 cannot be found", shown with the
				// setNone fallback row.
				message = msgID.ToString() + ((int)msgID).ToString() + " cannot be found";
				entry.setNone();
			}
			else
			{
				builder_.Length = 0;
				// Fills {n} from paramStrings_[n]. A literal brace in a table message must be
				// doubled, and an index of 46 or more throws a FormatException.
				builder_.AppendFormat(entry.comment_, paramStrings_);
				message = builder_.ToString();
			}
			
			// The staged icon goes into this one dialog; the clear that follows means the next
			// dialog has no icon unless it is staged again.
			GameObject instance = CommonDialog.createInstance(
																entry,
																message,
																btDelegate,
																iconTexture_,uvRect_, texWidth_, texHeight_, material_,
																showMask, z,
																shop, rich
																);
			//Instance側で使い終わったら一応消す。
			clear();
			
			return instance;
		}
		/*
		 * 指定したidのエントリを元にストリングを作る。
		 */
		public string getText(ID msgID)
		{
			//指定したidでデータが取得出来なかった時はメッセージだけ変えて空のものを返す。
			string message;
			Entry entry;
			if(!entries_.TryGetValue((short)msgID, out entry))
			{
				message = msgID.ToString() + ((int)msgID).ToString() + " cannot be found";
			}
			else
			{
				builder_.Length = 0;
				builder_.AppendFormat(entry.comment_, paramStrings_);
				message = builder_.ToString();
			}
			
			//Instance側で使い終わったら一応消す。
			clear();
			
			return message;
		}
		/*
		 * 指定したentryのエントリを元にストリングを作る。
		 */
		public string getText(Entry entry)
		{
			// Formats an entry the caller already holds, e.g. from tryGet, with the current
			// fill-ins.
			builder_.Length = 0;
			builder_.AppendFormat(entry.comment_, paramStrings_);
			string message = builder_.ToString();
			//Instance側で使い終わったら一応消す。
			clear();
			return message;
		}
		/*
		 * テキストをパラメータ付きの文字列に変換
		 */
		public string getText(string text)
		{
			// Formats any caller text against the same fill-in slots, with the same brace and
			// index rules as table messages.
			builder_.Length = 0;
			builder_.AppendFormat(text, paramStrings_);
			string message = builder_.ToString();
			//Instance側で使い終わったら一応消す。
			clear();
			return message;
		}
		
		/*
		 * 指定した場所にストリングを登録
		 */
		public void setString(ParamID paramID, string str)
		{
			// Overwrites the slot for this placeholder. The value stays for all later messages
			// until it is replaced.
			paramStrings_[(int) paramID] = str;
		}
		public void setString(ParamID paramID, uint value)
		{
			paramStrings_[(int) paramID] = value.ToString();
		}
		public void setString6(ParamID paramID, uint value , string itemname)
		{
			// Writes the name directly in front of the count with no separator: a name "X" and
			// value 30 give "X30".
			paramStrings_[(int) paramID] = itemname + value.ToString();
		}		
		public void setString(ParamID paramID, int value)
		{
			paramStrings_[(int) paramID] = value.ToString();
		}
		
		//テクスチャを渡して、すっからかんになる。useは任せると
		public Texture2D releaseTexture(out Rect rect, out float width, out float height, out Material material)
		{
			Texture2D tex = iconTexture_;
			rect = uvRect_;
			uvRect_ = new Rect();
			iconTexture_ = null;
			width = texWidth_;
			height = texHeight_;
			
			material = material_;
			material_ = null;
			
			return tex;
		}
		
		
		// -------------
		// 定型化のため
		public void setParam(ObjectParam.ObjectInfo info)
		{
			setParam(info, true);
		}
		public void setParam(ObjectParam.ObjectInfo info, bool loadTexture)
		{
			// Each shopping or item setup starts from clear, so a previous icon never carries
			// over. CP and DP show their fixed codes, and any other type shows the object's name
			// as ItemName.
			clear();
			if(info.mObjectType == _NetTask.OBJECT_TYPE.OBJECT_CP)
			{
				setString(CommonDialog.ParamID.ItemName, "CP");
			}
			else if(info.mObjectType == _NetTask.OBJECT_TYPE.OBJECT_DP)
			{
				setString(CommonDialog.ParamID.ItemName, "DP");
			}
			else
			{
				setString(CommonDialog.ParamID.ItemName, info.mName);
			}
			if(loadTexture)
			{
				// Overwrites the rect, both sizes and the material together from the icon loader.
				iconTexture_ = IconTextureLoader.loadIcon(info, out uvRect_, out texWidth_, out texHeight_, 0u, out material_);
			}
		}
		public void setParam(ushort objectType)
		{
			ObjectParam.ObjectInfo info;
			// Passes on whatever the lookup left in info, and loads the icon.
			GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectType, out info);
			setParam(info, true);
		}
		public void setParam(ushort objectType, bool loadTexture)
		{
			ObjectParam.ObjectInfo info;
			GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectType, out info);
			setParam(info, loadTexture);
		}

		public void setParam(_NetTask.ShoppingMenu menu)
		{
			setParam(menu, true);
		}
		public void setParam(_NetTask.ShoppingMenu menu, bool loadTexture)
		{
			clear();
			
			ObjectParam objectParam = GameContext.instance.mObjectParam;
			
			//カテゴリの名前を決める。ガチャならいらないけど。
			if(menu.mBuy.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_CP)
			{
				setString(CommonDialog.ParamID.CategoryName, "CP");
			}
			else if(menu.mBuy.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_DP)
			{
				setString(CommonDialog.ParamID.CategoryName, "DP");
			}
			else
			{
				ObjectParam.ObjectInfo buyInfo;
				if(objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)menu.mBuy.mObjectType, out buyInfo))
				{
					setString(CommonDialog.ParamID.CategoryName, buyInfo.mName);
				}
			}
			
			//見出しの名前を決める
			ObjectParam.ObjectInfo payInfo = null;
			// ItemName comes from the payment object. For flower payments it is the fixed counter
			// word 枚, and ItemNum gets the object's name placed before the count.
			objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)menu.mPay.mObjectType, out payInfo);
			if(menu.mPay.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_CP)
			{
				setString(CommonDialog.ParamID.ItemName, "CP");
			}
			else if(menu.mPay.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_DP)
			{
				setString(CommonDialog.ParamID.ItemName, "DP");
			}else if(menu.mPay.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_FLOWER)
			{
				setString(CommonDialog.ParamID.ItemName, "枚");
			}
			else if(payInfo != null)
			{
				setString(CommonDialog.ParamID.ItemName, payInfo.mName);
			}
			//フラワーを個数で苦労する


			if(menu.mPay.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_FLOWER)
			{
				setString6(CommonDialog.ParamID.ItemNum, menu.mPay.mNum, payInfo.mName );
			}else
			{
				setString(CommonDialog.ParamID.ItemNum, menu.mPay.mNum);
			}
			// The icon shows the payment object, and only when its info was found.
			if(loadTexture && payInfo != null)
			{
				iconTexture_ = IconTextureLoader.loadIcon(payInfo, out uvRect_, out texWidth_, out texHeight_, 0u, out material_);
			}
			

		}
		
		public void setParam(_NetTask.GatchaInfo info)
		{
			setParam(info, true);
		}
		public void setParam(_NetTask.GatchaInfo info, bool loadTexture)
		{
			clear();
			
			ObjectParam objectParam = GameContext.instance.mObjectParam;
			
			// The payment object is taken from Lottery.getPayObject. CategoryName is the NAME
			// field parsed out of the gacha comment by MsgParser.
			_NetTask.ObjectData payObject = Lottery.getPayObject(info);
			ObjectParam.ObjectInfo payInfo = null;
			objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)payObject.mObjectType, out payInfo);
			if(payObject.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_CP)
			{
				setString(CommonDialog.ParamID.ItemName, "CP");
			}
			else if(payObject.mObjectType == (ushort)_NetTask.OBJECT_TYPE.OBJECT_DP)
			{
				setString(CommonDialog.ParamID.ItemName, "DP");
			}
			else
			{
				setString(CommonDialog.ParamID.ItemName, payInfo.mName);
			}
			setString(CommonDialog.ParamID.ItemNum, payObject.mNum);
			setString(CommonDialog.ParamID.CategoryName, MsgParser.getString(info.mComment, "NAME"));
			if(loadTexture)
			{
				iconTexture_ = IconTextureLoader.loadIcon(payInfo, out uvRect_, out texWidth_, out texHeight_, 0u, out material_);
			}
		}
		
		public void setParam(_NetTask.HorseData horse)
		{
			// A null horse leaves all slots untouched. A horse fills HorseName and the SexType
			// text and does not clear the staged icon.
			if(horse == null)
			{
				return;
			}
			setString(CommonDialog.ParamID.HorseName, horse.mName);
			setString(CommonDialog.ParamID.SexType, DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)horse.mSexType));
		}
		
		public void setParam(_NetTask.FacilityData currentFacility)
		{
			setParam(currentFacility, true);
		}
		public void setParam(_NetTask.FacilityData currentFacility, bool loadTexture)
		{
			// Next level is current+1 kept within 0..9, so level 3 gives 4 and level 9 gives 9.
			// Both chances come from TrainingParam and are shown as whole numbers.
			int nextLv = Mathf.Clamp(currentFacility.mLevel + 1, 0, 9);
			int prevChance = (int)TrainingParam.GetFacilityPerfectChance((int)currentFacility.mLevel, 0);
			int nextChance = (int)TrainingParam.GetFacilityPerfectChance(nextLv, 0);
			
			setString(CommonDialog.ParamID.FacilityPrevEffect, prevChance.ToString());
			setString(CommonDialog.ParamID.FacilityPrevLevel, currentFacility.mLevel.ToString());
			setString(CommonDialog.ParamID.FacilityNextEffect, nextChance.ToString());
			setString(CommonDialog.ParamID.FacilityNextLevel, nextLv.ToString());
			
			ObjectParam.ObjectInfo info;
			// The icon is loaded only when the facility type has object info.
			if(loadTexture && GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)currentFacility.mType, out info))
			{
				iconTexture_ = IconTextureLoader.loadIcon(info, out uvRect_, out texWidth_, out texHeight_, 0u, out material_);
			}
		}

		public void setParam(_NetTask.UserData userData)
		{
			setParam(userData, true);
		}
		public void setParam(_NetTask.UserData userData, bool loadTexture)
		{
			// Only OwnerName is filled from the user data.
			setString(CommonDialog.ParamID.OwnerName, userData.mUserName);
		}
		
		public void setParam(int day, int hour, int min)
		{
			// Fills Day, Hour and Minute as plain numbers with no padding, e.g. 5 minutes shows as
			// "5".
			setString(CommonDialog.ParamID.Day, day.ToString());
			setString(CommonDialog.ParamID.Hour, hour.ToString());
			setString(CommonDialog.ParamID.Minute, min.ToString());
		}
		
		public void setParam(string otherOwnerName, string otherOwnerRank, string otherOwnerHorseName) 
		{
			// Fills the three slots used by messages about another owner.
			setString(CommonDialog.ParamID.otherOwnerName, otherOwnerName);
			setString(CommonDialog.ParamID.otherOwnerRank, otherOwnerRank);
			setString(CommonDialog.ParamID.otherOwnerHorseName, otherOwnerHorseName);
		}
		
		public void setTexture(Texture2D texture, Rect uvRect, float width, float height, Material material)
		{
			// Stages an icon directly. The next createDialog uses it once and clears the texture
			// and material.
			iconTexture_ = texture;
			uvRect_ = uvRect;
			texWidth_ = width;
			texHeight_ = height;
			material_ = material;
		}
	};
}
