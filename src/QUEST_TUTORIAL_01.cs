/*
 * Runs one tutorial quest as a set of state callbacks named State_Enter, State_Update and
 * State_Exit, which move on by sending events. While the tutorial runs, everything is masked, the
 * field menu is masked and the camera is locked. The states first check whether the first horse
 * has trained. They then wait for the training unit to appear and make that unit droppable, with
 * the camera panned to it. Next they wait for the drop, read the training sequence result, and
 * wait for the result screen to reach its confirm step. The map manager and camera script are
 * looked up lazily in Update, and the drop states rely on both being found.
 */
using UnityEngine;
using System;
using PlayMakerCustom;
using _NetTask;

public class QUEST_TUTORIAL_01 : FieldQuestBase {

	/// <summary>
	/// Null until Update finds it; TrainingDropWait_Enter dereferences it.
	/// </summary>
	private MapManagerScript					mMapManagerScript		= null;
	private MainMenuCamera						mCameraScript			= null;


	public OBJECT_TYPE					LookObjType;
	public float						mLookCount				= 0.5f;



	// チェック・ロストレーニング
	private GameObject					mUnitObj;
	private FacilityUI					mUnitUI;

	// カメラ移動関係
	private Int2						mUnitIndex;
	private Int2						mUnitMaskSize;
	private Vector3						mUnitPosition;

	void Awake()
	{
		makeMask();

		// Kept across scene loads so the tutorial continues after a scene change.
		DontDestroyOnLoad( gameObject );
		allMask(true);							// マスクをONにして操作不可にする

		QuestMng.mask_FeildMenu( true );
		MainMenuCamera.LockCamera(true);	// カメラを固定する
	}

	//　Use this for initialization
	void Start()
	{
	}


	void USE_Enter()
	{
		Binding.ShowWebViewDialog("利用規約", GameContext.createUseURL(), ((UnityEngine.Object)base.gameObject).name);
	}

	void OnDialogReturn(string msg)
	{
		send( Event.cancel);
	}

	void OnDialogOK(string msg)
	{
		send( Event.ok);
	}



	//　Update is called once per frame
	void Update()
	{
		if( mMapManagerScript == null )
		{
			// Retried every frame until the map manager exists; the first time it is found, its
			// script panel is closed and the full mask is reapplied.
			mMapManagerScript = MapManagerScript.getInstance();
			if( null != mMapManagerScript )
			{
				// ヘルプメニュー閉じる
				mMapManagerScript.CloseScriptPanel();
				allMask(true);
			}
		}

		if( mCameraScript == null )
		{
			// Found by scene path; stays null, and is searched again next frame, until that object
			// exists.
			GameObject obj = GameObject.Find( "/MainMenu/MainCameraPrefab" );
			if( null != obj )
			{
				mCameraScript = obj.GetComponent< MainMenuCamera >();
			}
		}

	}

	void OnDestroy()
	{
		allMask( false );
	}

	public void TrainingCheck_Update()
	{
		// Reads only the first horse, so the user needs at least one; a nonzero training count
		// sends ok, otherwise "notTraining".
		HorseData horse = GameContext.instance.mUserData.mHorseData[0];
		if( 0 != horse.mTrainingCount )
		{
			send( Event.ok );
		}
		else
		{
			send("notTraining");
		}
	}

	public void TrainingHorseTouchWait_Update()
	{
		// The inherited helper only searches on every other call, so a match can take two frames
		// to be seen.
		bool isTraining = isFindObjectInterval_True("/SceneRoot/MapUnitTrainingPrefab(Clone)");
		if( isTraining )
		{
			send( Event.ok );
		}
	}

	public void TrainingDropWait_Enter()
	{
		// Disables dropping for map units in general, then lets only this facility unit accept a
		// drop, and pans the camera to its centre over 0.5 seconds.
		mMapManagerScript.setUnitCanDrop(false);
		mUnitObj					= mMapManagerScript.getUnitObject( LookObjType );
		mUnitUI						= mUnitObj.GetComponent< FacilityUI >();
		mUnitUI.mIsWaitMode			= false;
		mUnitUI.mCanDrop			= true;
		mapUnitCenterPositionSet();
		mLookCount					= 0.5f;

		mCameraScript.setTranslateAnimation( mUnitPosition.x, mUnitPosition.z, mLookCount );

		allMask( false );
		MainMenuCamera.LockCameraMove(true);
	}

	public void TrainingDropWait_Update()
	{
		// The drop flags and the mask around the unit are reapplied every frame while waiting, and
		// the camera is zoomed four steps per frame.
		mMapManagerScript.setUnitCanDrop(false);
		mUnitUI.mCanDrop			= true;
		mCameraScript.OnCameraZoomUp();
		mCameraScript.OnCameraZoomUp();
		mCameraScript.OnCameraZoomUp();
		mCameraScript.OnCameraZoomUp();
		mapUnitCenterPositionSet();
		// Counts down by frame time and then holds at 0.
		if( mLookCount > 0.0f )
		{
			mLookCount -= Time.deltaTime;
		}
		else
		{
			mLookCount	= 0.0f;
		}
		// Once the unit reports it was dropped, input is masked again before moving on.
		if( mUnitUI.mIsDroped )
		{
			allMask( true );
			send( Event.ok );
		}
	}

	public void TrainingDropWait_Exit()
	{
		// Puts the unit back in wait mode and masks everything when the drop wait ends by any
		// event.
		mUnitUI.mIsWaitMode = true;

		allMask( true );
	}

	public void mapUnitPositionSet() 
	{
		// マップユニットを表示
		mUnitIndex		= new Int2(mUnitUI.mFacilityData.mPosX, mUnitUI.mFacilityData.mPosY);

		// テクスチャのサイズを更新する
		Matrix4x4 matrix		= new Matrix4x4();
		matrix					= MapManagerScript.mMatrix;

		// The map matrix maps grid x to world x and grid y to world z, with height 0.
		mUnitPosition = matrix.MultiplyPoint(new Vector3((float)mUnitIndex.x, 0, (float)mUnitIndex.y));
		mUnitMaskSize			= new Int2(mUnitUI.mPanelSize.x, mUnitUI.mPanelSize.y);

		setMask(mUnitIndex, mUnitMaskSize);
	}

	public void mapUnitCenterPositionSet() 
	{
		// マップユニットを表示
		mUnitIndex		= new Int2(mUnitUI.mFacilityData.mPosX, mUnitUI.mFacilityData.mPosY);

		// Uses the unit's own centre point instead of the matrix transform of its grid cell.
		mUnitPosition			= mUnitUI.getCenterPosition();
		mUnitMaskSize			= new Int2(mUnitUI.mPanelSize.x, mUnitUI.mPanelSize.y);

		setMask(mUnitIndex, mUnitMaskSize);
	}

	public void TrainingProgressCheck_Update()
	{
		string		fp_name			= "/SceneRoot/SeqTrainingPrefab(Clone)";
		GameObject	op				= findObjectInterval( fp_name );
		if( op != null )
		{
			SeqTraining	fp	= op.GetComponent<SeqTraining>();
			if( fp != null )
			{
				// Result 0 clears the dropped flag and cancels; 1 sends ok; any other value keeps
				// polling.
				switch( fp.getResult() )
				{
				case 0:
					mUnitUI.mIsDroped = false;
					send( Event.cancel );
					break;
				case 1:
					send( Event.ok );
					break;
				}
			}
		}
	}

	public void isTrainingEnd_Enter()
	{
		// Locks UI input on entering this state; this state does not unlock it.
		UIManager.instance.LockInput();
	}

	public void isTrainingEnd_Update()
	{
		string		fp_name			= "/SceneRoot/TrainingResultPrefab(Clone)";
		GameObject	op				= findObjectInterval( fp_name );
		if( op != null )
		{
			TrainingResult	fp	= op.GetComponent<TrainingResult>();
			if( fp != null )
			{
				// Moves on only once the result screen reaches its Confirm step.
				if( TrainingResult.ResultStep.Confirm == fp.getStep() )
				{
					send( Event.ok );
				}
			}
		}
	}
}
