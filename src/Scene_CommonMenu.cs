/*
 * Drives the main menu scene. On Start it wires the menu buttons to handlers that either load
 * other scenes additively or switch scenes. It fills the scrolling horse list through a coroutine
 * that builds one card per frame, and it sets the badges for friends, presents, club state,
 * bonuses and the data-match button. A static instance_ set in Awake and cleared in OnDestroy lets
 * static helpers reach the live scene, while find() looks the scene up by its root name instead.
 * Update runs a one-second tick for the gift badges and the race countdown, and the mover_ array,
 * indexed by Mover, holds the panels that MainMenuMover slides in and out.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using NoahUnity;

/**
 *メインメニューシーンです。
 */
public class Scene_CommonMenu : MonoBehaviour
{
    /**
     * 馬の所持数の上限です。タワーポイントの関係でVer.70の時点では99
     * ですが、今後変更があるかもしれませんので、すぐ変更できる体制が
     * いるかもしれません。
     *
     * サーバー側ロジック変更で100、101、とありえるので、最大馬保持数は
     * ここではなく、GameContext.getMaxActiveHorse()を参照して下さい。
     */
    public const int	MaxStalls	= 99;
    private const float DragOffsetY = 90.0f;

    /// <summary>
    /// Indexes into mover_, so the inspector order of mover_ must match these numbers. mover_ needs
    /// at least five entries for HorseAction (4) to be valid.
    /// </summary>
    private enum Mover
    {
        Menu        = 0,
        MainMenu    = 1,
        Profile     = 2,
        Bottom      = 3,
        HorseAction = 4,
    }

    public GameObject	horseCardPrefab_;
    public GameObject	mapUnitTrainingPrefab_;
    public GameObject	commonMenuPanelPrefab_;
    public GameObject	trainingResultPanelPrefab_;

    public GameObject	closeButtonPrefab_;
    public GameObject	maskPrefab_;
    public UIButton		buttonHorseList_;
    public UIButton		buttonClub_;
    public UIButton		buttonFriendList_;
    public UIButton		buttonShop_;
    public UIButton		buttonGatcha_;
    public UIButton     buttonTrainUp_;
    public UIButton 	buttonMenuPanel_;
    public UIButton     buttonNoah_;
    public UIButton 	buttonVsDataMode_;

    public UIScrollList m_HorseScroll;
    public SpriteText   textHorseNum_;
    public SpriteText   textHorseMax_;

    /// <summary>
    /// Labels and flash of the data-match button, written by setVsDataButtonText and
    /// setNextVsDataRaceTime.
    /// </summary>
    public SpriteText	textVsDataButton1_;
    public SpriteText 	textVsDataButton2_;
    public ButtonAnimation2 vsDataFlash_;

    /// <summary>
    /// Club badges; resetClubButton turns on the set that matches the user's club role and hides
    /// the rest.
    /// </summary>
    public GameObject clubNoClub_;
    public GameObject clubInRequest_;
    public GameObject clubLeagueResult_;
    public GameObject clubNumRequests_;

    public GameObject	mapUnitReplacePrefab_;
    public GameObject   autoTrainDialogPrefab_;
    public GameObject   mainTimeBonusPrefab_;
    public GameObject   mainVSBonusPrefab_;

    // 育成受け取り用アイコン
    public Texture2D	growRecieveIcon_;

    // プレイヤーのステータス表示に関連するオブジェクト

    // クラブ名称をセットする場所のサンプル
    public StatusInfo   playerStatus_;
    // フレンドの送られてきた情報があるかどうかのマーク
    public GameObject   hasFriendRequestFlag_;
    // プレゼントご褒美があるかどうかのマーク
    public GameObject   hasPresentBoxFlag_;

    public MainMenuATProgress mainMenuATProgress_;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. findInstance, setInTutorial, reloadHorses and
    /// RebuildHorseButtons read it, so they see null before Awake and after this object is
    /// destroyed.
    /// </summary>
    private static Scene_CommonMenu instance_ = null;

    public GameObject inTutorial_;

    private GameObject   ability_;
    public GameObject[]  mover_;
    private GameObject   mapUnitReplace_;
    private GameObject   commonMenuPanel_;
    /// <summary>
    /// Last game-point value written to the gacha button. Update compares it with userData_ every
    /// frame and re-labels only when the value differs.
    /// </summary>
    private uint         prevGatchaPoint_;
    /// <summary>
    /// Cached in Start and dereferenced by Update every frame, which works because Unity runs Start
    /// before the first Update.
    /// </summary>
    private _NetTask.UserData userData_;
    private Vector3      screenPos_;
    private GameContext  mGameCtx;

    public GameObject Ability {
        get {
            return this.ability_;
        }
    }
    /// <summary>
    /// Searches the scene graph for the root name GameContext keeps for the CommonMenu scene,
    /// independent of instance_. Returns null when that object is absent or has no Scene_CommonMenu
    /// component.
    /// </summary>
    public static Scene_CommonMenu find() {
        GameObject obj = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.CommonMenu]);
        return (null != obj) ? obj.GetComponent<Scene_CommonMenu>() : null;
    }

    /// <summary>
    /// Static entry for callers that hold no reference to the scene; it does nothing when the menu
    /// is not loaded.
    /// </summary>
    public static void SetVisible(bool visible) {
        Scene_CommonMenu scene = find();
        if (null != scene)
        {
            scene.setVisible(visible);
        }
    }

    public static void resetFriendButtonStatic() {
        Scene_CommonMenu scene = find();
        if (null != scene) {
            scene.resetFriendButton();
        }
    }

    /// <summary>
    /// Refreshes the club badges and also the club name on the profile panel's StatusInfo, which is
    /// skipped when the profile has none.
    /// </summary>
    public static void resetClubButtonStatic() {
        Scene_CommonMenu scene = find();
        if (null != scene) {
            scene.resetClubButton();
            StatusInfo status = scene.mover_[(int)Mover.Profile].GetComponentInChildren<StatusInfo>();
            if (null != status) {
                status.resetClubName();
            }
        }
    }

    /// <summary>
    /// Toggles the MainMenu panel and the profile's main-menu view together. When showing, it also
    /// refreshes the friend, present and club badges and the club name, so that changes made while
    /// another scene was on top appear on return.
    /// </summary>
    public void setVisible(bool visible) {
        this.mover_[(int)Mover.MainMenu].SetActive(visible);
        StatusInfo prof = mover_[(int)Mover.Profile].GetComponentInChildren<StatusInfo>();
        if (null != prof)
        {
            prof.setVisibleMainMenu(visible);
        }
        if (visible) {
            resetFriendButton();
            resetPresentBoxFlag();
            resetClubButton();
            if (null != prof) {
                prof.resetClubName();
            }
        }
    }

    /// <summary>
    /// Awake runs before this object's Start, so the static instance is already registered when
    /// Start calls findInstance. inTutorial_ must be assigned in the inspector because it is
    /// dereferenced here; it stays hidden until setInTutorial shows it.
    /// </summary>
    void Awake() {
        Scene_CommonMenu.instance_ = this;
        this.ability_              = null;
        this.mapUnitReplace_       = null;
        this.commonMenuPanel_      = null;
        this.inTutorial_.gameObject.SetActive(false);
        Noah.Instance.IsConnecting();
    }

    void OnClickFriendMessage(GameObject obj, int buttonNo) {
        Debug.Log("ONクリック");
        if (buttonNo < 0) {
            return;
        }
    }

    /// <summary>
    /// Static, and called at the end of Start. While the training tutorial is unfinished, it saves
    /// the current player ID under the cpe01 preference. Once the tutorial is finished and Noah
    /// reports a connection, it commits action_id_01 only if the stored ID equals the current
    /// player's ID. The commit therefore depends on an ID that was recorded on this device during
    /// the tutorial.
    /// </summary>
    public static void Noah_CPE()
    {
        bool isEnd = QuestMng.instance.isTrainingTutorailEnd();
        string playerId = GameContext.instance.mUserData.mUserID.ToString();
        string noahId = NoahUnity.Noah.Instance.GetNoahID();
        NoahUnity.Noah.Instance.IsConnecting();
        // User IDs below 9000 return here, before both the recording and the commit branch.
        if (GameContext.instance.mUserData.mUserID<9000)return;
        if (isEnd) 
        {
            if (!NoahUnity.Noah.Instance.IsConnecting())
            {
                return;
            }
            string cpePlayerId_01 = GameStatic.getPrefString(GameStatic.PrefKey.cpe01);
            Debug.Log(cpePlayerId_01);
            if (playerId == cpePlayerId_01)
            {
                Noah.Instance.Commit(NoahHandler.action_id_01, null);
            }
        }
        else
        {
            GameStatic.setPrefString(GameStatic.PrefKey.cpe01, playerId);
            GameStatic.savePrefs();
            string cpePlayerId_01 = GameStatic.getPrefString(GameStatic.PrefKey.cpe01);
        }
    }

    void Start() {

        // instance is this same object because Awake stored it. The Noah button field is passed by
        // ref so the helper can act on the field itself.
        Scene_CommonMenu instance = Scene_CommonMenu.findInstance();
        // Noahボタンを削除
        ObjectUtil.destroyGameObject(ref instance.mainMenuATProgress_.noahButton_);

        ClubBBSView.reset(false);

        this.screenPos_ = Vector3.zero;
        this.screenPos_.x = 900.0f;
        this.screenPos_.y = 100.0f;

        // Every EZScreenPlacement under this scene is given the shared GUI camera, so
        // screen-anchored widgets are positioned against that camera.
        EZScreenPlacement[] placements = base.transform.GetComponentsInChildren<EZScreenPlacement>();
        foreach (EZScreenPlacement placement in placements) {
            placement.RenderCamera = GameContext.instance.mGUICamera;
        }

        // Most handlers load another scene additively, which keeps this menu loaded underneath.
        this.buttonHorseList_.SetValueChangedDelegate(OnClickHorseInfo);
        this.buttonClub_.SetValueChangedDelegate(onClickClub);
        this.buttonFriendList_.SetValueChangedDelegate(OnClickFriendInfo);
        this.buttonShop_.SetValueChangedDelegate(OnClickShopButton);
        this.buttonGatcha_.SetValueChangedDelegate(OnClickGatchaButton);
        this.buttonTrainUp_.SetValueChangedDelegate(OnClickTrainUpButton);
        buttonNoah_.SetValueChangedDelegate(onClickButtonNOAH);
        this.buttonMenuPanel_.SetValueChangedDelegate(OnClickMenuPanel);
        // The data-match button stays hidden during the training tutorial. Afterwards it opens
        // deck entry only when the server flag is OPEN_NOW, the owners flag is set and the local
        // open flag is true. With OPENDATA_CLOSE the button is still shown but leads to the
        // ranking scene, and any other state hides it.
        if (!QuestMng.instance.isTrainingTutorailEnd())
        {
            this.buttonVsDataMode_.gameObject.SetActive(false);
        }
        else
        {
              if ((GameContext.instance.mUserData.mDatamatchAvailable == (int)VSDATA_OPENFLAG.OPEN_NOW) && GameStatic.getOwnersFlag() && GameStatic.instance.vsDataParam.getOpenVsData())
              {

                  this.buttonVsDataMode_.gameObject.SetActive(true);
                  this.buttonVsDataMode_.SetValueChangedDelegate(OnClickVsDataModeButton);
                  setVsDataButtonText();
              }
              else
              {
                  if (GameContext.instance.mUserData.mDatamatchAvailable == (int)VSDATA_OPENFLAG.OPENDATA_CLOSE)
                  {
                      this.buttonVsDataMode_.gameObject.SetActive(true);
                      this.buttonVsDataMode_.SetValueChangedDelegate(OnClockVsDataCloseModeButton);
                      setVsDataButtonText();
                  }
                  else
                  {
                      this.buttonVsDataMode_.gameObject.SetActive(false);
                  }
              
              }
        }
        // One system click sound is shared by the menu buttons. The data-match button gets its own
        // sound only in the OPEN_NOW-with-owners case, and only when the audio database returns
        // one.
        AudioDB          db    = GameContext.instance.mAudioDB;
        AudioSource view = db.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
        this.buttonHorseList_.soundOnClick	  = view;
        this.buttonClub_.soundOnClick = view;
        this.buttonFriendList_.soundOnClick   = view;
        this.buttonShop_.soundOnClick         = view;
        this.buttonGatcha_.soundOnClick       = view;
        this.buttonMenuPanel_.soundOnClick	  = view;
        this.buttonTrainUp_.soundOnClick 	  = view;
        this.buttonHorseList_.soundOnClick = view;
        if ((GameContext.instance.mUserData.mDatamatchAvailable == (int)VSDATA_OPENFLAG.OPEN_NOW) && GameStatic.getOwnersFlag())
        {
            AudioSource vsControlerSpeaker = db.get(AudioDB.Category.vsData, (int)AudioDB.VsData.winOPEN);
            if (vsControlerSpeaker != null){
                this.buttonVsDataMode_.soundOnClick	= vsControlerSpeaker;
            }
        }
        // 馬の最大数を更新する
        resetMaxStalls();
        resetFriendButton();
        resetPresentBoxFlag();
        resetClubButton();
        // userData_ and prevGatchaPoint_ are set from the same value, so the first Update sees no
        // change; resetGatchaPoint then writes the initial label.
        this.userData_ = GameContext.instance.mUserData;
        this.prevGatchaPoint_ = userData_.mGamePoint.mGP;
        resetGatchaPoint();

        // 馬のリストを更新する
        RebuildHorseButtons();
        createMenuPanel();
        // The VS win-streak badge takes priority, and the time-bonus check runs only while
        // winCount is still 0, so at most one bonus badge is added. Example: an active VS bonus
        // with 3 wins shows the VS badge and leaves winCount at 3, which skips the time-bonus
        // branch. With the VS bonus inactive, winCount stays 0 and an active time bonus with a
        // positive count shows the time badge instead.
        int winCount = 0;
        if (WinningStreak.isVSBonus())
        {
            winCount = GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount);
            if (0 < winCount)
            {
                // Parented under the player status object and then placed at a fixed local offset.
                GameObject bonus = (GameObject)GameObject.Instantiate(this.mainVSBonusPrefab_);
                bonus.transform.parent = playerStatus_.transform;
                Vector3 pos = bonus.transform.localPosition;
                pos.z = -2.2f;
                pos.x = -313.5f;
                pos.y = -5.27f;
                bonus.transform.localPosition = pos;
            }
        }
        bool isTimeBonus = TimeBonus.isTimeBonus();
        if (winCount <= 0 && isTimeBonus)
        {
            winCount = GameStatic.getWinCount(GameStatic.PrefKey.WinCount);
            if (0 < winCount)
            {
                GameObject bonus = (GameObject)GameObject.Instantiate(this.mainTimeBonusPrefab_);
                bonus.transform.parent = playerStatus_.transform;
                Vector3 pos = bonus.transform.localPosition;
                pos.z = -2.2f;
                pos.x = -313.5f;
                pos.y = -5.27f;
                bonus.transform.localPosition = pos;
            }
        }

        // Only touched when QuestMng exists; otherwise inTutorial_ stays hidden, as Awake left it.
        if (QuestMng.exist())
        {
            setInTutorial(!QuestMng.instance.isTrainingTutorailEnd());
        }
        Noah_CPE();
    }

    // 1秒 = 1カウントとして処理します
    private float count_ = 0.0f;
    /// <summary>
    /// Length of one tick in seconds; Update runs the badge and countdown refreshes once per tick.
    /// </summary>
    private const float UpdateTime = 1.0f;
    /// <summary>
    /// On each tick setSpecialGift runs first, because its return value tells setDocEvent which
    /// gift panel to show. The countdown refresh runs only after setVsDataButtonText has turned
    /// nextVsDataRaceTimeCalc_Flag on.
    /// </summary>
    void Update() {
        this.count_ += Time.deltaTime;
        // One second is subtracted rather than the counter being reset, so leftover time carries
        // into the next tick. Example: 0.98 plus a 0.05 frame gives 1.03, which ticks and leaves
        // 0.03.
        if (this.count_ > UpdateTime) {
            this.count_ -= UpdateTime;

            bool t = setSpecialGift();
            setDocEvent(t);

            if (nextVsDataRaceTimeCalc_Flag) setNextVsDataRaceTime();
        }
        // Checked every frame rather than on the tick, so the gacha label changes in the same
        // frame the point value does.
        if (prevGatchaPoint_ != userData_.mGamePoint.mGP) {
            prevGatchaPoint_ = userData_.mGamePoint.mGP;
            resetGatchaPoint();
        }
    }

    /// <summary>
    /// Shows the limit from GameContext rather than MaxStalls, formatted as "/N" after the horse
    /// count; for example, 99 gives "/99".
    /// </summary>
    public void resetMaxStalls()
    {
        int maxHorses = GameContext.instance.getMaxActiveHorses();
        textHorseMax_.Text = string.Format("/{0}", maxHorses);
    }

    void OnDestroy() {
        Scene_CommonMenu.instance_ = null;
    }

    /// <summary>
    /// Created once in Start, parented under this scene at a fixed position, given a back-reference
    /// through set(this) and then hidden. OnClickMenuPanel only re-activates this instance.
    /// </summary>
    private void createMenuPanel() {
        commonMenuPanel_       = (GameObject)GameObject.Instantiate(commonMenuPanelPrefab_);
        commonMenuPanel_.transform.parent   = base.transform;
        commonMenuPanel_.transform.position = new Vector3(0.0f, 1.0f ,-8.0f);
        commonMenuPanel_.GetComponent<CommonMenuPanel>()
                                .set(this);
        commonMenuPanel_.SetActive(false);
    }

    /// <summary>
    /// Shows the panel and slides the regular panels out; setMoveIn is the matching call that
    /// slides them back.
    /// </summary>
    void OnClickMenuPanel(IUIObject obj) {
        commonMenuPanel_.SetActive( true );
        setMoveOut();
    }


    /// <summary>
    /// Records the current horse as the last selected one, both in GameContext and in the saved
    /// preferences, so that updateLoad can scroll back to it; with no current horse the previous
    /// selection is kept. It then spawns the training unit, hooks finishHorseAction as its finish
    /// callback, and slides the menu out using HorseAction in place of Bottom.
    /// </summary>
    public void startHorseAction(Vector3 initPos) {
        // 選択馬更新
        GameContext context = GameContext.instance;
        _NetTask.HorseData currHorse = context.CurrentHorse;
        if (null != currHorse) {
            context.lastSelectedHorse_ = currHorse.mUniqueID;
            GameStatic.setLastSelectedHorse(context.lastSelectedHorse_);
        }
        // 選択馬育成アクションシーン起動
        GameObject train = (GameObject)GameObject.Instantiate(this.mapUnitTrainingPrefab_);
        train.transform.localPosition = Vector3.zero;
        train.GetComponent<MapUnitTrainingScript>().onFinishDelegate 
                          = new MapUnitTrainingScript.OnFinishDelegate(finishHorseAction);
        train.GetComponent<MapUnitTrainingScript>().setHorseCard(initPos);

        setMoveOutHorseAction();
    }

    /// <summary>
    /// Slides back the same panel set that startHorseAction moved out.
    /// </summary>
    public void finishHorseAction() {
        setMoveInHorseAction();
    }

    /**
     * 馬のリストを更新します。
     */
    public void RebuildHorseButtons() {
        // Guarded by instance_, so nothing happens before Awake or after destruction.
        // StopAllCoroutines cancels a load still in progress that would keep adding cards to the
        // cleared list, but it also stops any other coroutine on this component, such as a running
        // GetDatamatchDeckPacket.
        if ( null != Scene_CommonMenu.instance_ ) {
            this.StopAllCoroutines();
            this.m_HorseScroll.ClearList(true);
            this.StartCoroutine( updateLoad() );
        }
    }

    /**
     * 馬の育成コメント表示を更新します。
     */
    public void ResetHorseButtonConfidence()
    {
        // Inactive items are switched on just long enough to be refreshed and are then switched
        // off again, so hidden cards are updated the same way visible ones are while keeping their
        // hidden state.
        for (int i = 0; i < m_HorseScroll.Count; i++)
        {
            var item = m_HorseScroll.GetItem(i);
            if(item.gameObject.activeSelf)
            {
                var horseButton = item.gameObject.GetComponent<HorseButtonUI2>();
                horseButton.resetConfidence();
            }
            else
            {
               item.gameObject.SetActive(true);
               var horseButton = item.gameObject.GetComponent<HorseButtonUI2>();
               horseButton.resetConfidence();
               item.gameObject.SetActive(false);
            }
        }
    }

    /**
     * 指定IDの馬の仕上げをロック状態にします。
     */
    public void resetHorseGrowLock(ulong id) {
        // Stops at the first card with a matching unique ID and skips items that have no
        // HorseButtonUI2. Nothing happens when no card matches, for example while updateLoad is
        // still filling the list.
        for (int i = 0; i < m_HorseScroll.Count; ++i) {
            HorseButtonUI2 button;
            button = m_HorseScroll.GetItem( i ).gameObject.GetComponent<HorseButtonUI2>();
            if ((null != button) && (button.mHorseData.mUniqueID == id)) {
                button.resetGrowLock();
                break;
            }
        }
    }

    /**
     * 指定IDの馬の仕上げを終わっている状態にします。
     */
    public void resetHorseGrowStatus(ulong id) {
        // Same search as resetHorseGrowLock, but it assumes every list item carries a
        // HorseButtonUI2.
        for (int i = 0; i < m_HorseScroll.Count; ++i) {
            HorseButtonUI2 button;
            button = m_HorseScroll.GetItem( i ).gameObject.GetComponent<HorseButtonUI2>();
            if (button.mHorseData.mUniqueID == id) {
                button.endGrowHorse();
                break;
            }
        }
    }

    public static Scene_CommonMenu findInstance() {
        return Scene_CommonMenu.instance_;
    }

    /// <summary>
    /// Writes the raw game-point number as the gacha button label; Update calls this whenever the
    /// value changes.
    /// </summary>
    public void resetGatchaPoint() {
        this.buttonGatcha_.Text = userData_.mGamePoint.mGP.ToString();
    }

    /// <summary>
    /// Coroutine started by RebuildHorseButtons. It waits a frame, wraps the user's horses in
    /// Listing.ActiveHorse, shows their count, and copies them into an array in getNext order for
    /// the active order log to reorder. After another frame it instantiates one card per horse and
    /// yields after each, spreading a long list over several frames, then scrolls to the last
    /// selected horse if that horse is listed.
    /// </summary>
    private IEnumerator updateLoad() {
        yield return 0;

        _NetTask.UserData userData = GameContext.instance.mUserData;
        // 馬リストを操作できるA側に変換する
        var horses = new Listing.ActiveHorse(userData.mHorseData);

        textHorseNum_.Text = horses.Count.ToString();

        // リストを並び順要素のデータに変換する
        int count = horses.Count;
        // The array is sized from horses.Count, so getNext must return exactly that many entries
        // before it returns null.
        _NetTask.HorseData[] horseToSort = new _NetTask.HorseData[count];
        uint idx = 0;
        _NetTask.HorseData data; 
        for (data = horses.getNext(); null != data; data = horses.getNext()) {
            horseToSort[idx] = data;
            ++idx;
        }
        // 現在の馬の並び順を取得する
        OrderLog order = GameContext.instance.mActiveOrderLog;
        _NetTask.HorseData[] ret = order.order(horseToSort, count);

		yield return 0;

        // 最後に選択した馬の一覧でのIndexを求める(無ければ-1のまま)
        ulong lastSelectedHorse = GameContext.instance.lastSelectedHorse_;
        // Stays -1 when the last selected horse has no card, which skips the scroll. Example: with
        // ordered cards A, B, C and B last selected, the loop sets it to 1, and the list jumps to
        // index 1 with a 0.0 scroll time.
        int   lastSelectedHorsePos = -1;

        for (int i = 0; i < ret.Length; ++i) {
            _NetTask.HorseData horse = ret[i];
            GameObject newobj = (GameObject)GameObject.Instantiate(this.horseCardPrefab_);
            HorseButtonUI2 buttonUI = newobj.GetComponent<HorseButtonUI2>();
            Texture2D texBase = IconTextureLoader.loadHorseBase(horse.mFurColor);
            Texture2D texMark = IconTextureLoader.loadHorseMark(horse.mFaceMarking);
            buttonUI.setup(horse, this, texBase, texMark);
            m_HorseScroll.AddItem(newobj);
            // The slider size is recomputed after each added card, so scrolling works while cards
            // are still arriving, and once more after the loop.
            this.m_HorseScroll.GetComponent<CustomSlider>().setSliderSize();
	        if (horse.mUniqueID == lastSelectedHorse) {
		        lastSelectedHorsePos = i;
	        }
            yield return 0;
        }
        this.m_HorseScroll.GetComponent<CustomSlider>().setSliderSize();
        if (0 <= lastSelectedHorsePos) {
	        this.m_HorseScroll.ScrollToItem(lastSelectedHorsePos, 0.0f);
        }
    }

    /// <summary>
    /// Ignored while a tutorial is being invoked. Before the horse info scene loads,
    /// RebuildHorseButtons is registered as its close callback so the list is rebuilt on return,
    /// and the current cards are cleared.
    /// </summary>
    public void OnClickHorseInfo(IUIObject obj) {
        /*** ポーズ機能無効化対応 ***/
        if(QuestMng.exist())
        {
            if(QuestMng.instance.isInvokeTutorial()) {
		        return;
	        }
	    }
        GameContext.instance.sendMessage(GameContext.MessageID.CloseCallback, new ObjectUtil.OnFinishDelegate(RebuildHorseButtons));
        GameContext.loadSceneAdditive(GameContext.Scene.InfoHorse);
        m_HorseScroll.ClearList(true);
    }

    private void onClickClub(IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.Club);
    }

    public void OnClickFriendInfo(IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.InfoFriend);
    }

    /// <summary>
    /// Only one replace unit is created at a time; a second call returns while the field is set.
    /// endMapUnitReplace clears the field, slides the menu back in and restores the main camera
    /// mode, and another replace can start only after it has run.
    /// </summary>
    public void startMapUnitReplace() {
        if (mapUnitReplace_ != null) {
            return;
        }
        mapUnitReplace_ = (GameObject)GameObject.Instantiate(mapUnitReplacePrefab_);
    }
    public void endMapUnitReplace() {
        mapUnitReplace_ = null;
        setMoveIn();
        MainMenuCamera.SetCameraMode(MainMenuCamera.CameraMode.Main);
    }
    /// <summary>
    /// Each move call hands MainMenuMover the three shared panels plus either Bottom, used for the
    /// menu panel and map replace, or HorseAction, used for horse training. In and Out calls are
    /// paired with the same set so that the panels moved out are the ones moved back.
    /// </summary>
    public void setMoveOut() {
        MainMenuMover.createInstace(base.gameObject, MainMenuMover.Mode.Out,
                mover_[(int)Mover.Menu], mover_[(int)Mover.MainMenu],
                mover_[(int)Mover.Profile], mover_[(int)Mover.Bottom]);
    }
    public void setMoveIn() {
        MainMenuMover.createInstace(base.gameObject, MainMenuMover.Mode.In,
                mover_[(int)Mover.Menu], mover_[(int)Mover.MainMenu],
                mover_[(int)Mover.Profile], mover_[(int)Mover.Bottom]);
    }

    public void setMoveOutHorseAction() {
        MainMenuMover.createInstace(base.gameObject, MainMenuMover.Mode.Out,
                mover_[(int)Mover.Menu], mover_[(int)Mover.MainMenu],
                mover_[(int)Mover.Profile], mover_[(int)Mover.HorseAction]);
    }
    public void setMoveInHorseAction() {
        MainMenuMover.createInstace(base.gameObject, MainMenuMover.Mode.In,
                mover_[(int)Mover.Menu], mover_[(int)Mover.MainMenu],
                mover_[(int)Mover.Profile], mover_[(int)Mover.HorseAction]);
    }

    /// <summary>
    /// Toggles the Bottom panel directly, without going through MainMenuMover.
    /// </summary>
    public void showBottom(bool enable) {
        this.mover_[(int)Mover.Bottom].SetActive(enable);
    }

    private void OnClickShopButton(IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.Shop);
    }
    private void OnClickGatchaButton(IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
    }
    /// <summary>
    /// Only starts the deck request; the scene change happens inside the coroutine once the reply
    /// arrives.
    /// </summary>
    private void OnClickVsDataModeButton(IUIObject obj)
    {
        this.StartCoroutine(GetDatamatchDeckPacket());
    }
    /// <summary>
    /// Stores the ranking URL in the shared vsDataParam before switching to the Ranking scene.
    /// </summary>
    private void OnClockVsDataCloseModeButton(IUIObject obj)
    {
        GameStatic.instance.vsDataParam.MUrl = VSDATA_URL_PARENT_SCENE.RANKING_URL;
        GameContext.instance.ChangeScene(GameContext.Scene.Ranking);
        return;
    }

    private void OnClickTrainUpButton(IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.TrainingBoost);
    }

    /** アプリ内通知ボタン表示更新 **/
    public void resetFriendButton()
    {
        // cnt starts at the Bravo message count and adds one for each header whose type is a
        // friend request, so the badge shows when either source is non-zero. Example: 0 Bravo
        // messages and 2 friend-request headers give a cnt of 2, and the badge is shown. Nothing
        // changes when GameContext does not exist.
        if (GameContext.Exists())
        {
            // メッセージを持っているかどうかを判定する
            bool hasMessage = false;
            _NetTask.UserData userData = GameContext.instance.mUserData;

            uint cnt = userData.mBravoInfo.mMsgNum;
            foreach (_NetTask.MessageHeader header in userData.mMessageHeaders)
            {
                if (header.mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND)
                {
                    cnt++;
                }
            }
            hasMessage = ((cnt > 0) || (userData.mBravoInfo.mMsgNum != 0));

            hasFriendRequestFlag_.SetActive(hasMessage);
        }
    }

    /// <summary>
    /// Sends the deck request and polls the task once per frame until it reports STAT_DONE. It then
    /// stores each deck in vsDataParam.MDeck keyed by deck ID, replacing any existing entry. It
    /// also copies the reset count, entry info, entry status and locked horse IDs, clears the
    /// current horse, and chooses the next scene. Setting testTask to null after Term ends the
    /// loop, so the reply is processed once.
    /// </summary>
    private IEnumerator GetDatamatchDeckPacket()
    {
        GameStatic mGameStc = GameStatic.instance;

        _NetTask.GetDatamatchDeckReqPacket req = new _NetTask.GetDatamatchDeckReqPacket();
        req.mUserID = GameContext.instance.mUserData.mUserID;
        var testTask = new _NetTask.TaskBase(req);


        while (null != testTask)
        {
            testTask.Proc();

            _NetTask.TaskBase.TASK_STAT task_status = testTask.GetStat();
            if (task_status != _NetTask.TaskBase.TASK_STAT.STAT_DONE)
            {
                yield return null;
                continue;
            }

            _NetTask.GetDatamatchDeckRepPacket result = testTask.GetResult() as _NetTask.GetDatamatchDeckRepPacket;
            Debug.Log("GetDatamatchDeckRepPacket mServerResult: " + result.mServerResult.reply_code);

            bool entryFg = false;

            GameContext mGameCtx = GameContext.instance;
            // Entry lists are cleared here only when decks came back; they are cleared again
            // unconditionally below, before the new entry data is added.
            if (result.mDeck.Length != 0)
            {
                mGameStc.vsDataParam.MMatchEntry.Clear();
                mGameStc.vsDataParam.MMatchEntryStatus.Clear();
            }
            for (int j = 0; j < result.mDeck.Length; j++)
            {
                VsDataParam.DeckData deck =  new VsDataParam.DeckData();
                deck.mMatchDeck = result.mDeck[j];

                Debug.Log("deck.mMatchDeck.mDMatchDeckID =" + deck.mMatchDeck.mDMatchDeckID);

                if (mGameStc.vsDataParam.MDeck.ContainsKey((int)deck.mMatchDeck.mDMatchDeckID))
                {
                    mGameStc.vsDataParam.MDeck[(int)deck.mMatchDeck.mDMatchDeckID] = deck;
                }
                else
                {
                    mGameStc.vsDataParam.MDeck.Add((int)deck.mMatchDeck.mDMatchDeckID, deck);
                }

                // Any deck with a non-zero ID counts as an entry, so an empty deck array leaves
                // entryFg false.
                if (deck.mMatchDeck.mDMatchDeckID != 0)
                {
                    entryFg = true;
                }
            }

            mGameStc.vsDataParam.DeckResetCount = result.mDeckResetCount;
            Debug.Log("mGameStc.vsDataParam.DeckResetCount =" + mGameStc.vsDataParam.DeckResetCount);

            mGameStc.vsDataParam.MMatchEntry.Clear();
            mGameStc.vsDataParam.MMatchEntryStatus.Clear();
            mGameStc.vsDataParam.MMatchEntry.AddRange(result.mEntryInfo);
            mGameStc.vsDataParam.MMatchEntryStatus.AddRange(result.mEntryStatus);

            if (result.mLockedHorseIDLen != 0) {
                foreach(var n in result.mLockedHorseID){
                    Debug.Log("result.mLockedHorseID=" + n.mHorseID);
                }
            }
            Debug.Log("mLockedHorseIDLen=" + result.mLockedHorseIDLen);
            mGameStc.vsDataParam.MLockedHorseIDList.Clear();
            mGameStc.vsDataParam.MLockedHorseIDList.AddRange(result.mLockedHorseID);
            if (GameContext.instance.mCurrHorseData != null)
            {
                GameContext.instance.mCurrHorseData = null;
            }

            Debug.Log("entryFg = " + entryFg);

            // The choice only varies on a weekday block. With an entry, VsSelect needs both a
            // non-zero entered horse count and a next race; otherwise VsChoice is used. Without an
            // entry, VsHorseEntry is used when a next race exists, otherwise VsChoice. On any
            // other day VsChoice is used. nextRaceFlag reflects the most recent countdown tick.
            int entryHorseNum = 0;
            if (VSDATA_TODAY == WEEKDAY) {
                if (entryFg == true)
                {
                    entryHorseNum = mGameStc.vsDataParam.getEntryHorseNum();
                    if (entryHorseNum == 0)
                    {
                        mGameCtx.ChangeScene(GameContext.Scene.VsChoice);
                    }
                    else if (nextRaceFlag == true)
                    {
                        mGameCtx.ChangeScene(GameContext.Scene.VsSelect);
                    }
                    else
                    {
                        mGameCtx.ChangeScene(GameContext.Scene.VsChoice);
                    }
                }
                else
                {
                    if (nextRaceFlag == true)
                    {
                        mGameCtx.ChangeScene(GameContext.Scene.VsHorseEntry);
                    }
                    else
                    {
                        mGameCtx.ChangeScene(GameContext.Scene.VsChoice);
                    }
                }
            }
	        else {
		        mGameCtx.ChangeScene(GameContext.Scene.VsChoice);
	        }
            testTask.Term();
            testTask = null;
        }

        yield return null;
    }

    /// <summary>
    /// Block type codes compared with DMatchBlock.mBlockType; VSDATA_TODAY holds one of them and
    /// starts at CLOSE.
    /// </summary>
    private const int	CLOSE		= 0;
    private const int	WEEKDAY		= 1;
    private const int	SATURDAY2	= 2;
    private const int 	SATURDAY	= 3;
    private const int 	SUNDAY		= 4;

    /// <summary>
    /// Set by setVsDataButtonText; only the WEEKDAY value changes the scene choice in
    /// GetDatamatchDeckPacket.
    /// </summary>
    int						VSDATA_TODAY = CLOSE;
    private FlashingSprite	flash_;
    /// <summary>
    /// nextRaceFlag is true while a race with open entry exists; nextVsDataRaceTimeCalc_Flag turns
    /// the once-per-second countdown on in Update.
    /// </summary>
    private bool 			nextRaceFlag;
    private bool			nextVsDataRaceTimeCalc_Flag;
    /// <summary>
    /// Holds the weekday GROUP1 programs collected by setVsDataButtonText; raceProgramGroupe_1 is
    /// their array copy, sorted by race time for checkNextRace.
    /// </summary>
    private List<_NetTask.DMatchProgram> raceProgramGroupe_0 = new List<_NetTask.DMatchProgram>();
    private _NetTask.DMatchProgram[] raceProgramGroupe_1;

    /// <summary>
    /// プレゼント受け取りボタン表示更新
    /// </summary>
    public void resetPresentBoxFlag()
    {
        // The badge shows for any non-zero present count.
        var userData = GameContext.instance.mUserData;
        // プレゼントボックスにプレゼントを持っているかどうかを判定する
        bool hasMessage = (userData.mPresentBoxNum != 0);
        hasPresentBoxFlag_.SetActive(hasMessage);
    }


    // 所属クラブの状況により、クラブボタンの表示を切り替える。
    // このメソッドを呼ぶ前に、サーバから必要な情報を取得しておくこと。
    private void resetClubButton()
    {
        GameContext context = GameContext.instance;
        var userData = context.mUserData;
        _NetTask.CLUB_ROLL clubRoll = userData.mClubRoll;
        // For a leader or member, the no-club and pending badges are hidden, the league result
        // badge follows ClubMain's update check, and the request count appears only for a leader
        // with a positive count. A pending member request shows only the pending badge, and any
        // other role shows only the no-club badge.
        switch (clubRoll)
        {
            case _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER:
            case _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER:
                clubNoClub_.SetActive(false);
                clubInRequest_.SetActive(false);
                // リーグの結果発表がなければきれいなアイコン、
                // あれば結果アイコン。
                bool leagueInfoUpdated = ClubMain.isLeagueInfoUpdated(context);
                clubLeagueResult_.SetActive(leagueInfoUpdated);

                if (clubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
                    // 申請中ユーザー人数。
                    if (userData.mClubInfo.mReqUserNum <= 0) {
                        clubNumRequests_.SetActive(false);
                    }
                    else {
                        clubNumRequests_.SetActive(true);
                        SpriteText st = clubNumRequests_.GetComponentInChildren<SpriteText>();
                        if (st) {
                            st.Text = ClubMain.getRequestUserNumString(userData.mClubInfo.mReqUserNum);
                        }
                    }
                }
                else {
                    clubNumRequests_.SetActive(false);
                }
            break;

            case _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER_REQ:
                clubNoClub_.SetActive(false);
                clubInRequest_.SetActive(true);
                clubLeagueResult_.SetActive(false);
                clubNumRequests_.SetActive(false);
            break;

            default:
                clubNoClub_.SetActive(true);
                clubInRequest_.SetActive(false);
                clubLeagueResult_.SetActive(false);
                clubNumRequests_.SetActive(false);
            break;
        }
    }
    /// <summary>
    /// ゲーム初心者状態かどうかをシーンに伝えます。
    /// 初心者状態のときはいくつかの機能のボタンがオフになります。
    /// </summary>
    /// <param name="enable">true ならゲーム初心者状態を示します。</param>
    public static void setInTutorial(bool enable)
    {
        // With enable true and the object still referenced, the object is shown; otherwise it is
        // handed to ObjectUtil for destruction. A later call with true shows it only while the
        // field still compares as non-null.
        if (null != instance_)
        {
            if (enable && null !=instance_.inTutorial_)
            {
                instance_.inTutorial_.gameObject.SetActive(true);
            }
            else
            {
                ObjectUtil.destroyGameObject(ref instance_.inTutorial_);
            }
        }
    }

    /// <summary>
    /// 馬リソースを初期値から読み直します。
    /// </summary>
    public static void reloadHorses() {
        // Uses instance_, so it does nothing when the menu scene is not alive.
        Scene_CommonMenu scene = Scene_CommonMenu.findInstance();
        if (null != scene) {
            scene.RebuildHorseButtons();
        }
    }

    /// <summary>
    /// Opens the Noah widget in portrait, using the game user ID as a string for the Noah user ID.
    /// </summary>
    public static void onClickButtonNoahWidget(IUIObject obj) {
        string noahId = GameContext.instance.mUserData.mUserID.ToString();
        Noah.Instance.Widget(
            noahId,
            Noah.Orientation.Portrait,
            null
        );
    }

    /// <summary>
    /// Wired to buttonNoah_ in Start; opens the Noah offer view in landscape with the game user ID.
    /// </summary>
    public static void onClickButtonNOAH(IUIObject obj) {
        string noahId = GameContext.instance.mUserData.mUserID.ToString();
        Noah.Instance.Offer(
            noahId,
            Noah.Orientation.Landscape,
            null
        );
    }

    /// <summary>
    /// Reads "result", parses it as an int and maps it with Noah.ConvertResultState; only
    /// OutOfCycle has an effect, setting the static reconnect flag. A missing key makes ToString
    /// throw, and a non-numeric value makes int.Parse throw.
    /// </summary>
    private void ConnectCallBack(Hashtable hashTable) {
        if (hashTable == null) {
            return;
        }
        var result = hashTable["result"].ToString();
        // レスポンス結果によって任意の処理を実行
        switch (Noah.ConvertResultState(int.Parse(result))) {
        case Noah.ResultState.Success:
            break;
        case Noah.ResultState.Frequency:
            break;
        case Noah.ResultState.OutOfCycle:
            reconnect = true;
            break;
        }

        //以下デバッグ用に変数吐き出し
        string logMsg = "OnConnect\n" + Noah.ConvertResultState(int.Parse(result));
    }

    /// <summary>
    /// Parses "result" the same way as ConnectCallBack, but no result state changes any state here.
    /// </summary>
    private void GUIDCallBack(Hashtable hashTable) {
        if (hashTable == null) {
            return;
        }
        var result = hashTable["result"].ToString();
        // レスポンス結果によって任意の処理を実行
        switch (Noah.ConvertResultState(int.Parse(result))) {
        case Noah.ResultState.Success:
            break;
        case Noah.ResultState.Frequency:
            break;
        case Noah.ResultState.OutOfCycle:
            break;
        }

        //以下デバッグ用に変数吐き出し
        string logMsg = "OnGUID\n" + Noah.ConvertResultState(int.Parse(result));
    }

    /// <summary>
    /// Static, so its value outlives this scene; ConnectCallBack sets it to true on OutOfCycle.
    /// </summary>
    public static bool reconnect = false;

    /// <summary>
    /// Reads both "result" and "action_id", so both keys must be present; no branch of the switch
    /// changes state.
    /// </summary>
    private void CommitCallBack(Hashtable hashTable) {
        if (hashTable == null) {
            return;
        }
        string result = hashTable["result"].ToString();
        string actionID = hashTable["action_id"].ToString();
        
        
        //判定
        switch (Noah.ConvertResultState(int.Parse(result)))
        {
            case Noah.ResultState.Success:
                break;
            case Noah.ResultState.Frequency:
                break;
            case Noah.ResultState.OutOfCycle:
                break;
            case Noah.ResultState.NSAServerError:
                break;
            default://未取得
                break;
        }

        //ログ表示
        string logMsg = "OnCommit\n" + Noah.ConvertResultState(int.Parse(result));
        logMsg += "\n" + actionID;
    }

    /// <summary>
    /// Every branch of the loop breaks, so only the first block decides. WEEKDAY collects and sorts
    /// the GROUP1 programs, fills the countdown and turns the tick on. SUNDAY shows the finals
    /// label, CLOSE shows the results label, and any other type is treated as SATURDAY. With no
    /// blocks, nothing is labelled. Under OPENDATA_CLOSE only the results label is shown.
    /// </summary>
    private void setVsDataButtonText() {
        if (GameContext.instance.mUserData.mDatamatchAvailable != (int)VSDATA_OPENFLAG.OPENDATA_CLOSE) {
			vsDataFlash_.flash = false;
		    // BlockTypeを基に表示
		    for (int i = 0; i < GameStatic.instance.vsDataParam.MBlock.Count; i++) {

			    _NetTask.DMatchBlock block = GameStatic.instance.vsDataParam.MBlock[i];
			    if (block.mBlockType == WEEKDAY) {

				    VSDATA_TODAY = WEEKDAY;
				    flash_ = textVsDataButton1_.gameObject.GetComponent<FlashingSprite>();

				    for(int j=0; j < GameStatic.instance.vsDataParam.MProgram.Count; j++){
					    _NetTask.DMatchProgram program = GameStatic.instance.vsDataParam.MProgram[j];
					    if (program.mGroup == (int)VSDATA_RACE_GROUP.GROUP1) {
						    this.raceProgramGroupe_0.Add(program);
					    }
				    }
				    this.raceProgramGroupe_1 = this.raceProgramGroupe_0.ToArray();
				    
				    // Sorted ascending by mRaceTime, so checkNextRace meets the earliest race
				    // first.
				    Array.Sort(this.raceProgramGroupe_1, CompareByUnixTime);

				    setNextVsDataRaceTime();
				    nextVsDataRaceTimeCalc_Flag = true;
				    break;
			    }
                if (block.mBlockType == SUNDAY) {

				    VSDATA_TODAY = SUNDAY;
                    Debug.Log("TIME=SUNDAY");
                    textVsDataButton1_.Text = "決勝戦開催";
                    textVsDataButton2_.gameObject.SetActive(false);
				    nextVsDataRaceTimeCalc_Flag = false;

				    break;
			    }
			    else if(block.mBlockType == CLOSE){

				    textVsDataButton1_.Text = "結果発表中";
				    textVsDataButton2_.gameObject.SetActive(false);
				    nextVsDataRaceTimeCalc_Flag = false;
				    break;
			    }
			    else {
				    VSDATA_TODAY = SATURDAY;
                    Debug.Log("TIME=ELSE");
                    textVsDataButton1_.Text = "敗者復活/準決勝開催";
                    textVsDataButton2_.gameObject.SetActive(false);
				    nextVsDataRaceTimeCalc_Flag = false;
				    break;
			    }
		    }
        }
        else if (GameContext.instance.mUserData.mDatamatchAvailable == (int)VSDATA_OPENFLAG.OPENDATA_CLOSE){
            
            textVsDataButton1_.Text = "結果発表中";
		    textVsDataButton2_.gameObject.SetActive(false);
		    nextVsDataRaceTimeCalc_Flag = false;
        }
	}


    /// <summary>
    /// Orders programs by race time, earlier first, using the sign of the difference. Example:
    /// times 1000 and 1600 give -600, so x sorts before y.
    /// </summary>
    public static int CompareByUnixTime( _NetTask.DMatchProgram  x, _NetTask.DMatchProgram  y){
			return (int)x.mRaceTime - (int)y.mRaceTime;
	}

    /// <summary>
    /// Returns the first program in sorted order whose race time and entry deadline are both after
    /// localNow. When none qualifies it returns a freshly constructed program, which
    /// setNextVsDataRaceTime recognises by an mDMatchProgramID of 0.
    /// </summary>
    private _NetTask.DMatchProgram checkNextRace(DateTime localNow){
        _NetTask.DMatchProgram morekunToRaceProgram = new _NetTask.DMatchProgram();
        bool nextRaceExsit = false;
        for (int i = 0; i < raceProgramGroupe_1.Length; i++){
            morekunToRaceProgram = raceProgramGroupe_1[i];
            DateTime raceTime = DOCMTimeUtil.fromUTC(morekunToRaceProgram.mRaceTime);
            DateTime entryTime = DOCMTimeUtil.fromUTC(morekunToRaceProgram.mEntryTwrd);
            if (localNow < DOCMTimeUtil.fromUTC(morekunToRaceProgram.mRaceTime) && localNow < DOCMTimeUtil.fromUTC(morekunToRaceProgram.mEntryTwrd))
            {
                nextRaceExsit = true;
                break;
            }
        }
        if(nextRaceExsit == false)
        {
            _NetTask.DMatchProgram dmp = new _NetTask.DMatchProgram();
            morekunToRaceProgram = dmp;
        }
        return morekunToRaceProgram;
    }

    /// <summary>
    /// With no upcoming race it clears nextRaceFlag and shows the results label. Otherwise it sets
    /// the flag, flashes the button from five minutes before the entry deadline, and shows the race
    /// time and the time left until the deadline. Example: a deadline of 14:30:00 at 14:26:10 is
    /// past the 14:25:00 alert, so the button flashes and the second label reads 00:03:50.
    /// </summary>
    private void setNextVsDataRaceTime()
    {
        DateTime localNow = DOCMTimeUtil.getLocalNow();

        _NetTask.DMatchProgram nextRace = checkNextRace(localNow);
       
        if (nextRace.mDMatchProgramID == 0)
        {
            nextRaceFlag = false;
            textVsDataButton1_.Text = "結果発表中";
            textVsDataButton2_.gameObject.SetActive(false);
        }
        else
        {
            nextRaceFlag = true;
            textVsDataButton2_.gameObject.SetActive(true);

            DateTime raceTime = DOCMTimeUtil.fromUTC(nextRace.mRaceTime);
            DateTime entryTime = DOCMTimeUtil.fromUTC(nextRace.mEntryTwrd);
            TimeSpan fiveMinutes = new TimeSpan(0, 0, 5, 0); // 5分
            DateTime alertTime = entryTime - fiveMinutes;
            if (localNow > alertTime)
            {
                vsDataFlash_.flash = true;
            }
            else
            {
                vsDataFlash_.flash = false;
            }
            if (localNow < entryTime)
            {
                var timeSpan_startA_to_endB = entryTime - localNow;
                textVsDataButton1_.Text = raceTime.ToString("次走　　 HH:mm:ss ");
                textVsDataButton2_.Text = GameStatic.getTempStrBuilder().AppendFormat(
                    "締め切り {0:D2}:{1:D2}:{2:D2}", timeSpan_startA_to_endB.Hours,
                                                     timeSpan_startA_to_endB.Minutes,
                                                     timeSpan_startA_to_endB.Seconds).ToString();
                                                
            }
        }
    }

    /** docmbackgraund **/
    public GameObject SpecialGift;
    /// <summary>
    /// SpecialGift is the badge; setDocEvent switches between the SpecialGift_in and
    /// SpecialBonus_in alternatives, and the two text fields are written by setSpecialGift and
    /// setDocEvent.
    /// </summary>
    public GameObject SpecialGift_in;
    public GameObject SpecialBonus_in;
    public SpriteText textcomback;
    public SpriteText textsp;
    public SpriteText textspecail;

    /// <summary>
    /// Looks for the first inventory item with a positive count that DOCMParam accepts as an event
    /// item within the user's event play window. When one is found, it shows the badge and then,
    /// depending on t, either the bonus panel (false) or the gift panel with the current event name
    /// (true). With no such item nothing changes, so the badge keeps what setSpecialGift set.
    /// </summary>
    private void setDocEvent(bool t){
        //特殊ボーナスアイテムがあるか
        _NetTask.ObjectData[] tItem = GameContext.instance.mUserData.mInventories;

        foreach (_NetTask.ObjectData item in tItem)
        {
            if (item.mNum > 0)
            {
                if (DOCMParam.checkDocEventItem(item.mObjectType, GameContext.instance.mUserData.mEventSchedule.mPlayStart, GameContext.instance.mUserData.mEventSchedule.mPlayEnd))
                {
                    SpecialGift.SetActive(true);
                    if (t == false)
                    {
                        
                        SpecialGift_in.SetActive(false);
                        SpecialBonus_in.SetActive(true);

                    }
                    else
                    {
                        
                        SpecialGift_in.SetActive(true);
                        SpecialBonus_in.SetActive(false);
                        textcomback.Text = DOCMParam.getEvent_name_occurring();
                    }
                    break;
                }
            }
        }
        
    }

    /// <summary>
    /// 特別な贈り物を設定する。
    /// 特効中はその旨出力するように設定追加（＊２０１４／２６）。
    /// </summary>
    private bool setSpecialGift()
    {

        // Returns false without touching the labels when no settings are loaded or GameContext is
        // gone, and true otherwise; Update passes this result to setDocEvent. The badge shows when
        // the lookup for the current time is positive, and the labels branch on mIsComeback and on
        // whether that value is above 1.
        if (DOCMParam.mSetting.Length <= 0)
        {
            return false;
        }
        DateTime j = DOCMTimeUtil.getLocalNow();
        ulong timeSec = DOCMTimeUtil.FromDateTime(j);
        int retDocEvent = DOCMParam.GetSpecaialgiftSetting(-1, -1, timeSec);
        Debug.Log(retDocEvent);
        if (retDocEvent > 0)
        {
            SpecialGift.SetActive(true);
        }
        else
        {
            SpecialGift.SetActive(false);
        }

        // Checked after the badge has already been updated, so only the label work depends on
        // GameContext.
        if (GameContext.instance == null)
        {
            return false;
        }
        Debug.Log(GameContext.instance.mUserData.mIsComeback);
        // Example: mIsComeback 4 with a lookup value of 1 leaves textcomback unchanged, while a
        // value other than 1, 3, 4 or 5 with a lookup value of 1 clears it.
        if (GameContext.instance.mUserData.mIsComeback == 1 || GameContext.instance.mUserData.mIsComeback == 3)
        {
            textcomback.Text = "おかえりなさい";
            if (retDocEvent > 1)
            {
                textcomback.Text = "高確率中";
                textspecail.Text = "おかえりなさい";
            }
         }
        else if (GameContext.instance.mUserData.mIsComeback == 4)
        {
            if (retDocEvent > 1)
            {
               textcomback.Text = "高確率中";
            }
        }
        else if (GameContext.instance.mUserData.mIsComeback == 5)
        {
            if (retDocEvent > 1)
            {
                textcomback.Text = "高確率中";
                textspecail.Text = "おかえりなさい";
            }
            else
            {
                textcomback.Text = "高確率中";
            }
        }
        else if (retDocEvent > 1)
        {
            textcomback.Text = "高確率中";
        }
        else
        {
            textcomback.Text =string.Empty;
        }

        return true;
    }
}
