/*
 * Shows one dual match result row (race name, points, horse, power, group, date and finishing
 * place) and lets the user replay that race. set fills the UI from a VsDataResult and enables the
 * replay button only when mRaceDataID is nonzero. Pressing the button opens a confirm dialog, and
 * choosing button 1 asks the parent Scene_VsData to fetch the replay data. The fetched packet is
 * then copied into GameContext's race-init fields, replay mode is turned on, and the scene changes
 * to RaceMain.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scenes/MainVs/[VsHistoryEntry])")]
public class VsHistoryEntry : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		// onClickReplay opens its dialog through this cached gameContext_, so the replay button
		// can only open the dialog once Start has run.
		gameContext_ = GameContext.instance;
		{
			AudioDB		audio	       = gameContext_.mAudioDB;
			AudioSource sdTabSelectSound = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		
			// ボタンのサウンド設定
			buttonReplay.soundOnClick  = sdTabSelectSound;
			buttonReplay.SetValueChangedDelegate(onClickReplay);
		}	
	}

	// リプレイボタンを押したときのコールバック
	private void onClickReplay(IUIObject obj)
	{
		// Ignores clicks before set has supplied a result, and for results without a replay data
		// ID.
		if(result_ == null || result_.mRaceDataID == 0)
		{
			return ;
		}
		
		var context   = GameContext.instance;
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubReplayConfirm, onClickReplayConfirm);
	}
	
	// リプレイを見るかどうかのダイアログコールバック
	private void onClickReplayConfirm(GameObject dialog, int buttonNo)
	{
		// A negative button number leaves the dialog open. Any other choice closes it, and only
		// button 1 starts the fetch.
		if(0 <= buttonNo)
		{
			GameObject.Destroy(dialog);
			if(1 == buttonNo)
			{
				parent_.fetchReplayData(onResultFetchReplayData, result_.mRaceDataID);
			}
		}
	}
	
	// リプレイデータのダウンロード完了
	private void onResultFetchReplayData(_NetTask.FetchReplayVsDataRepPacket result)
	{
		// A null packet means the fetch failed: the replay button is disabled and the scene does
		// not change.
		if(result == null)
		{
			ObjectUtil.enableButton(false, buttonReplay);
			return ;
		}
		var context  = GameContext.instance;
		context.mCurrRaceInfomation = result.mRaceProgram;
		// A new init packet is built for the replay. The same mRaceInitData goes into both
		// m_netRaceInitData and m_raceInitData, while the user data goes only into m_raceInitData.
		context.m_netRaceInitData   = new _NetTask.FetchNetRaceInitDataRepPacket();                // ネットレースの初期化が確定したときに使用する
		context.setVsDataRaceReplay(true);
		context.m_netRaceInitData.mRaceDataID     = result_.mRaceDataID;
		context.m_netRaceInitData.mRaceInitData   = result.mRaceInitData;
		context.mRaceReplayDataID       = result_.mRaceDataID;
		context.m_raceInitData          = new _NetTask.FetchRaceInitDataRepPacket();
		context.m_raceInitData.mRaceInitData       = result.mRaceInitData;   // 必とくマーク適用前のレース初期化データ
		context.m_raceInitData.mRaceUserData       = result.mRaceUserData;   // 必とくマーク適用後のレースユーザーデータ
		context.mCurrRaceInfomation     = result.mRaceProgram;
		DOCMParam.RaceProgram prog             = null;
		// Finds the local program definition for the fetched race ID, which is stored as
		// mCurrRaceProgram before the scene changes.
		context.mRaceParam.TryGetRaceProgram( (uint)result.mRaceProgram.mRaceID, out prog);

		context.mCurrRaceProgram     = prog;

		Debug.Log("result.mUniqueRaceNumber =" + result.mUniqueRaceNumber);
		Debug.Log("mRaceDataID = " + result_.mRaceDataID);
		context.ChangeScene(GameContext.Scene.RaceMain);

	}
    // Update is called once per frame
    void Update()
    {
    }
    
    public void  DEBUGset()
    {
    }

    public void set(
        int                  user_id,      // 来ることを知っている事を示すために使われるユーザーID
        _NetTask.VsDataResult result,      // 1レコード分の情報
        Scene_VsData         parent        // コールバック呼び出し元
        )
    {
        result_          = result;
        parent_          = parent;

        mProgram.Text = result_.mRaceInformation.mRaceName;
        mPoint.Text = result_.mAddPoint.ToString() + "ポイント";

        mHorseName.Text = result_.mHorseName;                // 馬名
        // NumTexture needs a texture stored under this exact horse power, because the Dictionary
        // indexer throws KeyNotFoundException for a missing key.
        mPowNum.GetComponent<Renderer>().material.mainTexture = GameStatic.instance.vsDataParam.NumTexture[result.mHorsePower];
        mGroup.Text = GameStatic.instance.vsDataParam.getGroupTitle(result.mRaceInformation.mGroup) + " " + result.mDeckName;
        mProgram.Text = result_.mRaceInformation.mRaceName;

        DateTime tokyoTime = DOCMTimeUtil.fromUTC(result_.mRaceInformation.mRaceTime);
        mDay.Text = "対戦日時　　"+ tokyoTime.ToString("yyyy/MM/dd/HH:mm");
        mBase.GetComponent<Renderer>().material.mainTexture = parent.getBaseTexture((int)result_.mDMatchDeckID);   // 台のテクスチャ
        // mRank is zero-based. Places 0 to 2 use the parent's rank image, and later places show
        // text instead, so mRank 4 shows 5着.
        if(result.mRank < 3)
        {
            mRank_Texture.GetComponent<Renderer>().material.mainTexture = parent.getRankTexture(result.mRank);   // ランクの画像
            mRank.gameObject.SetActive(false);
        }
        else
        {
            mRank.text = (result.mRank + 1) + "着";                  // N着
            mRank_Texture.SetActive(false);
        }

        // A replay exists only when the result carries a nonzero race data ID, and onClickReplay
        // checks the same ID again.
        if(0ul < result_.mRaceDataID)    // リプレイデータが存在すれば
        {
            ObjectUtil.enableButton(true, buttonReplay);
        }
        else
        {
            ObjectUtil.enableButton(false, buttonReplay);
        }
    }

    public UIButton    buttonReplay;               // リプレイボタン

    public SpriteText  mProgram;                   // プログラム名
    public SpriteText  mRank;                      // 順位
    public SpriteText  mPoint;                     // 画像ポイント

    public SpriteText  mHorseName;                 // 馬名
    public GameObject  mPowNum;                    // パワー
    public SpriteText  mDay;                       // 日付
    public SpriteText  mRace;                      // 場所
    public SpriteText  mGroup;                     // グループ

    public GameObject  mBase;                      // 台
    public GameObject  mRank_Texture;              // ランクの画像


    _NetTask.VsDataResult                result_;
    Scene_VsData                         parent_;
    private GameContext                  gameContext_;
}
