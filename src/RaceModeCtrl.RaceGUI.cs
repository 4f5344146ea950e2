/*
 * Builds and drives the race screen's interface: the pre-race target panel, the data-match and
 * club-match info objects, the status bar along the bottom, the course map with its assist layers,
 * and the gallop and crowd sounds. Several methods share m_target_obj, which holds whichever of
 * the target panel, data-match title or club info instance is current; onFinishRaceMatchInfo
 * destroys it when the match-info phase ends. courseMapUpdate compares the newly chosen texture
 * state with the state saved by the previous call, so map layers and assist-button effects change
 * only on a transition. RaceGUIStartInit fills the result-number objects that finalStraightStart
 * later hides, so it must run first.
 */
using UnityEngine;
using Util;
using System;
using System.Text;



public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	/// <summary>
	/// Either destroys m_target_obj or fills its three text fields with this race's goal and leaves
	/// it inactive. Tutorials, P2P races other than world-rank matches, replays and promotion races
	/// destroy it at once. Demotion races keep the object but strip its texts, base and emblems.
	/// The remaining cases choose the texts by race category.
	/// </summary>
	void targetGUIStartInit()
	{
		if(m_is_tutorial){
			ObjectUtil.destroyGameObject(ref m_target_obj);
			return;
		}


		// In P2P play the panel survives only for world-rank matches.
		if(m_is_p2p && !mGameCtx.mIsWorldRankMatch){
			ObjectUtil.destroyGameObject(ref m_target_obj);
			return;
		}


		if(mGameCtx.mIsReplay){
			// リプレイは表示しない
			ObjectUtil.destroyGameObject(ref m_target_obj);
			return;
		}
		
		if(rankMode_ == OwnerRankResult.RankMode.Promote){
			// 昇格レースは表示しない
			ObjectUtil.destroyGameObject(ref m_target_obj);
			return;
		}



		// These child lookups run only after every early exit that destroys the object, and the
		// prefab must contain text_1, text_2 and text_3.
		SpriteText title_txt = m_target_obj.transform.Find("text_1").GetComponent<SpriteText>();
		SpriteText content_txt_1 = m_target_obj.transform.Find("text_2").GetComponent<SpriteText>();
		SpriteText content_txt_2 = m_target_obj.transform.Find("text_3").GetComponent<SpriteText>();


		// Demotion is the only path that keeps the "defence" child. Every other path destroys
		// "defence" and goes on to fill the texts.
		if(rankMode_ == OwnerRankResult.RankMode.Demote){
			// 降格レース
			UnityEngine.Object.Destroy(title_txt.gameObject);
			UnityEngine.Object.Destroy(content_txt_1.gameObject);
			UnityEngine.Object.Destroy(content_txt_2.gameObject);

			GameObject bra = m_target_obj.transform.Find("base").gameObject;
			GameObject time_em = m_target_obj.transform.Find("emblem1").gameObject;
			GameObject rival_em = m_target_obj.transform.Find("emblem2").gameObject;
			
			UnityEngine.Object.Destroy(bra);
			UnityEngine.Object.Destroy(time_em);
			UnityEngine.Object.Destroy(rival_em);
			
			return;
		}else{
			
			GameObject exp = m_target_obj.transform.Find("defence").gameObject;
			UnityEngine.Object.Destroy(exp);
		}


		switch((_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory)
		{
		case _NetTask.RaceCategory.RACE_CATEGORY_HORSE_PROMOTE:
			// グレード昇格レース
			{
				title_txt.Text = "昇格条件";
				
				string txtstr = string.Empty;
				// mTargetRank is zero-based. A value of 0 shows the winning text; any other value
				// is shown plus one, so mTargetRank 2 displays "3着以上".
				if(mGameCtx.m_raceInitData.mTargetRank == 0)
				{
					txtstr = "優勝";
				}else{
					txtstr = (mGameCtx.m_raceInitData.mTargetRank + 1) + "着以上";
				}
				content_txt_1.Text = txtstr;
				content_txt_2.Text = "条件クリアでグレード昇格";
			}
			break;

		case _NetTask.RaceCategory.RACE_CATEGORY_G3:
		case _NetTask.RaceCategory.RACE_CATEGORY_OPEN_SP:
		case _NetTask.RaceCategory.RACE_CATEGORY_OPEN:
		case _NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE:
		{
			// ライバル馬出現レース
			bool isRival = false;
			string name_rival = string.Empty;
			
			// Takes the first entry whose player-type flags contain the rival bit. The name is
			// read from the plugin's init output at the same index, so the two arrays must line up
			// by entry. If no entry has the bit, the panel is destroyed.
			for(int i = 0 ; i < MAX_PLAYER_NUM ; i++){
				_NetTask.RACEPLAYER_TYPE type_ = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[i];
				
				if((type_ & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_RIVAL){
					isRival = true;
					
					name_rival = m_plugin_import.GetRaceInitOut().entries[i].horse.name_s;
					break;
				}
			}
			
			if(isRival){
				title_txt.Text = "ライバル馬出現";
				content_txt_1.Text = name_rival;
				content_txt_2.Text = "ライバルに勝利でボーナス";
			}else{
				ObjectUtil.destroyGameObject(ref m_target_obj);
				return;
			}
		}
			break;
		default:
			{
				// A target time of 0 means there is no target, so the panel is removed. Otherwise
				// the time is formatted by RaceUtil.getTimeString.
				if(mGameCtx.m_raceInitData.mTargetTime == 0){
					ObjectUtil.destroyGameObject(ref m_target_obj);
					return;
				}
				title_txt.Text = "目標タイム";
				content_txt_1.Text = RaceUtil.getTimeString((int)mGameCtx.m_raceInitData.mTargetTime);
				content_txt_2.Text = "目標タイムクリアでボーナス";
			}
			break;
		}
		// The filled panel is left inactive and shows only after something re-enables it.
		m_target_obj.SetActive(false);
	}

	/// <summary>
	/// Assigns a fresh data-match title instance to m_target_obj. Start and OwnerClassPromote are
	/// passed through unchanged. Any other type is worked out from finishing ranks, where 0 means
	/// first place and lower numbers are better.
	/// </summary>
	void createDataMatchTitle(DataMatchTitle.Type type)
	{
		m_target_obj = GameObject.Instantiate(m_data_match_title_prefab);

		if(type == DataMatchTitle.Type.Start){
			m_target_obj.GetComponent<DataMatchTitle>().type_ = DataMatchTitle.Type.Start;
		}else if(type == DataMatchTitle.Type.OwnerClassPromote){
			m_target_obj.GetComponent<DataMatchTitle>().type_ = DataMatchTitle.Type.OwnerClassPromote;
		}else{
			DOCMCALC_CS_RESULT.Horse resultInfo = m_plugin_import.GetRaceHorseResult(m_my_id);
			DataMatchTitle dataMatchTitle = m_target_obj.GetComponent<DataMatchTitle>();
			if(resultInfo.result <= 0){
				dataMatchTitle.type_ = DataMatchTitle.Type.PerfectWin;
				dataMatchTitle.rivalType_ = DataMatchTitle.Type.Lose;
			}else{
				// 対戦相手
				int rival_horseIndex = m_plugin_import.getUserId2HorseId(mGameCtx.m_raceInitData.mTargetUserID);
				byte rivalRank = m_plugin_import.GetRaceHorseResult(rival_horseIndex).result;
				// Compares my rank with that of the target user's horse. With me 2nd (1) and the
				// rival 5th (4), 4 > 1 gives Win. If the rival finished first (0), the rival is
				// marked PerfectWin.
				if(rivalRank > resultInfo.result){
					dataMatchTitle.type_ = DataMatchTitle.Type.Win;
					dataMatchTitle.rivalType_ = DataMatchTitle.Type.Lose;
				}else{
					dataMatchTitle.type_ = DataMatchTitle.Type.Lose;
					// 相手が一位
					if(rivalRank == 0){
						dataMatchTitle.rivalType_ = DataMatchTitle.Type.PerfectWin;
					}else{
						dataMatchTitle.rivalType_ = DataMatchTitle.Type.Lose;
					}
				}
			}
		}
	}

	/// <summary>
	/// The club-match info panel is also kept in m_target_obj and is given the scene camera, the
	/// input handler and this controller.
	/// </summary>
	void createClubMatchInfo(){
		m_target_obj = GameObject.Instantiate(m_club_info_prefab);
		m_target_obj.GetComponent<RaceClubInfo>().initialize(m_race_scene_camera_comp.m_camera_comp,m_input, this);
	}

	public float getMatchTimer(){return m_matchTimer;}

	/// <summary>
	/// Subtracts each frame's delta time. Every call made once the value is at or below zero
	/// triggers onFinishRaceMatchInfo.
	/// </summary>
	void updateMatchTimer(){
		m_matchTimer -= Time.deltaTime;
		if(m_matchTimer <= 0.0f){
			onFinishRaceMatchInfo();
		}
	}

	/// <summary>
	/// These wrappers ignore a null object, so callers can pass panels that were already destroyed.
	/// </summary>
	void setVisible(GameObject obj , bool visible){
		if(null != obj){
			obj.SetActive(visible);
		}
	}

	void setVisibleRaceClubInfo(GameObject obj , bool visible){
		if(null != obj){
			obj.GetComponent<RaceClubInfo>().setVisible(visible);
		}
	}

	void setOnClickChangeClub(GameObject obj , bool enable,EZValueChangedDelegate onClick0,EZValueChangedDelegate onClick1){
		if(null != obj){
			obj.GetComponent<RaceClubInfo>().setOnClickChangeClub(enable,onClick0,onClick1);
		}
	}
	
	void setVisible(WarmUpPanelScript obj , bool visible){
		if(null != obj){
			obj.gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// dir 0 and 1 stand for left and right. In a replay, dir 2 ends the info phase, and any other
	/// value toggles between the target and horse-info pages, with unknown states going to the
	/// target page. Outside replays dir is ignored and each call steps target → warm-up → horse
	/// info → target; any other state is left unchanged.
	/// </summary>
	public void onNextRaceMatchInfo(int dir){
		if(mGameCtx.mIsReplay){
			if(dir == 2){
				onFinishRaceMatchInfo();
			}else{
				//dir = 0 : 左
				//dir = 1 : 右
				switch(m_rs_state.Get()){
				case RACE_STATE.RS_RACE_TARGET:
					m_rs_state.Set(RACE_STATE.RS_HORSE_INFO);
					break;
				case RACE_STATE.RS_HORSE_INFO:
				default:
					m_rs_state.Set(RACE_STATE.RS_RACE_TARGET);
					break;
				}
			}
		}else{
			//dir = 0 : 左
			//dir = 1 : 右
			switch(m_rs_state.Get()){
			case RACE_STATE.RS_RACE_TARGET:
				m_rs_state.Set(RACE_STATE.RS_WARM_UP);
				break;
			case RACE_STATE.RS_HORSE_INFO:
				m_rs_state.Set(RACE_STATE.RS_RACE_TARGET);
				break;
			case RACE_STATE.RS_WARM_UP:
				m_rs_state.Set(RACE_STATE.RS_HORSE_INFO);
				break;
			}
		}
	}

	/// <summary>
	/// Allowance-grade races jump straight to RS_STARTER. Other grades end the starter state,
	/// switch the camera to the title scene and move to RS_RACE_INFO. In P2P, a networked
	/// input-sync object is spawned and started with this player's entry ID, and it is kept in
	/// m_netInputSyncObj.
	/// </summary>
	public void onFinishRaceMatchInfo(){
		if(mGameCtx.mCurrRaceProgram.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_ALLOWANCE){
			//新馬は演出なしだから飛ばす
			//一旦飛ばすのやめる
			m_rs_state.Set(RACE_STATE.RS_STARTER);
		}else{
			RS_STARTER_Term();
			m_scene = RaceSceneCamera.SCENE.SCENE_DISP_TITLE;
			m_rs_state.Set(RACE_STATE.RS_RACE_INFO);
		}

		
		if(m_is_p2p){
			
			GameObject refObj = PhotonNetwork.Instantiate("NetInputSyncPrefab", Vector3.zero, Quaternion.identity, 0);
			NetInputSync refComp = refObj.GetComponent<NetInputSync>();
			refComp.callStart(mGameCtx.m_my_entryID);
			
			m_netInputSyncObj = refObj;
			
			
		}
		
		// m_target_obj must carry RaceClubInfo at this point, because terminate is called on it
		// before the object is destroyed.
		if(m_target_obj){
			m_target_obj.GetComponent<RaceClubInfo>().terminate();	
			ObjectUtil.destroyGameObject(ref m_target_obj);
		}

		if(m_daily_program_obj){	
			//titlebarの移動(daily_program_objを破棄してしまうと一緒に消えてしまうので)
			m_daily_program_obj.transform.Find("titlebar").parent = m_result_program_obj.transform;
			ObjectUtil.destroyGameObject(ref m_daily_program_obj);
		}
		
		//Result用はちょっと早めに消す
		m_result_program_obj.SetActive(false);
		
		
		// The winning-run text is cleared, the intro BGM is stopped and the warm-up is torn down
		// before the fanfare starts.
		m_wining_run_txt_comp.Text = string.Empty;
		
		raceIntroBGMCtrl(false);
		termWarmUp();
		
		fanfareSeStart();
	}
	
	
	/// <summary>
	/// The instance is named LiveName and parented under this object, because destroyLive looks it
	/// up by that child name.
	/// </summary>
	void createLive(){
		GameObject refObj = Instantiate(livePrefab_);
		refObj.name = LiveName;
		refObj.transform.parent = this.transform;
	}
	void destroyLive(){
		Transform chTrans = this.transform.FindChild(LiveName);
		if(null != chTrans){
			Destroy(chTrans.gameObject);
		}
	}
	
	/// <summary>
	/// Fills the bottom GUI bar using absolute scene paths under RaceMainGUI, and every one of
	/// those objects must exist. The texts come from the plugin's init output for my entry (name,
	/// popularity, going) and from mGameCtx.mCurrHorseData (leg type, ground, sex, coat, record,
	/// earnings).
	/// </summary>
	void RaceGUIStartInit()
	{
		GameObject nameP = GameObject.Find("RaceMainGUI/window_under_gui_prefab/name_p01_prefab");
		GameObject nameT = GameObject.Find("RaceMainGUI/window_under_gui_prefab/name_pt01_prefab");

		// Replays show no gate-number name plates, so both placeholders are removed.
		if(mGameCtx.mIsReplay){
			UnityEngine.Object.Destroy(nameP);
			UnityEngine.Object.Destroy(nameT);

		}else{
			// unum is the zero-based gate number plus one. For gates below 3 the scene's own plate
			// stays. From gate 3 up, it is replaced by the prefab that convUnum2namep selects,
			// placed at the placeholder's position.
			int unum = m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.unum+1;
			
			if(unum<3){
				
			}else{
				
				int prefabnumber =  convUnum2namep(unum);
				
				GameObject nameBaru =  UnityEngine.Object.Instantiate(m_name_p_prefab[prefabnumber], nameP.transform.position,nameP.transform.rotation);
				nameBaru.transform.parent = m_gui_obj.transform;
				UnityEngine.Object.Destroy(nameP);
			}
			
			// The second plate is kept only for gate 1. Otherwise it is replaced by
			// m_name_pt_prefab[unum-2], so gate 4 uses index 2.
			if(unum==1){
				
			}else{
				GameObject nameTBaru =  UnityEngine.Object.Instantiate(m_name_pt_prefab[unum-2], nameT.transform.position,nameT.transform.rotation);
				
				nameTBaru.transform.parent = m_gui_obj.transform;
				UnityEngine.Object.Destroy(nameT);
			}
		}
		
		//馬場
		GameObject condBase = GameObject.Find("RaceMainGUI/window_under_gui_prefab/condition_bord_prefab/control_text");
		
		condBase.GetComponent<SpriteText>().Color = DOCMStringUtil.getRgcondStrColor((DOCMParam.GRCOND)m_plugin_import.GetRaceInitOut().condition);
		condBase.GetComponent<SpriteText>().Text = DOCMStringUtil.getRgcondStr((DOCMParam.GRCOND)m_plugin_import.GetRaceInitOut().condition);

		//脚質
		GameObject condBase2 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/reg_text_prefab");
		condBase2.GetComponent<SpriteText>().Text = DOCMStringUtil.getLegTypeStr((DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType);
		condBase2.GetComponent<SpriteText>().Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType);

		//人気
		GameObject condBase3 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/popular_text_prefab");
		// favorite is zero-based, so a stored 0 is shown as 1.
		condBase3.GetComponent<SpriteText>().Text = (m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.favorite+1) +"人気";

		//芝/ダート
		GameObject condBase4 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/horse_info_text_2_prefab");
		condBase4.GetComponent<SpriteText>().Text = DOCMStringUtil.getGroundTypeStr((DOCMParam.GROUND_TYPE)mGameCtx.mCurrHorseData.mGroundType, 0);
		condBase4.GetComponent<SpriteText>().Color = DOCMStringUtil.getGroundTypeStrColor((DOCMParam.GROUND_TYPE)mGameCtx.mCurrHorseData.mGroundType);
		
		//牡牝
		GameObject condBase5 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/horse_info_text_1_prefab");
		condBase5.GetComponent<SpriteText>().Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)mGameCtx.mCurrHorseData.mSexType);
		condBase5.GetComponent<SpriteText>().Color = DOCMStringUtil.getSexTypeStrColor((DOCMParam.SEX_TYPE)mGameCtx.mCurrHorseData.mSexType);
		
		//毛色,戦歴,獲得賞金
		GameObject condBase6 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/horse_info_text_3_prefab");
		condBase6.GetComponent<SpriteText>().Text = DOCMStringUtil.getFurColorTypeStr((DOCMParam.FURCOLOR_TYPE)mGameCtx.mCurrHorseData.mFurColor) + " "+ mGameCtx.mCurrHorseData.mRaceCount+"戦"+mGameCtx.mCurrHorseData.mWinCount+"勝 "+DOCMStringUtil.getEarningStr(mGameCtx.mCurrHorseData.mEarnings, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
		
		
		//馬の名前
		GameObject condBase7 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/nameTextPrefab");
		condBase7.GetComponent<SpriteText>().Text = m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.name_s;
		

		//コース情報		
		GameObject condBase8 = GameObject.Find("RaceMainGUI/window_under_gui_prefab/course_info_prefab");
		DOCMParam.RaceProgram rp = mGameCtx.mCurrRaceProgram;
		// Uses a shared temporary builder from GameStatic and assembles a space, the course name,
		// a space and the ground type. The out-course marker is added only for INOUT_TYPE_OUT,
		// then the distance in metres, and finally the race name appended by getRaceNameString.
		// The finished text is auto-scaled with the value 33.
		StringBuilder sb_ = GameStatic.getTempStrBuilder();
		sb_.Append(" ");
		sb_.Append(rp.mCourseName);
		sb_.Append(" ");
		sb_.Append(DOCMStringUtil.getGroundTypeStr(rp.mGroundType, (int)rp.mCourseID));
		//脚質は省く
		if(rp.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT){
			sb_.Append(DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}
		sb_.AppendFormat(" {0}m ", rp.mDistance);
		mGameCtx.getRaceNameString(sb_);

		string txt = sb_.ToString();

		condBase8.GetComponent<SpriteText>().Text  = txt;

		DOCMStringUtil.raceNameAutoScale(txt,condBase8,33);
		
		
		// Slot 0 reuses the scene's first result-number object. Slots 1 and up are cloned from
		// m_result_number_prefab[i-1] at the same position, parented to the base and hidden.
		// m_before_rank_id starts at 0 because finalStraightStart uses it to index this array.
		m_result_number_base_obj = m_gui_obj.transform.Find("window_under_gui_prefab/result_number_base_prefab").gameObject;
		
		GameObject obj = GameObject.Find("RaceMainGUI/window_under_gui_prefab/result_number01_prefab");
		
		m_result_number_obj[0] = obj;
		
		for(int i = 1 ; i < MAX_PLAYER_NUM ; i++){
			m_result_number_obj[i] = UnityEngine.Object.Instantiate(m_result_number_prefab[i-1],obj.transform.position,obj.transform.rotation);
			m_result_number_obj[i].transform.parent = m_result_number_base_obj.transform;
			m_result_number_obj[i].SetActive(false);
		}
		
		m_before_rank_id = 0;
		
		// All 16 number objects are hidden. Only the first three record their starting position
		// and reset their previous number.
		for(int i = 0 ; i < 16 ; i++){
			if(i < 3){
				m_number_pos[i] = m_number_obj[i].transform.position;
				m_before_number[i] = 0;
			}
			m_number_obj[i].SetActive(false);
		}
		
		
		m_heart_eff_comp = GameObject.Find("RaceMainGUI/Hearts/RaceStatusHeartEffectPrefab").GetComponent<StatusHeartEffect>();
		
		
		// Only the button is null-checked, so the gradient object is expected to exist whenever
		// the button does.
		if(null != m_assist_button_obj){
			m_assist_button_obj.SetActive(false);
			m_assist_grad_obj.SetActive(false);
		}
		
		m_distance_text_comp.Text = rp.mDistance.ToString()+"m";
	}

	/// <summary>
	/// Outside the tutorial, moves the MapPos child up by CourseMapCameraOffsetY; the tutorial
	/// zeroes the offset instead. Tutorial 2 forces the last-spurt leg type before the map is
	/// initialised. The viewport is then shifted and scaled to fit the centred virtual screen.
	/// </summary>
	public void courseMapCreate()
	{
		if (m_is_tutorial)
		{
			CourseMapCameraOffsetY = 0;
		}else{
			Transform tf = m_course_map_obj.transform.Find("MapPos");
			tf.transform.localPosition = new Vector3(tf.transform.localPosition.x,tf.transform.localPosition.y + CourseMapCameraOffsetY,tf.transform.localPosition.z);
		}
		
		DOCMParam.COURSE course_id = (DOCMParam.COURSE)mGameCtx.mCurrRaceProgram.mCourseID;
		DOCMParam.LEG_TYPE leg_type = (DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType;
		uint track_id = mGameCtx.mCurrRaceProgram.mTrackID;
	
		if (mGameCtx.m_curr_tutorial_id == 2) { leg_type = DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT; }

		m_course_map_comp.Init(course_id, leg_type, track_id);


		// w_rate is half the horizontal margin around the virtual screen, as a fraction of screen
		// width. With a 1280-pixel screen and a 960-pixel virtual width it is (320 × 0.5) / 1280 =
		// 0.125. h_rate does the same vertically and adds the map offset scaled to the screen
		// height.
		float w_rate = (Screen.width - GameStatic.VirtualScreenWidth) * 0.5f / (float)Screen.width;
		float h_rate = ((Screen.height - GameStatic.VirtualScreenHeight) * 0.5f / (float)Screen.height) + ((CourseMapCameraOffsetY/640.0f) *  GameStatic.VirtualScreenHeight / Screen.height);
	
		m_course_map_comp.mViewPortRect.x += w_rate;
		m_course_map_comp.mViewPortRect.y += h_rate;

		// The size is scaled by the virtual-to-real ratio, 960/1280 = 0.75 in the example above,
		// so the rect stays inside the virtual area.
		m_course_map_comp.mViewPortRect.width *= GameStatic.VirtualScreenWidth / (float)Screen.width;
		m_course_map_comp.mViewPortRect.height *= GameStatic.VirtualScreenHeight / (float)Screen.height;

		m_course_map_comp.setMode(CourseMap.STATE.STATE_RENDER_POLY);
		m_course_map_comp.ArrowEnable(false); //矢印は無条件で非表示に変更
	}

	/// <summary>
	/// Progress is my horse's now_dis divided by the race distance. The result is true if that
	/// progress falls in either the leg-type window or the final-straight window of
	/// CourseMapBuilder.
	/// </summary>
	public bool isAutoCourseMapAppear()
	{
		bool ret = false;
		float race_distance_rate = m_plugin_import.GetRaceHorse(m_my_id).now_dis / m_plugin_import.GetRaceInitOut().distance;
		ret |= CourseMapBuilder.isOnAutoLeg((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
		//こっちは直線だけなので、intとかは検索する意味はない。
		ret |= CourseMapBuilder.isOnAutoStraight((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
		return ret;
	}

	public bool isAutoFinalStraight()
	{
		float race_distance_rate = m_plugin_import.GetRaceHorse(m_my_id).now_dis / m_plugin_import.GetRaceInitOut().distance;
		//こっちは直線だけなので、intとかは検索する意味はない。
		return CourseMapBuilder.isOnAutoStraight((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
	}

	public float getMyRemDis()
	{
		return m_plugin_import.GetRaceHorse(m_my_id).rem_dis;
	}

	// モブモブアシストリセット時に、オフ完全表示は即オフ
	bool isMotAssistResetAllOff()
	{
		// True only when the previous map state was TEX1_ON and my horse is a stretch runner or
		// last-spurt type. courseMapUpdate reads it before it overwrites
		// m_before_course_map_tex_state.
		bool ret = false;
		if((m_before_course_map_tex_state == COURSE_MAP_TEX.TEX1_ON) &&
		   ((m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.legType == (uint)DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER) ||
		 (m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.legType == (uint)DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT))){
			ret = true;
		}
		return ret;
	}

	// モブモブアシストリセット時に、アウト完全表示は即オン
	bool isMotAssistResetTexOn()
	{
		// Same leg-type test with no state check. It is used when entering TEX2_ON.
		bool ret = false;
		if((m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.legType == (uint)DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER) ||
			(m_plugin_import.GetRaceInitOut().entries[m_my_id].horse.legType == (uint)DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT)){
			ret = true;
		}
		return ret;
	}
		
	/// <summary>
	/// Each call picks a texture state from the race progress, and only on a change of state does
	/// it switch the visible map layer and the assist-button effect.
	/// </summary>
	public void courseMapUpdate()
	{
		//距離 / 全長
		float race_distance_rate = m_plugin_import.GetRaceHorse(m_my_id).now_dis / m_plugin_import.GetRaceInitOut().distance;

		
		TransformUtil.Position3 pos = new TransformUtil.Position3();
		// x and z are negated to move the horse position into the map's space for the arrow.
		pos.set(-m_plugin_import.GetRaceHorse(m_my_id).x , m_plugin_import.GetRaceHorse(m_my_id).y , -m_plugin_import.GetRaceHorse(m_my_id).z);
		m_course_map_comp.SetArrowPos(pos.toBasicVector3());
		
		
		// m_race_control equal to 1 selects assist mode.
		bool is_assist_mode = (mGameCtx.m_race_control == 1);

		if(is_assist_mode)
		{
			//前の状態を取り出す
			COURSE_MAP_TEX cur_course_map_tex_state = m_course_map_tex_state;
			
			//OR検査に変える(円コース直後に直線にさしかかる場合があるから)
			bool res1_ = CourseMapBuilder.isOnAutoLeg((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
			bool res2_ = CourseMapBuilder.isOnAutoStraight((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
			
			// The leg window takes priority over the straight window when both match, and ALL_OFF
			// applies when neither does. Leaving TEX1_ON clears the whip button's active-correct
			// stack.
			if(res1_){
				m_course_map_tex_state = COURSE_MAP_TEX.TEX1_ON;
			}else if(res2_){
				m_course_map_tex_state = COURSE_MAP_TEX.TEX2_ON;
			}else{
				m_course_map_tex_state = COURSE_MAP_TEX.ALL_OFF;
			}
			if((m_course_map_tex_state != cur_course_map_tex_state) && (cur_course_map_tex_state == COURSE_MAP_TEX.TEX1_ON)){
				m_assist_whip_bt_copm.clearActiveCorrectStack();
			}
		}else{
			//オートはループさせるのでここで状態を確定させる
			//EXPはリセットすレバ繰り返しなので何も必要ない
			
			bool res1_ = CourseMapBuilder.isOnManual((DOCMParam.LEG_TYPE)(mGameCtx.mCurrHorseData.mLegType),race_distance_rate);
			
			// Manual mode has only two states, so the map never turns fully off here.
			if(res1_){
				m_course_map_tex_state = COURSE_MAP_TEX.TEX1_ON;
			}else{
				m_course_map_tex_state = COURSE_MAP_TEX.TEX2_ON;
			}
			
			
		}
		
		if(m_before_course_map_tex_state != m_course_map_tex_state)
		{
			// A manual front runner is forced to ALL_OFF. Because the forced value is the one
			// stored, the next call sees a change again and re-applies layer 0.
			if(!is_assist_mode && mGameCtx.mCurrHorseData.mLegType == (uint)DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER)
			{
				m_course_map_tex_state = COURSE_MAP_TEX.ALL_OFF;
			}
			
			switch(m_course_map_tex_state)
			{
			// Exactly one of layers 0, 1 and 2 is enabled, for ALL_OFF, TEX1_ON and TEX2_ON
			// respectively. The out effect is skipped when isMotAssistResetAllOff holds.
			case COURSE_MAP_TEX.ALL_OFF:
				m_course_map_comp.RenderMapEnable(0,true);
				m_course_map_comp.RenderMapEnable(1,false);
				m_course_map_comp.RenderMapEnable(2,false);

				if(null != m_assist_button_obj){

					
					// 条件付きオフ時は完全にオフになる
					if(isMotAssistResetAllOff()){
						// 何もしない
					}else{
						if(null != m_assist_bt_main_eff_comp){
							m_assist_bt_main_eff_comp.setAbmeState(AssistButtonMainEff.ABME_STATE.ABME_OUT_START_EFF);
						}
					}
				}
				break;
			case COURSE_MAP_TEX.TEX1_ON:
				m_course_map_comp.RenderMapEnable(0,false);
				m_course_map_comp.RenderMapEnable(1,true);
				m_course_map_comp.RenderMapEnable(2,false);
				if(null != m_assist_button_obj){
					if(null != m_assist_bt_main_eff_comp){
						m_assist_bt_main_eff_comp.setAbmeState(AssistButtonMainEff.ABME_STATE.ABME_IN_START_EFF);
					}
				}
				break;
			case COURSE_MAP_TEX.TEX2_ON:
				m_course_map_comp.RenderMapEnable(0,false);
				m_course_map_comp.RenderMapEnable(1,false);
				m_course_map_comp.RenderMapEnable(2,true);
				if(null != m_assist_button_obj){
					// 条件付きオン時は完全にオンになる
					if(isMotAssistResetTexOn()){
						// 何もしない
					}else{
						if(null != m_assist_bt_main_eff_comp){
							m_assist_bt_main_eff_comp.setAbmeState(AssistButtonMainEff.ABME_STATE.ABME_IN_START_EFF);
						}
					}
				}
				break;
			}
		}
		
		// Saved only after the switch, so the helper checks above see the previous call's state.
		m_before_course_map_tex_state = m_course_map_tex_state;
	}

	/// <summary>
	/// On start, the array 0..6 is partially shuffled (Fisher–Yates over the first four slots),
	/// which gives four distinct gallop IDs out of seven. Each one plays at a random pitch between
	/// pitchRangeMin and pitchRangeMax. A stop call fades out the same four, so it relies on an
	/// earlier start having filled m_gallop_play_id.
	/// </summary>
	void gallopAisacCtrl(bool isStart)
	{
		// レース開始時にランダムで音を鳴らす
		if(isStart){
			
			int gallopCount = 7;
			
			m_gallop_play_id = new int[gallopCount];
			
			for(int i = 0 ; i < gallopCount ; i++){
				m_gallop_play_id[i] = i;
			}
			
			// ランダムにシャッフルして選ぶ
			for (int i = 0 ; i < 4; i++){
				int swapIndex = UnityEngine.Random.Range(i, gallopCount);
				int tmp = m_gallop_play_id[i];
				m_gallop_play_id[i] = m_gallop_play_id[swapIndex];
				m_gallop_play_id[swapIndex] = tmp;
			}
		}
		
		if(isStart){
			for(int i = 0 ; i < 4 ; i++){
				float r = UnityEngine.Random.Range(pitchRangeMin, pitchRangeMax);
				mRaceBeforeSetting.RaceAisacManager.play((RaceAisacAudioManager.ID)m_gallop_play_id[i],r);
			}
		}else{
			for(int i = 0 ; i < 4 ; i++){
				mRaceBeforeSetting.RaceAisacManager.startFadeOut((RaceAisacAudioManager.ID)m_gallop_play_id[i]);
			}
		}
	}

	/// <summary>
	/// The race grade picks the crowd track: allowance gets CheersL, G3/G2 get CheersM, and
	/// G1/world races get CheersS. Other grades keep Num, and nothing plays. During the winning run
	/// the choice is overridden by CheersAll when isWinnerAction accepts my result, and by CheersS
	/// otherwise. A stop call must pass the same flags as the start to reach the same ID.
	/// </summary>
	void cheersAisacCtrl(bool isStart, bool isWinningRun){
		
		//ここの分岐はAISAC想定なので別物
		RaceAisacAudioManager.ID id = RaceAisacAudioManager.ID.Num;
		
		switch(mGameCtx.mCurrRaceProgram.mRaceGrade)
		{
		case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE:
			id = RaceAisacAudioManager.ID.CheersL;
			break;
			
		case DOCMParam.GRADE.RACE_GRADE_G3:
		case DOCMParam.GRADE.RACE_GRADE_G2:
			id = RaceAisacAudioManager.ID.CheersM;
			break;
			
		case DOCMParam.GRADE.RACE_GRADE_G1:
		case DOCMParam.GRADE.RACE_GRADE_WORLDRACE:
			id = RaceAisacAudioManager.ID.CheersS;
			break;
			
		default:
			break;
		}
		
		if(isWinningRun){
			DOCMCALC_CS_RESULT.Horse c_ = m_plugin_import.GetRaceHorseResult(m_my_id);
			uint at_ = c_.result;
			
			if(RaceUtil.isWinnerAction((int)at_)){
				
				id = RaceAisacAudioManager.ID.CheersAll;
			}else{
				id = RaceAisacAudioManager.ID.CheersS;
			}
		}
		
		if(id != RaceAisacAudioManager.ID.Num)
		{
			if(isStart){
				mRaceBeforeSetting.RaceAisacManager.play(id, 1.0f);
				mRaceBeforeSetting.RaceAisacManager.startFadeIn(id);
			}else{
				mRaceBeforeSetting.RaceAisacManager.startFadeOut(id);
			}
		}
	}

	/// <summary>
	/// Hides the result-number base, the current rank object and all 16 number objects, then starts
	/// the radar's up motion. Crowd sound starts unless the auto-race replay is being skipped.
	/// </summary>
	void finalStraightStart()
	{
		m_result_number_base_obj.SetActive(false);
		m_result_number_obj[m_before_rank_id].SetActive(false);
		m_race_rader_ctrl_comp.upStart();
		for(int i = 0 ; i < 16 ; i++){
			m_number_obj[i].SetActive(false);
		}
		
		if(!isAutoRaceReplaySkip)cheersAisacCtrl(true,false);
	}
}
