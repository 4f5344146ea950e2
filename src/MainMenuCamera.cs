/*
 * Runs the main-menu orthographic camera. Each frame it polls the platform input object and
 * advances a curve-driven camera animation and a reset timer. Unless that animation is playing or
 * the mode is locked, it then pans on one-finger drags, zooms by the input's Zooming value, and
 * starts a zoom animation on double tap. The live instance sits in a static field, so static
 * helpers can lock the camera, switch mode or toggle 3D culling. OnDestroy saves the view in
 * statics and Start restores it, so a reloaded menu resumes where it was left.
 */
using UnityEngine;


public class MainMenuCamera : MonoBehaviour {
	/// <summary>
	/// Stays true only until the first Start. That Start seeds the saved view from the scene
	/// placement; later instances restore what the previous OnDestroy saved.
	/// </summary>
	private static bool bootOnce_ = true;
	/// <summary>
	/// Shared by all instances: the view that Start applies, written by the first Start and by
	/// every OnDestroy.
	/// </summary>
	private static Vector3 InitialPos = Vector3.zero;
	private static float InitialZoom = 12;

	/// <summary>
	/// Periodic timer. update adds the elapsed time and, once the sum reaches the period, subtracts
	/// one period and calls the callback. Example: with period 10, updates of 4, 4 and 4 give sums
	/// of 4, 8 and then 12, which fires and leaves 2. It fires at most once per update, even if one
	/// duration spans several periods.
	/// </summary>
	class Timer
	{
		private float period_;
		private float sum_;
		

		public delegate void OnTimer();
		private OnTimer func_;

		public Timer()
		{
			period_ = 1f;
			sum_ = 0f;
			func_ = null;
		}

		public void setFunc( OnTimer func )
		{
			func_ = func;
		}

		public void setPeriod( float period )
		{
			period_ = period;
		}

		public void reset()
		{
			sum_ = 0f;
		}
		
		public void update( float duration )
		{
			sum_ += duration;
			if( sum_ >= period_ )
			{
				sum_ -= period_;
				if( func_ != null )
				{
					func_();
				}
			}
		}
	}

	/// <summary>
	/// Applies ease curves, indexed by Target, to a camera. Behaviour is switched by swapping func_
	/// between three routines, and func_ also serves as the playing flag. Curves are sampled at the
	/// seconds elapsed since play. Once time passes TotalTime, the end callback fires and the empty
	/// routine takes over again.
	/// </summary>
	class CameraAnimation
	{
		public enum Target
		{
			OrthSize,
			PosX,
			PosZ,
			/// <summary>
			/// Count of targets, used to size the curves array.
			/// </summary>
			Num,
		}

		public delegate void OnPlayEnd();

		private delegate void UpdateFunc( float delta );

		public float TotalTime
		{
			get; set;
		}
		private Camera camera_;
		private UpdateFunc func_;
		private OnPlayEnd funcOnEnd_;
		private AnimationCurve[] curves_ = new AnimationCurve[(int)Target.Num ];
		private float time_;
		private Vector3 position_;
		

		public CameraAnimation( Camera camera )
		{
			camera_ = camera;
			func_ = updateEmptyImpl;
			time_ = 0f;
			TotalTime = 0f;
			position_ = Vector3.zero;
		}
		public void setCurve( int id, AnimationCurve curve )
		{
			curves_[id] = curve;
		}
		public void setOnPlayEndDelegate( OnPlayEnd func )
		{
			funcOnEnd_ = func;
		}
		/// <summary>
		/// True only for the full zoom-and-move routine. A position-only run started by
		/// playPosition reports false, so Update keeps handling input during it.
		/// </summary>
		public bool isPlaying()
		{
			return func_ == updateImpl;
		}
		public void play ()
		{
			time_ = 0f;
			func_ = updateImpl;
		}
		public void playPosition()
		{
			time_ = 0f;
			func_ = updatePosition;
		}
		public void stop()
		{
			func_ = updateEmptyImpl;
		}

		public void update( float delta )
		{
			func_( delta );
		}

		/// <summary>
		/// Moves only X and Z and keeps the camera's current Y. On finishing it snaps to keys[1] of
		/// each curve, the end key of a two-key EaseInOut curve, so the final position is exact
		/// rather than the last sampled value.
		/// </summary>
		private void updatePosition( float delta )
		{
			time_+= delta;
			if( time_ > TotalTime )
			{
				time_ = 0f;
				position_.x = curves_[(int)Target.PosX].keys[1].value;
				position_.y = camera_.transform.position.y;
				position_.z = curves_[(int)Target.PosZ].keys[1].value;
				camera_.transform.position = position_;

				if( funcOnEnd_ != null )
				{
					funcOnEnd_();
				}
				
				func_ = updateEmptyImpl;
			}
			else
			{
				position_.x = curves_[(int)Target.PosX].Evaluate( time_ );
				position_.y = camera_.transform.position.y;
				position_.z = curves_[(int)Target.PosZ].Evaluate( time_ );
				camera_.transform.position = position_;
			}
		}

		/// <summary>
		/// Writes orthographic size and X/Z each frame. Y is read back from the camera, so height
		/// is never animated.
		/// </summary>
		private void updateImpl( float delta )
		{
			time_+= delta;
			if( time_ > TotalTime )
			{
				time_ = 0f;

				if( funcOnEnd_ != null )
				{
					funcOnEnd_();
				}
				
				// Switching back to the empty routine makes isPlaying false, so Update resumes
				// input handling on the next frame.
				func_ = updateEmptyImpl;
			}
			else
			{
				float val = curves_[(int)Target.OrthSize].Evaluate( time_ );
				camera_.orthographicSize = val;
				
				val = curves_[(int)Target.PosX].Evaluate( time_ );
				position_.x = val;
				position_.y = camera_.transform.position.y;
				val = curves_[(int)Target.PosZ].Evaluate( time_ );
				position_.z = val;
				camera_.transform.position = position_;
			}
		}

		private void updateEmptyImpl( float delta )
		{}
	}

	/// <summary>
	/// Lock and LockMove make Update skip all input handling; the animation and timer still
	/// advance. FacilityMove swaps the drag panning for edge scrolling.
	/// </summary>
	public enum CameraMode
	{
		Main,
		Lock,
		LockMove,
		FacilityMove,
	}

	public static MainMenuCamera instance_ = null;
	
	/// <summary>
	/// Max speed passed to SmoothDamp in updateFacilityMove.
	/// </summary>
	private const float FacilityMaxCameraMove = 0.1f;

	public float mCameraSpeed = 5;	// カメラを動かすスピード
	public float mYAccel = 2;	// Y軸に加える力
	private Vector3 mPrevMousePos;	//	前フレームのマウス座標
	public const float mCamSizeMax = 60.0f;//カメラの最大縮小
	public const float mCamSizeMin = 15.0f;//カメラの最大拡大

	public float mCamSizeAdd = 1;
	public const float mInvCamSizeSpan = 1f / ( mCamSizeMax - mCamSizeMin );//カメラサイズの割合

	/// <summary>
	/// Set in Start before the saved view is restored, so it holds the scene-placed position. The
	/// zoom-out animation returns X/Z to it.
	/// </summary>
	public Vector3 cameraInitPos_;

	/// <summary>
	/// Length in seconds of the double-tap zoom animation. It is also the SmoothDamp time and the
	/// mobile panning factor.
	/// </summary>
	public const float CameraZoomTime = 0.3f;
	/// <summary>
	/// Seconds after an animation ends before the timer forces the next double tap to zoom out
	/// again.
	/// </summary>
	public const float CameraZoomResetTime = 10f;

	/// <summary>
	/// The action of the next double tap. Up animates to the max size, showing more of the scene;
	/// Down animates to the min size.
	/// </summary>
	public enum CameraZoomState
	{
		Up,
		Down,
	}
	
	private CameraZoomState cameraZoomState_;
	private CameraAnimation cameraAnimation_;
	private Timer cameraResetTimer_;

	private	CustomInput		customInput_;		// プラットフォームに対応した入力インターフェース

	public Camera GUICamera_ = null;
	private Vector3 screenPos_;
	private float zoomingRatio_ = 0;
	private float panningRatio_ = 0;

	/// <summary>
	/// Decided when a touch begins: a drag that starts over GUI does not pan until the touch ends
	/// or is cancelled.
	/// </summary>
	private bool mCanMove = true;


	public CameraMode		mode_;
	private Rect facilityMoveStableArea_;

	/// <summary>
	/// Layer bit masks. RayMaskDefault covers layers 0–3, CullingMaskDefault adds layer 5, and
	/// CullingMask3DOff makes the camera render nothing.
	/// </summary>
	public const int RayMaskNone = 0;
	public const int RayMaskDefault = (1 << 0 | 1 << 1 | 1 << 2 | 1 << 3);				// Default レイヤーの判定
	public const int CullingMaskDefault = (1 << 0 | 1 << 1 | 1 << 2 | 1 << 3 | 1 << 5);	// Default 描画判定 エディタの見た目が変わらないように
	public const int CullingMask3DOff = 0;
	
	public static bool exists(){
		return null != instance_;
	}

	void Awake()
	{
		// Set in Awake so the static helpers find the instance before Start runs.
		instance_ = this;
		mode_ = CameraMode.Main;
	}

	// Use this for initialization
	void Start () {
		//NGUIのカメラを探す
		GUICamera_ = GameContext.instance.mGUICamera;

		// Read before the restore below, so it keeps the position the scene placed the camera at.
		cameraInitPos_ = transform.position;

		if( bootOnce_ )
		{
			bootOnce_ = false;
			InitialPos = this.transform.position;
			InitialZoom = GetComponent<Camera>().orthographicSize;
		}

		transform.position = InitialPos;
		GetComponent<Camera>().orthographicSize = InitialZoom;

		cameraZoomState_ = CameraZoomState.Up;
		cameraAnimation_ = new CameraAnimation( GetComponent<Camera>() );
		cameraAnimation_.TotalTime = CameraZoomTime;
		cameraAnimation_.setOnPlayEndDelegate( OnCameraZoomAnimStop );
		
		cameraResetTimer_ = new Timer();
		cameraResetTimer_.setPeriod( CameraZoomResetTime );
		cameraResetTimer_.setFunc( OnCameraZoomTimer );

		// Editor and Windows use mouse input with ten times the mobile zoom ratio. Panning is half
		// of mCameraSpeed there, against 0.3 of it on iPhone and Android; with speed 5 that is 2.5
		// against 1.5.
		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			customInput_ = new CustomInputMouse();
			zoomingRatio_ = 598.8024f;
			panningRatio_ = mCameraSpeed * 0.5f;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			customInput_ = new CustomInput();
			zoomingRatio_ = 59.88024f;
			panningRatio_ = mCameraSpeed * CameraZoomTime;
		}else if(Application.platform == RuntimePlatform.Android)
		{
			customInput_ = new CustomInput();
			zoomingRatio_ = 59.88024f;
			panningRatio_ = mCameraSpeed * CameraZoomTime;
		}

		screenPos_ = Vector3.zero;

		// Centred rectangle covering 80% of the screen; edge scrolling starts outside it. On
		// 1920×1080 it spans x 192–1728 and y 108–972.
		float width = Screen.width * 0.8f;
		float height = Screen.height * 0.8f;
		facilityMoveStableArea_ = new Rect();
		facilityMoveStableArea_.xMin = ( Screen.width - width ) * 0.5f;
		facilityMoveStableArea_.yMin = ( Screen.height - height ) * 0.5f;
		facilityMoveStableArea_.xMax = facilityMoveStableArea_.xMin + width;
		facilityMoveStableArea_.yMax = facilityMoveStableArea_.yMin + height;
	}

	void OnDestroy()
	{
		InitialPos = this.transform.position;
		InitialZoom = GetComponent<Camera>().orthographicSize;
		instance_ = null;
	}


	void Update()
	{
		// Input is updated first so this frame's touches are read. The animation and timer advance
		// before the mode checks, so they keep running in locked modes.
		customInput_.update();
		cameraAnimation_.update( Time.deltaTime );
		cameraResetTimer_.update( Time.deltaTime );

		// While the zoom animation plays, input is ignored so it cannot fight the curves.
		if( cameraAnimation_.isPlaying() )
		{
			return;
		}

		switch( mode_ )
		{
		case	CameraMode.Lock:
		case	CameraMode.LockMove:
			return;
		case CameraMode.FacilityMove:
			updateFacilityMove();
			return;
		}
		
		//UGUI
		Vector3 pos3 = customInput_.getPosition( 0 );
		// One GUI hit test at touch 0 serves both the pan gating and the double-tap check.
		bool insideGUI = hitGUI( pos3.x, pos3.y );
		if( customInput_.getTouchPhase( 0 ) == TouchPhase.Began )
		{
			mCanMove = insideGUI	? false	: true;
		}
		else if( customInput_.getTouchPhase( 0 ) == TouchPhase.Ended ||
		        customInput_.getTouchPhase( 0 ) == TouchPhase.Canceled )
		{
			mCanMove = true;
		}
		
		if( mCanMove )
		{
			// Panning needs exactly one finger in the Moved phase.
			if( customInput_.getTouchCount() == 1 && customInput_.getTouchPhase( 0 ) == TouchPhase.Moved )
			{
				if( !insideGUI )
				{
					transform.position += calcDelta();
				}
			}
		}

		updateZooming( insideGUI );
		
		
		// The quit confirmation opens only when the screen centre is not over GUI, UIManager is
		// not blocking input and no Binding receiver exists.
		if(CustomInput.isEscapeOn())
		{
			bool insideGUIProcessEscape = hitGUI(Screen.width * 0.5f, Screen.height * 0.5f);

			if(!insideGUIProcessEscape && !UIManager.instance.blockInput)
			{
				if(!Binding.existsMsgReceiver())
				{
					// バインディングシグナル関係のメッセージを受信していなければアプリケーション終了
					Binding.ShowSystemDialog2Button(string.Empty, "アプリケーションを終了します。\nよろしいですか？", "OK", "キャンセル", OnDialogClickDelegate);
				}
			}
		}
	}



	/// <summary>
	/// Converts touch 0's previous and current screen positions to world points through this camera
	/// and returns their difference scaled by panningRatio_. Update adds the result to the camera
	/// position.
	/// </summary>
	public Vector3 calcDelta()
	{
		Vector2 beforeScreen =
			customInput_.getPosition( 0 ) -
				customInput_.getDeltaPosition( 0 );

		Vector3 before =
			GetComponent<Camera>().ScreenToWorldPoint( beforeScreen );
		Vector3 now =
			GetComponent<Camera>().ScreenToWorldPoint( customInput_.getPosition( 0 ) );

		Vector3 ret = now - before;

		ret *= panningRatio_;

		return ret;
	}

	// NativeMsgReceiver.OnClickDelegate
	private void OnDialogClickDelegate(string msg)
	{
		// Only the reply "0" quits; an empty or any other reply does nothing.
		if(string.IsNullOrEmpty(msg)){ return; }
	
		if(msg == "0")
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Adds the scaled Zooming value to the size, then clamps it to 15–60. Example: size 58 plus
	/// 0.01 × 598.8 ≈ 5.99 gives 63.99, which is clamped to 60. A double tap outside GUI then
	/// builds new curves from the current state and plays them.
	/// </summary>
	void updateZooming( bool insideGUI )
	{
		GetComponent<Camera>().orthographicSize += zoomingRatio_ * customInput_.Zooming;
		
		if( mCamSizeMax < GetComponent<Camera>().orthographicSize )
		{
			GetComponent<Camera>().orthographicSize = mCamSizeMax;
		}
		else if ( GetComponent<Camera>().orthographicSize < mCamSizeMin )
		{
			GetComponent<Camera>().orthographicSize = mCamSizeMin;
		}

		if( customInput_.getTouchCount() == 1 && customInput_.getTapCount( 0 ) >= 2 && !insideGUI )
		{
			AnimationCurve curveOrthSize = null;
			AnimationCurve curvePosX = null;
			AnimationCurve curvePosZ = null;
			switch( cameraZoomState_ )
			{
			// Zooms out to 60 and moves X/Z back to cameraInitPos_.
			case	CameraZoomState.Up:
				curveOrthSize = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().orthographicSize, CameraZoomTime, mCamSizeMax );
				curvePosX = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.x, CameraZoomTime, cameraInitPos_.x );
				curvePosZ = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.z, CameraZoomTime, cameraInitPos_.z );
				cameraZoomState_ = CameraZoomState.Down;
				break;
			// Zooms in to 15 and keeps X/Z where they are, since each curve starts and ends at the
			// current value.
			case	CameraZoomState.Down:
				curveOrthSize = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().orthographicSize, CameraZoomTime, mCamSizeMin );
				curvePosX = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.x, CameraZoomTime, GetComponent<Camera>().transform.position.x );
				curvePosZ = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.z, CameraZoomTime, GetComponent<Camera>().transform.position.z );
				cameraZoomState_ = CameraZoomState.Up;
				break;
			}
			cameraAnimation_.setCurve( (int)CameraAnimation.Target.OrthSize, curveOrthSize );
			cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosX, curvePosX );
			cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosZ, curvePosZ );
			cameraAnimation_.TotalTime = CameraZoomTime;
			cameraAnimation_.play();
		}
	}

	/// <summary>
	/// Grows the size by mCamSizeAdd, which shows more of the scene, capped at 60.
	/// </summary>
	public void OnCameraZoomDown()
	{
		GetComponent<Camera>().orthographicSize += mCamSizeAdd;

		if(mCamSizeMax < GetComponent<Camera>().orthographicSize)
		{
			GetComponent<Camera>().orthographicSize = mCamSizeMax;
		}
	}

	/// <summary>
	/// Shrinks the size by mCamSizeAdd, capped at 15.
	/// </summary>
	public void OnCameraZoomUp()
	{
		GetComponent<Camera>().orthographicSize -= mCamSizeAdd;

		if( GetComponent<Camera>().orthographicSize < mCamSizeMin )
		{
			GetComponent<Camera>().orthographicSize = mCamSizeMin;
		}
	}

	/// <summary>
	/// Also runs when a setTranslateAnimation move ends, since both share this callback. The timer
	/// runs all the time; zeroing it starts the 10-second count from the end of the animation.
	/// </summary>
	public void OnCameraZoomAnimStop()
	{
		cameraResetTimer_.reset();
	}

	/// <summary>
	/// Forcing Up makes the next double tap zoom out and recentre. The timer repeats every 10
	/// seconds, so this keeps being reapplied.
	/// </summary>
	public void OnCameraZoomTimer()
	{
		cameraZoomState_ = CameraZoomState.Up;
	}
	
	/// <summary>
	/// Casts a ray from the GUI camera through the screen point, up to 1000 units, against the GUI
	/// layer only. It returns true on any hit. The reused screenPos_ keeps z at 0.
	/// </summary>
	public bool hitGUI( float screenx, float screeny )
	{
		screenPos_.x = screenx;
		screenPos_.y = screeny;
		Ray ray = GUICamera_.ScreenPointToRay( screenPos_ );
		RaycastHit hit;
		return Physics.Raycast( ray, out hit, 1000f, ( 1 << GameStatic.GUILayer ) );
	}
	
	/// <summary>
	/// Position-only move with explicit start and end. isPlaying stays false during it, so input
	/// keeps working.
	/// </summary>
	public void setTranslateAnimation( float x0, float z0, float x1, float z1, float time )
	{
		AnimationCurve curvePosX = AnimationCurve.EaseInOut( 0f, x0, time, x1 );
		AnimationCurve curvePosZ = AnimationCurve.EaseInOut( 0f, z0, time, z1 );
		cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosX, curvePosX );
		cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosZ, curvePosZ );
		cameraAnimation_.TotalTime = time;
		cameraAnimation_.playPosition();
	}
	/// <summary>
	/// Same as above, but starts from the camera's current X/Z.
	/// </summary>
	public void setTranslateAnimation( float toX, float toZ, float time )
	{
		AnimationCurve curvePosX = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.x, time, toX );
		AnimationCurve curvePosZ = AnimationCurve.EaseInOut( 0f, GetComponent<Camera>().transform.position.z, time, toZ );
		cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosX, curvePosX );
		cameraAnimation_.setCurve( (int)CameraAnimation.Target.PosZ, curvePosZ );
		cameraAnimation_.TotalTime = time;
		cameraAnimation_.playPosition();
	}

	public void setMode( CameraMode mode )
	{
		mode_ = mode;
	}

    public static void Visible3D(bool enable)
    {
        if(null != instance_)
        {
            instance_.GetComponent<Camera>().cullingMask = enable ? CullingMaskDefault : CullingMask3DOff;
        }
    }

	/// <summary>
	/// Besides setting the mode, locking sets the mask of UI camera 1 to 0 so it hits nothing, then
	/// reapplies it through ReplaceCamera; unlocking restores the default mask.
	/// </summary>
	public static void LockCamera( bool value )
	{
		if( null != instance_ )
		{
			instance_.setMode( value ? CameraMode.Lock : CameraMode.Main);
		}
		if(UIManager.Exists())
		{
			UIManager.instance.uiCameras[1].mask = value ? 0 : RayMaskDefault;
			UIManager.instance.ReplaceCamera(1, UIManager.instance.uiCameras[1].camera);
		}
	}
	
	/// <summary>
	/// Same as LockCamera but leaves the UI camera's raycasts alone.
	/// </summary>
	public static void LockCameraMove( bool value )
	{
		if( null != instance_ )
		{
			instance_.setMode( value ? CameraMode.LockMove : CameraMode.Main );
		}
	}

    /// <summary>
    /// False when no instance exists.
    /// </summary>
    public static bool isVisible3D()
    {
        if(instance_ != null)
        {
            return instance_.GetComponent<Camera>().cullingMask != CullingMask3DOff;
        }

        return false;
    }

    public static void SetCameraMode(CameraMode mode)
    {
        if (instance_ != null)
        {
            instance_.setMode(mode);
        }
    }

	/// <summary>
	/// With one stationary touch outside the stable area, SmoothDamp runs from the clamped point
	/// toward the real one. Only its velocity output is used, from zero and limited by
	/// FacilityMaxCameraMove. It is scaled by the orthographic size and applied in camera-local
	/// X/Y, so a wider view scrolls faster. Zooming still applies, with the GUI check off.
	/// </summary>
	private void updateFacilityMove()
	{
		// カーソル or タッチが画面端にきたときにカメラを動かす
		if( customInput_.getTouchCount() == 1 )
		{
			Vector3 pos = customInput_.getPosition( 0 );
			
			if( !facilityMoveStableArea_.Contains( pos ) )
			{
				if( customInput_.getTouchPhase( 0 ) == TouchPhase.Stationary )
				{
					Vector3 clamp = new Vector3(
						Mathf.Clamp( pos.x, facilityMoveStableArea_.xMin, facilityMoveStableArea_.xMax ),
						Mathf.Clamp( pos.y, facilityMoveStableArea_.yMin, facilityMoveStableArea_.yMax ),
						pos.z );
					float movex = 0;
					float movey = 0;
					Mathf.SmoothDamp( clamp.x, pos.x, ref movex, CameraZoomTime, FacilityMaxCameraMove );
					Mathf.SmoothDamp( clamp.y, pos.y, ref movey, CameraZoomTime, FacilityMaxCameraMove );
					movex *= GetComponent<Camera>().orthographicSize;// 全体の大きさを考慮
					movey *= GetComponent<Camera>().orthographicSize;// 全体の大きさを考慮
					transform.Translate( movex, movey, 0 );
				}
			}
		}
		
		updateZooming( false );
	}
}
