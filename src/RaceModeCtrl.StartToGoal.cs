/*
 * Drives the race from its opening screens up to the goal, with an Init, Proc and Term method for
 * each RACE_STATE and every move made through m_rs_state.Set. The usual path is owner promote or
 * club match title, then race target, then warm up or horse info, starter, race info, race info
 * wait, gate in, start, race main, goal and goal wait; tutorial races go from RS_TUTORIAL_WAIT_1
 * straight to the gate. The states share m_timer, m_cnt, m_scene and m_target_obj, so each Init
 * resets the counters it relies on. Most Proc methods clamp m_timer and ignore the first 0.5 to 1
 * second, so an early touch cannot skip a screen.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public partial class RaceModeCtrl : Photon.MonoBehaviour
{

    /// <summary>
    /// Picks the owner rank screen from rankMode_. Promote builds a new title. Demote only shows
    /// the m_target_obj that already exists. Any other mode jumps straight to RS_RACE_TARGET and
    /// never shows this screen.
    /// </summary>
    private void RS_OWNER_PROMOTE_Init()
    {
        m_timer = 0.0f;

        switch (rankMode_)
        {
            case OwnerRankResult.RankMode.Promote:
                createDataMatchTitle(DataMatchTitle.Type.OwnerClassPromote);
                break;
            case OwnerRankResult.RankMode.Demote:
                m_target_obj.SetActive(true);
                break;
            default:
                m_rs_state.Set(RACE_STATE.RS_RACE_TARGET);
                break;
        }
    }

    private void RS_OWNER_PROMOTE_Proc()
    {
        // The 30 second clamp keeps m_matchTimer below from going negative. Example: a touch at 3
        // s gives m_matchTimer = 30 - min(MaxWaitTime, 3) = 27.
        m_timer = Mathf.Min(m_timer + Time.deltaTime, 30f);
        if (m_timer < 0.5f) { return; } // 画面表示後の白いやつチラつく対策

        // The screen closes after 10 seconds or on a touch that comes after the first half second.
        if (10f <= m_timer || isScreenTouch())
        {
            m_timer = Mathf.Min(MaxWaitTime, m_timer);
            m_matchTimer = 30f - m_timer;

            m_rs_state.Set(RACE_STATE.RS_RACE_TARGET);
        }
    }

    private void RS_OWNER_PROMOTE_Term()
    {
        // RS_RACE_TARGET_Init reads m_target_obj to decide what to show, so the promote title must
        // be torn down here first.
        ObjectUtil.destroyGameObject(ref m_target_obj);
    }


    /// <summary>
    /// Starts the intro BGM and builds the club match title from the own club ID, the matching
    /// result and the replay flag. m_timer is reset afterwards because Proc counts from zero.
    /// </summary>
    private void RS_CLUBMATH_TILE_Init()
    {
        raceIntroBGMCtrl(true);

        m_target_obj = Instantiate(m_club_match_title_prefab);
        ClubMatchTitle clubMatchTitle = m_target_obj.GetComponent<ClubMatchTitle>();
        clubMatchTitle.set(mGameCtx.getOwnClubIDForNetRace(), mRaceBeforeSetting.cvcMatcingResult_, mGameCtx.mIsReplay);

        m_timer = 0.0f;
    }

    private void RS_CLUBMATH_TILE_Proc()
    {
        m_timer += Time.deltaTime;
        // The title is destroyed here in Proc, not in a Term, because this state has no Term. It
        // closes after 10 seconds or on any touch, with no initial guard time.
        if (10f < m_timer || isScreenTouch())
        {
            ObjectUtil.destroyGameObject(ref m_target_obj);
            m_rs_state.Set(RACE_STATE.RS_RACE_TARGET);
        }
    }

    /// <summary>
    /// Prepares the tutorial intro. It hides every GUI child and then turns on only the controls
    /// that this tutorial step teaches.
    /// </summary>
    public void RS_TUTORIAL_WAIT_1_Init()
    {
        m_scene = RaceSceneCamera.SCENE.SCENE_TUTORIAL_DISCRIPTION;
        // Input sync is set up here because this path skips RS_RACE_INFO_WAIT, which does the same
        // on the normal route.
        initInputSync();

        m_cnt = 0;
        // GUIの子供を非表示に
        for (int i = 0; i < m_gui_obj.transform.childCount; i++)
        {
            m_gui_obj.transform.GetChild(i).gameObject.SetActive(false);
        }

        m_gui_obj.SetActive(true);

        switch (mGameCtx.m_curr_tutorial_id)
        {
            // Tutorial steps 0 and 1 show only the race button. The assist button, its gradient
            // and its beat effect stay off.
            case 0:
            case 1:
                m_gui_obj.transform.Find("RaceButton").gameObject.SetActive(true);
                if (m_assist_button_obj)
                {
                    m_assist_button_obj.SetActive(false);
                    m_assist_grad_obj.SetActive(false);
                }
                if (m_assist_bt_main_eff_comp)
                {
                    m_assist_bt_main_eff_comp.setActiveBeatObj(false);
                }
                break;
            // Steps 2 and 3 also show the stamina gauge and start its point animation. Any other
            // tutorial id leaves all GUI children hidden.
            case 2:
            case 3:
                m_gui_obj.transform.Find("RaceButton").gameObject.SetActive(true);
                if (m_assist_button_obj)
                {
                    m_assist_button_obj.SetActive(false);
                    m_assist_grad_obj.SetActive(false);
                }
                {
                    Transform gaugeObj = m_gui_obj.transform.Find("StaminaGauge");
                    gaugeObj.gameObject.SetActive(true);
                    m_race_gauge_point_act_comp.callStart(false, gaugeObj);
                }
                if (m_assist_bt_main_eff_comp)
                {
                    m_assist_bt_main_eff_comp.setActiveBeatObj(false);
                }
                break;
        }
    }

    public void RS_TUTORIAL_WAIT_1_Proc()
    {

        // m_cnt is compared before it is incremented, so the FSM is first polled on the 12th call
        // after Init (the compared values run 0, 1, …, 11).
        if (m_cnt++ > 10)
        {

            // Waits for the tutorial FSM to reach its "Ready" state. Only then does the race jump
            // to the gate, skipping the starter and race info screens.
            if (m_tutorial_race_base_obj.getFsmName() == "Ready")
            {
                m_rs_state.Set(RACE_STATE.RS_GATEIN);
            }
        }

    }

    public void RS_TUTORIAL_WAIT_1_Term()
    {

    }

    /// <summary>
    /// Runs when the tutorial race hands control back. Step 0 hides the whole GUI. Step 1 switches
    /// the course map to texture 1 only and shows the assist gradient. Step 3 only plays the assist
    /// button's exit effect.
    /// </summary>
    public void RS_TUTORIAL_WAIT_2_Init()
    {

        switch (mGameCtx.m_curr_tutorial_id)
        {
            case 0:
                m_gui_obj.SetActive(false);
                break;
            case 1:
                m_course_map_comp.RenderMapEnable(0, false);
                m_course_map_comp.RenderMapEnable(1, true);
                m_course_map_comp.RenderMapEnable(2, false);
                if (m_assist_button_obj)
                {
                    m_assist_grad_obj.SetActive(true);
                }
                if (m_assist_bt_main_eff_comp)
                {
                    m_assist_bt_main_eff_comp.setAbmeState(AssistButtonMainEff.ABME_STATE.ABME_OUT_START_EFF);
                }
                break;
            case 3:
                if (m_assist_bt_main_eff_comp)
                {
                    m_assist_bt_main_eff_comp.setAbmeState(AssistButtonMainEff.ABME_STATE.ABME_OUT_START_EFF);
                }
                break;
        }
        
        // Gallop AISAC is stopped here for every tutorial id, so hoof sound does not carry on
        // during the explanation.
        gallopAisacCtrl(false);

        m_scene = RaceSceneCamera.SCENE.SCENE_TUTORIAL_DISCRIPTION;
    }

    public void RS_TUTORIAL_WAIT_2_Proc()
    {
        // The tutorial side marks its end by setting m_curr_tutorial_id to -1. Until then the race
        // stays parked in this state.
        if (mGameCtx.m_curr_tutorial_id == -1)
        {
            m_rs_state.Set(RACE_STATE.RS_TERM);
        }
    }

    public void RS_TUTORIAL_WAIT_2_Term()
    {

    }



    /// <summary>
    /// Shows the runner list and owner icons and starts the favourite blink. What happens next
    /// depends on the race type. In P2P races and replays the screen stays on the title camera with
    /// club info, the warm-up panel, the club change button and the guide text all off. Other races
    /// hide the horse models and wait for a touch.
    /// </summary>
    public void RS_HORSE_INFO_Init()
    {
        setVisible(m_daily_program_obj, true);

        setHorseListOwnerIcon();

        // お気に入りの点滅表示
        m_dp_ibcomp.startBlink();


        if (m_is_p2p || mGameCtx.mIsReplay)
        {
            m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;

            // クラブ対戦表示回避
            setVisibleRaceClubInfo(m_target_obj, false);

            // ウォームアップパネルを非表示
            setVisible(mWarmUpPanel, false);

            // クラブチェンジボタンを無効化
            setOnClickChangeClub(m_target_obj, false, null, null);

            // 対戦レースでは案内テキストを表示しない
            m_wining_run_txt_comp.Text = string.Empty;
        }
        else
        {
            m_scene = RaceSceneCamera.SCENE.SCENE_NORMAL_START;

            // Horses are hidden while the list covers the screen. RS_HORSE_INFO_Term shows them
            // again, but only for non-P2P, non-replay races.
            for (int i = 0; i < MAX_PLAYER_NUM; ++i)
            {
                m_horses[i].setActive(false);
            }

            m_wining_run_txt_comp.Text = "タッチですすむ";

            m_timer = 0.0f;
        }
    }

    public void RS_HORSE_INFO_Proc()
    {
        // お気に入り点
        m_dp_ibcomp.proc();

        _NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;

        // P2P races only tick the shared match timer here. Replays do nothing, so in both cases
        // this state is left by code elsewhere, not by a touch.
        if (m_is_p2p)
        {
            updateMatchTimer();
            return;
        }

        if (mGameCtx.mIsReplay)
        {
            return;
        }

        // The wait is clamped to MaxWaitTime, and the first second ignores touches.
        m_timer = Mathf.Min(m_timer + Time.deltaTime, MaxWaitTime);
        if (m_timer < 1.0f) { return; }

        if (MaxWaitTime <= m_timer || isScreenTouch())
        {
            // Only tutorial-grade races play the starter animation. All other races call
            // RS_STARTER_Term directly, which destroys the starter object that was never started,
            // and then go to race info on the title camera.
            if (mGameCtx.mCurrRaceProgram.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_TUTORIAL)
            {
                m_rs_state.Set(RACE_STATE.RS_STARTER);
            }
            else
            {
                RS_STARTER_Term();

                m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
                m_rs_state.Set(RACE_STATE.RS_RACE_INFO);
            }
        }
    }

    /// <summary>
    /// P2P races and replays return early, so they keep the program list and the hidden horses as
    /// they were.
    /// </summary>
    public void RS_HORSE_INFO_Term()
    {
        if (m_is_p2p || mGameCtx.mIsReplay)
        {
            return;
        }

        // 出走馬の表示
        for (int i = 0; i < MAX_PLAYER_NUM; ++i)
        {
            m_horses[i].setActive(true);
        }

        // タイトルバーを退避
        m_daily_program_obj.transform.Find("titlebar").parent = m_result_program_obj.transform;
        m_result_program_obj.SetActive(false);
        ObjectUtil.destroyGameObject(ref m_daily_program_obj);

        // タッチですすむの消去
        m_wining_run_txt_comp.Text = string.Empty;

        // Intro BGM is stopped before the fanfare, so the two sounds do not overlap.
        raceIntroBGMCtrl(false);

        // ファンファーレを鳴らす
        fanfareSeStart();
    }

    /// <summary>
    /// m_timer is reset because the starter screen uses its own guard and timeout.
    /// </summary>
    public void RS_STARTER_Init()
    {
        m_starter_move_comp.callStart();
        m_starter_move_comp.starterStart();

        m_scene = RaceSceneCamera.SCENE.SCENE_STARTER;

        m_timer = 0.0f;
    }

    public void RS_STARTER_Proc()
    {
        // The starter animation is driven by hand each frame, not by its own Update.
        m_starter_move_comp.callUpdate();

        m_timer = Mathf.Min(m_timer + Time.deltaTime, 30f);
        if (m_timer < 1.0f) { return; } // 画面表示後の白いやつチラつく対策

        // Both exits lead to RS_RACE_INFO. A timeout keeps the starter camera, while a touch
        // switches m_scene to the title camera first.
        if (MaxWaitTimeStarter <= m_timer)
        {
            m_rs_state.Set(RACE_STATE.RS_RACE_INFO);
        }
        else if (isScreenTouch())
        {
            m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
            m_rs_state.Set(RACE_STATE.RS_RACE_INFO);
        }
    }

    /// <summary>
    /// Destroys the starter's GameObject and drops the reference. It needs m_starter_move_comp to
    /// be set, and RS_HORSE_INFO_Proc also calls it outside this state.
    /// </summary>
    public void RS_STARTER_Term()
    {
        m_starter_move_comp.callTerm();
        GameObject.Destroy(m_starter_move_comp.gameObject);
        m_starter_move_comp = null;
    }

    /// <summary>
    /// Builds the race title band. The name is chosen in priority order: a versus data replay, then
    /// the program's long name when mUseRaceProgramName is set, then "club match" for club matches
    /// and replays, then the race information's own name.
    /// </summary>
    public void RS_RACE_INFO_Init()
    {
        m_cnt = 0;
        m_timer = 0.0f;

        m_program_band_obj = Instantiate(m_race_title_prefab, Vector3.zero, Quaternion.identity);
        m_program_band_comp = m_program_band_obj.GetComponent<ShoukakusenMixer>();

        if (mGameCtx.isVsDataRaceReplay)
        {
            m_program_band_comp.m_name = "オーナーズCUP";
        }
        else if (mGameCtx.mUseRaceProgramName)
        {
            m_program_band_comp.m_name = mGameCtx.mCurrRaceProgram.mRaceNameLong;
        }
        else if (mGameCtx.mIsClubMatch || mGameCtx.mIsReplay)
        {
            m_program_band_comp.m_name = "クラブ対戦";
        }
        else
        {
            m_program_band_comp.m_name = mGameCtx.mCurrRaceInfomation.mRaceName;
        }
        m_program_band_comp.m_shoukakusenFlag = false;

        // The grade sets a first band type, with Jpn variants when mJpnFlag is set. Maiden and
        // allowance races leave m_type as the prefab had it.
        switch (mGameCtx.mCurrRaceProgram.mRaceGrade)
        {
            case DOCMParam.GRADE.RACE_GRADE_G1:
                if (!mGameCtx.mCurrRaceProgram.mJpnFlag)
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.G1;
                }
                else
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.Jpn1;
                }
                break;
            case DOCMParam.GRADE.RACE_GRADE_G2:
                if (!mGameCtx.mCurrRaceProgram.mJpnFlag)
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.G2;
                }
                else
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.Jpn2;
                }
                break;
            case DOCMParam.GRADE.RACE_GRADE_G3:
                if (!mGameCtx.mCurrRaceProgram.mJpnFlag)
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.G3;
                }
                else
                {
                    m_program_band_comp.m_type = ShoukakusenMixer.Type.Jpn3;
                }
                break;
            case DOCMParam.GRADE.RACE_GRADE_OPEN_SP:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.open;
                break;
            case DOCMParam.GRADE.RACE_GRADE_OPEN:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.open;
                break;
            case DOCMParam.GRADE.RACE_GRADE_MAIDEN:
                break;
            case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE:
                break;
            case DOCMParam.GRADE.RACE_GRADE_TUTORIAL:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.open;
                break;
            default:
                break;
        }

        // The race category is applied after the grade, so for the listed categories it overrides
        // the grade-based type. A horse promote race keeps the grade type and only raises
        // m_shoukakusenFlag.
        switch ((_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory)
        {
            case _NetTask.RaceCategory.RACE_CATEGORY_P2P_PRIVATE:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.FriendChallenge;
                break;
            case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
            case _NetTask.RaceCategory.RACE_CATEGORY_AUTO_OWNER_CLASS_MATCH:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.CarnivalRace;
                break;
            case _NetTask.RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
                m_program_band_comp.m_shoukakusenFlag = true;
                break;
            case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.Teikisen;
                break;
            case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.CarnivalRace;
                break;
            case _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE:
                m_program_band_comp.m_type = ShoukakusenMixer.Type.ClubMatch;
                break;
        }

        // callStart runs only after m_name, m_type and m_shoukakusenFlag are all set, so the band
        // is built with the final values.
        m_program_band_comp.callStart();

        if (m_is_p2p)
        {
            // In P2P races the live object is created here. RS_GOAL_Init destroys it.
            createLive();
        }

    }

    public void RS_RACE_INFO_Proc()
    {
        m_program_band_comp.callUpdate();

        m_timer = Mathf.Min(m_timer + Time.deltaTime, 30f);
        if (m_timer < 1.0f) { return; } // 画面表示後の白いやつチラつく対策

        // Sets how long the band stays up: 16.5 s for G1 and 15.5 s for other grades. P2P races
        // take 10 s off (6.5 s or 5.5 s) and cannot be skipped by touch, so every client leaves at
        // about the same time.
        float time = 0f;
        if (mGameCtx.mCurrRaceProgram.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_G1)
        {
            time = 16.5f;
        }
        else
        {
            time = 7.5f + 8.0f;
        }

        bool touchCondition = false;
        if (!m_is_p2p)
        {
            touchCondition = isScreenTouch();
        }

        if(m_is_p2p) {
            time -= 10f;
        }

        if (time < m_timer || touchCondition)
        {
            // Moves the network sync into the wait-before-race-main state. RS_RACE_INFO_WAIT then
            // waits for it to reach NS_RACEMAIN.
            if (m_network_state_sync_comp)
            {
                // 通信状態を同期待ちへ
                m_network_state_sync_comp.setState(NetworkStateSync.NETWORK_STATE.NS_RACEMAINBEFORE_WAIT);
            }
            m_rs_state.Set(RACE_STATE.RS_RACE_INFO_WAIT);
        }
    }

    /// <summary>
    /// Title sound effects are always cut. P2P races fade out the KansaiG1 BGM instead of stopping
    /// all BGM.
    /// </summary>
    public void RS_RACE_INFO_Term()
    {
        // タイトル画面のSE停止
        mRaceBeforeSetting.RaceSEManager.allStop();

        if (!m_is_p2p)
        {
            mRaceBeforeSetting.RaceBGMManager.allStop();
        }
        else
        {
            // すぐ止めるのではなく、フェードアウトしていくように
            mRaceBeforeSetting.RaceBGMManager.startFadeOut(RaceBGMAudioManager.BGM.KansaiG1);
        }
    }

    public void RS_RACE_INFO_WAIT_Init()
    {
        // Input sync is reset here so the wait starts from a clean state, as the tutorial path
        // does in its own Init.
        initInputSync();
    }

    public void RS_RACE_INFO_WAIT_Proc()
    {
        // The band keeps animating while the race waits for the other clients, and is only torn
        // down in Term.
        m_program_band_comp.callUpdate();

        // 同期コンポーネントが無ければそのままゲートインへ
        if (!m_network_state_sync_comp)
        {
            // Without a sync component (offline races) the race goes to the gate at once. With
            // one, it waits until the network state reports NS_RACEMAIN.
            m_rs_state.Set(RACE_STATE.RS_GATEIN);
        }

        if (m_network_state_sync_comp)
        {
            if(m_network_state_sync_comp.getState() == NetworkStateSync.NETWORK_STATE.NS_RACEMAIN)
            {
				m_rs_state.Set(RACE_STATE.RS_GATEIN);
            }
        }
    }

    public void RS_RACE_INFO_WAIT_Term()
    {   
		// callTerm runs before the band object is destroyed, so the band can clean up while it
		// still exists.
		m_program_band_comp.callTerm();
        GameObject.Destroy(m_program_band_obj);
    }

    /// <summary>
    /// Sets up the race target screen. sortFavorite runs first because mTotalFavorite is read
    /// below.
    /// </summary>
    public void RS_RACE_TARGET_Init()
    {
        _NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;

        sortFavorite();

        // A versus data replay shows the daily program list and waits for a touch in Proc. Other
        // replays and P2P races show the club match info instead, and they return before the intro
        // BGM starts.
        if (mGameCtx.isVsDataRaceReplay)
        {
            setVisible(m_daily_program_obj, true);
            setVisible(mWarmUpPanel, false);

            m_timer = 0.0f;
        }
        else if (m_is_p2p || mGameCtx.mIsReplay)
        {
            // The club info object is reused when it already exists, for example from an earlier
            // visit to this state, and only shown again.
            if (null == m_target_obj)
            {
                createClubMatchInfo();
            }
            else
            {
                m_target_obj.GetComponent<RaceClubInfo>().setVisible(true);
            }

            // クラブマッチにレース場結果一覧は不要
            setVisible(m_daily_program_obj, false);

            // ウォームアップパネルを非表示
            setVisible(mWarmUpPanel, false);

            return;
        }
        else
        {
            //すでにm_target_objに登録があるか確認
            isWarmUpMode = false;
            // In a normal race an m_target_obj that already exists, such as the demote target, is
            // shown. Ghost and owner class matches build a data match title. Otherwise the target
            // screen is skipped: the race goes to warm up when more than one favourite is counted,
            // and to the horse list when not.
            if (null != m_target_obj)
            {
                m_target_obj.SetActive(true);
            }
            else if (category == _NetTask.RaceCategory.RACE_CATEGORY_GHOST_MATCH)
            {
                createDataMatchTitle(DataMatchTitle.Type.Start);
            }
            else if (category == _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH)
            {
                createDataMatchTitle(DataMatchTitle.Type.OwnerClassPromote);
            }
            else if (1 < mTotalFavorite || isWarmUpMode)
            {
                m_rs_state.Set(RACE_STATE.RS_WARM_UP);
            }
            else
            {
                m_rs_state.Set(RACE_STATE.RS_HORSE_INFO);
            }

            m_timer = 0.0f;
        }

        // This line also runs when the state was just changed above. The intro BGM therefore
        // starts for normal races whether the target screen is shown or skipped.
        raceIntroBGMCtrl(true);
    }

    public void RS_RACE_TARGET_Proc()
    {
        if (m_is_p2p)
        {
            updateMatchTimer();
            return;
        }

        // Plain replays stay here until code elsewhere moves them on. Only a versus data replay
        // can end the screen, after a 1 s guard and on touch or MaxWaitTime, through
        // onFinishRaceMatchInfo.
        if(mGameCtx.mIsReplay){
            if (!mGameCtx.isVsDataRaceReplay) { return; }

            m_timer = Mathf.Min(m_timer + Time.deltaTime, 30f);
            if (m_timer < 1.0f) { return; } // 画面表示後の白いやつチラつく対策

            if (MaxWaitTime <= m_timer || isScreenTouch())
            {
                onFinishRaceMatchInfo();
            }

            return;
        }

        m_timer = Mathf.Min(m_timer + Time.deltaTime, 30f);
        if (m_timer < 0.5f) { return; } // 画面表示後の白いやつチラつく対策

        if (MaxWaitTime <= m_timer || isScreenTouch())
        {
            // Uses the same favourite rule as Init to pick warm up or the horse list.
            if (1 < mTotalFavorite || isWarmUpMode)
            {
                m_rs_state.Set(RACE_STATE.RS_WARM_UP);
            }
            else
            {
                m_rs_state.Set(RACE_STATE.RS_HORSE_INFO);
            }
        }
    }

    public void RS_RACE_TARGET_Term()
    {
        _NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;

        // Only normal races destroy the target object. In P2P races and replays it is the club
        // info, which RS_HORSE_INFO_Init hides later.
        if (!m_is_p2p && !mGameCtx.mIsReplay)
        {
            ObjectUtil.destroyGameObject(ref m_target_obj);
        }
    }

    /// <summary>
    /// Places every horse at its start point. For each horse, calcOfsPosData(unum, 0f) puts an
    /// offset position and direction into getOfsPosOut.
    /// </summary>
    private void setDirectTrans()
    {
        for (int i = 0; i < MAX_PLAYER_NUM; ++i)
        {
            int uma_num = m_plugin_import.GetRaceInitOut().entries[i].horse.unum;
            m_plugin_import.calcOfsPosData(uma_num, 0f);
            PluginImport.OfsPosOut ofs = m_plugin_import.getOfsPosOut();

            Vector3 pos = new Vector3(ofs.posx, ofs.posy, ofs.posz);
            // The course direction (vecx, -vecz) becomes an angle through getRotFromVec and is
            // turned into negative degrees.
            float rot = RaceUtil.getRotFromVec(new Vector2(ofs.vecx, -ofs.vecz));
            int round = RaceUtil.getRoundVal((DOCMParam.ROUND_TYPE)m_plugin_import.GetRaceInitOut().roundType);
            float angle = -(rot * 180f / Mathf.PI);
            // side is the direction turned by 90 degrees and scaled by the round type's value,
            // which picks which side of the track it points to. dir is not a direction vector: it
            // packs side's normalized x and y together with the heading angle plus 180 for
            // directTrans.
            Vector2 side = new Vector2(ofs.vecz * round, -ofs.vecx * round);
            Vector3 dir = new Vector3(side.normalized.x, angle + 180f, side.normalized.y);

            m_horses[i].directTrans(pos, dir, 0f);
            // Random.Range(0, 2) with ints gives 0 or 1, so each horse gets one of the first two
            // idle motions at random.
            m_horses[i].motionUpdate((HorseMove.MOTION_ID)UnityEngine.Random.Range(0, 2));
            // The input manager gets the same start position, so its tracking starts where the
            // model stands.
            m_input_mng_comp.initPos(i, pos);
        }
    }

    /// <summary>
    /// Opens the gate and places the horses. Outside tutorials it then sets up the radar, choosing
    /// among four cases below.
    /// </summary>
    public void RS_GATEIN_Init()
    {
        m_start_gate_obj.SetActive(true);
        setDirectTrans();
        m_scene = RaceSceneCamera.SCENE.SCENE_GATEIN;

        m_cnt = 0;
        m_timer = 0.0f;

        if (!m_is_tutorial)
        {
            // レーダーへの設定
            uint club_id = mGameCtx.getOwnClubIDForNetRace();
            // A replay has no own horse, so the radar starts with no own, threat or hunter horse
            // and only marks club members and club opponents.
            if (mGameCtx.mIsReplay)
            {
                m_race_rader_ctrl_comp.init(RaceRader.UNLIVE_ID, RaceRader.UNLIVE_ID, RaceRader.UNLIVE_ID);
                for (int i = 0; i < MAX_PLAYER_NUM; ++i)
                {
                    int id = m_horses[i].getID();
                    _NetTask.RACEPLAYER_TYPE plyr_type = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[id];

                    DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[id];
                    _NetTask.RaceUserData racedata = mGameCtx.m_raceInitData.mRaceUserData[id];
                    DOCMParam.USER_TYPE org_user_type = (DOCMParam.USER_TYPE)entry.horse.userType;

                    DOCMStringUtil.PLAYER_USER_TYPE_COLOR pluyer_color = DOCMStringUtil.getPlayerUserTypeColorEnum(plyr_type, org_user_type, racedata.mUserID, racedata.mClubID, club_id);
                    if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER)
                    {
                        m_race_rader_ctrl_comp.setClubMember(entry.horse.unum);
                    }
                    else if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE)
                    {
                        m_race_rader_ctrl_comp.setClubRival(entry.horse.unum);
                    }
                }
            }
            else if (mGameCtx.mIsClubMatch)
            {
                // A club match centres the radar on the own horse and marks the other horses by
                // club side. The own id is skipped so it is not marked as well.
                int player_uma_num = m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.unum;
                m_race_rader_ctrl_comp.init(player_uma_num, RaceRader.UNLIVE_ID, RaceRader.UNLIVE_ID);
                for (int i = 0; i < MAX_PLAYER_NUM; ++i)
                {
                    int id = m_horses[i].getID();
                    if (id == m_my_id) { continue; }

                    _NetTask.RACEPLAYER_TYPE plyr_type = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[id];

                    DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[id];
                    _NetTask.RaceUserData racedata = mGameCtx.m_raceInitData.mRaceUserData[id];
                    DOCMParam.USER_TYPE org_user_type = (DOCMParam.USER_TYPE)entry.horse.userType;

                    DOCMStringUtil.PLAYER_USER_TYPE_COLOR pluyer_color = DOCMStringUtil.getPlayerUserTypeColorEnum(plyr_type, org_user_type, racedata.mUserID, racedata.mClubID, club_id);
                    if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER)
                    {
                        m_race_rader_ctrl_comp.setClubMember(entry.horse.unum);
                    }
                    else if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE)
                    {
                        m_race_rader_ctrl_comp.setClubRival(entry.horse.unum);
                    }
                }
            }
            else if (m_is_p2p)
            {
                // In P2P races the rival marks are set before init, not after as in the other
                // cases. Rival, SRA rival, friend and plain user all count as setRival, while user
                // rival uses setUserRival.
                for (int i = 0; i < MAX_PLAYER_NUM; ++i)
                {
                    int id = m_horses[i].getID();
                    _NetTask.RACEPLAYER_TYPE plyr_type = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[id];

                    DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[id];
                    _NetTask.RaceUserData racedata = mGameCtx.m_raceInitData.mRaceUserData[id];
                    DOCMStringUtil.PLAYER_USER_TYPE_COLOR pluyer_color = DOCMStringUtil.getPlayerUserTypeColorEnum(plyr_type, (DOCMParam.USER_TYPE)entry.horse.userType, racedata.mUserID, racedata.mClubID, club_id);
                    if (
                        pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL
                        || pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL
                        || pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_FRIEND
                        || pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER
                        )
                    {
                        m_race_rader_ctrl_comp.setRival(entry.horse.unum);
                    }
                    else if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL)
                    {
                        m_race_rader_ctrl_comp.setUserRival(entry.horse.unum);
                    }
                }

                int player_uma_num = m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.unum;
                m_race_rader_ctrl_comp.init(player_uma_num, RaceRader.UNLIVE_ID, RaceRader.UNLIVE_ID);
            }
            else
            {
                // In solo races the radar tracks at most one threat horse and one hunter horse.
                // When several horses match, the last one in m_horses order wins, and UNLIVE_ID
                // means none.
                int threatening_player_unou = RaceRader.UNLIVE_ID;
                int hunter_player_unou = RaceRader.UNLIVE_ID;
                for (int i = 0; i < MAX_PLAYER_NUM; ++i)
                {
                    int id = m_horses[i].getID();

                    _NetTask.RACEPLAYER_TYPE plyr_type = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[id];

                    DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[id];
                    _NetTask.RaceUserData racedata = mGameCtx.m_raceInitData.mRaceUserData[id];
                    DOCMStringUtil.PLAYER_USER_TYPE_COLOR pluyer_color = DOCMStringUtil.getPlayerUserTypeColorEnum(plyr_type, (DOCMParam.USER_TYPE)entry.horse.userType, racedata.mUserID, racedata.mClubID, club_id);
                    if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL || pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL)
                    {
                        threatening_player_unou = m_plugin_import.GetRaceInitOut().entries[id].horse.unum;
                    }
                    else if (pluyer_color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL)
                    {
                        hunter_player_unou = m_plugin_import.GetRaceInitOut().entries[id].horse.unum;
                    }
                }

                int player_uma_num = m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.unum;

                m_race_rader_ctrl_comp.init(player_uma_num, threatening_player_unou, hunter_player_unou);
            }
        }

        // Shows the rocket start display when it still exists. RS_START_Init destroys it.
        if(m_rocket_start_disp) {
            m_rocket_start_disp.SetActive(true);
        } 

        // The reins are hidden for every horse while they are in the gate.
        for (int i = 0; i < MAX_PLAYER_NUM; ++i)
        {
            m_horses[i].hideTaduna();
        }
    }

    public void RS_GATEIN_Proc()
    {
        for (int i = 0; i < MAX_PLAYER_NUM; ++i)
        {
            m_horses[i].motionUpdate((HorseMove.MOTION_ID)UnityEngine.Random.Range(0, 2));
        }

        // The horses idle with random motions for 5 seconds, then the race moves to the start.
        m_timer += Time.deltaTime;
        if (5f < m_timer)
        {
            m_rs_state.Set(RACE_STATE.RS_START);
        }
    }

    public void RS_GATEIN_Term()
    {
        m_cnt = 0;
    }

    public void RS_START_Init()
    {
        // Sets the GUI for the start. Replays that are not auto races show the GUI. Normal races
        // show the GUI and reset the heart effect to the own horse's reliance, capped by the owner
        // rank maximum. Tutorials show only the race button.
        if (mGameCtx.mIsReplay && !mGameCtx.isAutoRace)
        {
            m_gui_obj.SetActive(true);
        }
        else if (!m_is_tutorial)
        {
            m_gui_obj.SetActive(true);
            if (m_assist_bt_main_eff_comp)
            {
                m_assist_bt_main_eff_comp.setActiveBeatObj(false);
            }

            uint relianceMax = (uint)OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData);
            m_heart_eff_comp.resetParam(m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.reliance, relianceMax);
        }
        else
        {
            m_gui_obj.transform.Find("RaceButton").gameObject.SetActive(true);
            if (m_assist_bt_main_eff_comp)
            {
                m_assist_bt_main_eff_comp.setActiveBeatObj(false);
            }
        }

        // Tutorial id 0 is the only one that skips this. Every other case turns the course map
        // back to texture 0 with the arrow on, and sets both the current and the previous texture
        // state to ALL_OFF so the next change counts as new.
        if (mGameCtx.m_curr_tutorial_id >= 1 || mGameCtx.m_curr_tutorial_id == -1)
        {
            m_course_map_tex_state = COURSE_MAP_TEX.ALL_OFF;
            m_before_course_map_tex_state = COURSE_MAP_TEX.ALL_OFF;
            m_course_map_comp.RenderMapEnable(0, true);
            m_course_map_comp.RenderMapEnable(1, false);
            m_course_map_comp.RenderMapEnable(2, false);
            m_course_map_comp.RenderMapEnable(3, false);

            m_course_map_comp.ArrowEnable(true);
        }

        startInputModule();

        if (m_assist_button_obj)
        {
            m_assist_button_obj.SetActive(false);
            m_assist_grad_obj.SetActive(false);
        }

        // Per the inline note, a replay data ID of 0 means a live race. Only then are the rank
        // number markers hidden. Index 0 of m_result_number_obj stays visible, and exactly 16
        // m_number_obj entries are hidden.
        if (!m_is_tutorial && mGameCtx.mRaceReplayDataID == 0 /* 非リプレイの時*/)
        {
            // 着順表示を非表示に
            for (int i = 1; i < MAX_PLAYER_NUM; ++i)
            {
                m_result_number_obj[i].SetActive(false);
            }
            m_before_rank_id = 0;

            for (int i = 0; i < 16; ++i)
            {
                m_number_obj[i].SetActive(false);
            }
        }

        m_cnt = 0;

        // ロケスタ表示を破棄
        m_is_rocket_start_end = false;
        ObjectUtil.destroyGameObject(ref m_rocket_start_disp);
    }

    public void RS_START_Proc()
    {
        // 遷移の確認
        if (m_plugin_import.isAllStarted())
        {
            m_rs_state.Set(RACE_STATE.RS_RACE_MAIN);
        }

        raceUpdate();

        m_horse_name_attr_comp.hideHorseName();

        // Until the plugin has run its first step, the horses are snapped back to the start
        // positions each frame, so they cannot drift from the gate.
        if (!m_plugin_import.m_is_call_proc_first)
        {
            // 初回処理前は初期位置に配置
            setDirectTrans();
        }
    }

    public void RS_START_Term()
    {
    }

    /// <summary>
    /// Reads the own horse's rocket start result from the plugin. 0 means no result yet, 1 is a
    /// success, and any other value is a failure. The effect is updated until isEnd, and then
    /// m_is_rocket_start_end stops any further checks for this race. Replays never show it.
    /// </summary>
    private void rocketStartUpdate()
    {
        if (m_is_rocket_start_end) { return; }
        if (mGameCtx.mIsReplay) { return; }

        PluginImport.RaceProcOut.Horse horse = m_plugin_import.GetRaceHorse(m_my_id);
        m_rocket_start = horse.rocket_start;

        switch (m_rocket_start)
        {
            case 0:
                break;
            case 1:
                // 成功した場合
                m_rocket_start_obj.SetActive(true);
                m_rocket_start_comp.m_type = RocketStartManager.Type.Success;
                m_rocket_start_comp.callStart();
                break;
            default:
                //  失敗したばあい
                m_rocket_start_obj.SetActive(true);
                m_rocket_start_comp.m_type = RocketStartManager.Type.Failure;
                m_rocket_start_comp.callStart();
                break;
        }

        // 0以外のときはロケットスタートの更新を行う
        if (m_rocket_start != 0)
        {
            m_rocket_start_comp.callUpdate();
            if (m_rocket_start_comp.isEnd())
            {

                ObjectUtil.destroyGameObject(ref m_rocket_start_obj);

                m_is_rocket_start_end = true;
                
            }
        }
    }

    public void RS_RACE_MAIN_Init()
    {
        m_scene = RaceSceneCamera.SCENE.SCENE_RACEMAIN;

        // Replays switch the camera to the race-main scene and force the normal camera at once.
        if (mGameCtx.mIsReplay)
        {
            m_race_scene_camera_comp.ctrlCamera(m_scene);
            m_race_scene_camera_comp.forceNormalCamera();
        }

        // 土煙設定
        for (int i = 0; i < MAX_PLAYER_NUM; ++i)
        {
            // Dust is turned on for every horse when the main race begins.
            m_horses[i].setDustEmit(true);
        }

        // Tells the sync component that the race has started, but only in P2P races that have one.
        if (m_is_p2p && m_network_state_sync_comp != null)
        {
            m_network_state_sync_comp.SetRaceStart(true);
        }
    }

    public void RS_RACE_MAIN_Proc()
    {
        // The rocket start is checked before the race step in each frame.
        rocketStartUpdate();

        raceUpdate();
    }

    public void RS_RACE_MAIN_Term()
    {
        // Destroys the rocket start effect if it is still running when the race leaves its main
        // state.
        ObjectUtil.destroyGameObject(ref m_rocket_start_obj);
    }

    public void RS_GOAL_Init()
    {
        // From here on the race GUI and the course map are destroyed, so states after the goal
        // must not use m_gui_obj or m_course_map_obj.
        ObjectUtil.destroyGameObject(ref m_gui_obj);
        ObjectUtil.destroyGameObject(ref m_course_map_obj);

        // 終了だからlive削除
        destroyLive();

        m_cnt = 0;

        // AISAC停止
        cheersAisacCtrl(false, false);
        gallopAisacCtrl(false);
    }

    public void RS_GOAL_Proc()
    {
        // Waits until the plugin reports that every horse has finished. Networked races then add
        // one more sync point before RS_GOAL_WAIT.
        if (m_plugin_import.RaceIsEnd())
        {
            if (m_network_state_sync_comp)
            {
                // 同期ポイントをはさんでおく
                m_network_state_sync_comp.setState(NetworkStateSync.NETWORK_STATE.NS_RACEMAIN_WAIT);
            }

            m_rs_state.Set(RACE_STATE.RS_GOAL_WAIT);

        }
    }

    public void RS_GOAL_Term()
    {

    }
}
