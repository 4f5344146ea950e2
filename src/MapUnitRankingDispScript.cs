/*
 * Plays a bus departure and then switches to the RaceSelect scene. Awake locks input, the camera
 * and map movement. Start enters MODE_SUCCESS, spawns the GoToRacePrefab bus and plays its sound.
 * When the bus script reports isEnd, MODE_SUCCESS_Proc flags placed objects for removal and
 * changes scene. MODE_SUCCESS_Term sets isEnd, after which Update frees map movement and calls
 * scriptEnd, and OnDestroy unlocks input and the camera and destroys the bus.
 */
using UnityEngine;

public class MapUnitRankingDispScript : MonoBehaviour {
    // マップのマネージャー
    private MapManagerScript mMapManagerScript;

    // アニメーション制御用
    private bool isEnd;

    // 施設のUI
    private FacilityUI mFacilityUI;

    // バス制御用
    private GameObject busObj;
    private GotoRaceScript scrpt;

    /// モード
    private enum MODE
    {
        MODE_WAIT       ,

        MODE_SUCCESS    ,
        MODE_ERR
    };

    // Modeクラスのインスタンスを作る
    Util.Mode<MapUnitRankingDispScript, MODE> m_st_mode;

    private void Awake()
    {
        m_st_mode = new Util.Mode<MapUnitRankingDispScript, MODE>(this);

        m_st_mode.Set(MODE.MODE_WAIT);

        mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();

        mMapManagerScript.isCursorDisp(false);

        // Map movement stays blocked from here until Update sees isEnd.
        mMapManagerScript.isMapCollisionUP(true);

        isEnd = false;

        // UIManagerを使って画面タップを許可しなくする
        UIManager.instance.LockInput();

        // カメラの操作をロック。旅行ボタン押したのでカメラが動いて見栄え悪いため
        MainMenuCamera.LockCamera(true);
    }

    // オブジェクトが破棄される時に行う処理
    // 入力とカメラの操作のロックを解除する
    void OnDestroy() {
        // UIManagerを使って画面タップを許可する
        UIManager.instance.UnlockInput();

        // カメラの操作をアンロック。旅行ボタン押したのでカメラが動いて見栄え悪いため
        MainMenuCamera.LockCamera(false);

        // 削除をする
        Destroy(busObj);
    }

    // Use this for initialization
    void Start () {
        mFacilityUI = GetComponent<FacilityUI>();

        // The state is set before scrpt is assigned below. This order works because Update, which
        // calls m_st_mode.Proc, only runs after Start returns.
        m_st_mode.Set(MODE.MODE_SUCCESS);

        // バスを消えるまで表示をする処理を作成
        busObj = Instantiate(AssetBundleManager.ResourcesLoad
            ("Unit/GoToRacePrefab")) as GameObject;
        scrpt = busObj.GetComponent<GotoRaceScript>();

        // バスの音を再生をするよ
        var sf = GameContext.instance.mAudioDB.get(AudioDB.Category.Train, 0);

        // PlayOneShot is given the source's own clip and uses the global listener volume as its
        // volume scale.
        sf.PlayOneShot(sf.clip, AudioListener.volume);
    }
	
	// Update is called once per frame
	void Update () {
        // モードを変更
        m_st_mode.Proc();

        if (isEnd)
        {
            if (mMapManagerScript != null)
            {
                mMapManagerScript.isMapCollisionUP(false);
            }

            // 施設スクリプトの終了ルーチンへ
            mFacilityUI.scriptEnd();
        }
    }

    // 待機モードの初期化
    public void MODE_WAIT_Init() { }

    // 待機モードの更新
    public void MODE_WAIT_Proc() { }

    // 待機モードの処理
    public void MODE_WAIT_Term() { }

    /////////////////////成功モード//////
    public void MODE_SUCCESS_Init()
    {
    }

    public void MODE_SUCCESS_Proc()
    {
        // バスでの処理
        if( scrpt.isEnd )
        {
            // Moving to MODE_WAIT first stops the isEnd check from running again on later frames,
            // so the scene change is requested once.
            m_st_mode.Set(MODE.MODE_WAIT);

            // 配置される施設を消す
            mMapManagerScript.isDestroyObject(true);

            GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);

            GameContext.instance.setDummyCamera();
        }
    }

    public void MODE_SUCCESS_Term()
    {
        // 処理の終了をするフラグ
        isEnd = true;
    }

    /////////////////////////////////////
}
