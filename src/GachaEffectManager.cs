using UnityEngine;

public class GachaEffectManager : MonoBehaviour {
    public GameObject m_cam1;
    public GameObject m_cam1b;
    public GameObject m_cam2;
    public GameObject m_others;
	public GameObject m_horse;
	public UIButton skipMask_;
	public GameObject m_umako;
	public GameObject m_umarine;

	public Material[] m_mat;
	public GameObject m_horseObj;
	public GameObject m_jockeyObj;
	public GameObject m_effectLE;
	public GameObject m_effectLEplus;
	public GameObject m_effectSLE;
	public GameObject m_effectSLEPlus;

	public GameObject m_rivalHorseObj;
	public GameObject m_rivalJockeyObj;
	public GameObject m_rivalEffectLE;
	public GameObject m_rivalEffectLEplus;
	public GameObject m_rivalEffectSLE;
	public GameObject m_rivalEffectSLEPlus;

	public GameObject m_rivalHorseObj2;
	public GameObject m_rivalJockeyObj2;

	private _NetTask.HorseData	horse_;
	public Rarity		  	m_atari;
	public Rarity[]		  	m_high;

	private OnFinishDelegate	onFinishDelegate_;
	private float timeScale_;
	private bool mainCameraVisible_;

	private bool m_rivalSkip;
	private bool m_rivalSkip2;

	private bool m_skip;

	public delegate void OnFinishDelegate(_NetTask.HorseData horse);

	// 標準的なanything cullingmask
	private const int	LayerGUI			= 8;
	private const int	LayerEffectGUI		= 10;
	private const int	CullingMaskGUI		= 1 << LayerGUI;
	private const int	CullingMaskEffectGUI= 1 << LayerEffectGUI;


	void Start () {
	}

	void buildTexturesCore( GameObject child, int i ) {
		// horse
		GameObject horse = child.transform.FindChild( "horse_123" ).gameObject;
		int	skinIndex	= UnityEngine.Random.Range(0,6);
		horse.GetComponent<HorseTextureChange2>().m_skinIndex = skinIndex;
		horse.GetComponent<HorseTextureChange2>().m_zekkenIndex = i+1;
		horse.GetComponent<HorseTextureChange2>().callStart();
		horse.GetComponent<HorseAccessary2>().callStart(skinIndex);

		// jockey
		GameObject jockey = child.transform.FindChild( "jockey_123" ).gameObject;

		int capIndex 		 		= UnityEngine.Random.Range(0,8);
		int bodyPatternIndex 		= UnityEngine.Random.Range(0,31);//31パターン
		int bodeColorIndexA  		= UnityEngine.Random.Range(0,31);//31パターン
		int bodeColorIndexB  		= UnityEngine.Random.Range(0,31);//31パターン
		int sleevePatternIndex 		= UnityEngine.Random.Range(0,31);//31パターン
		int sleeveColorIndexA  		= UnityEngine.Random.Range(0,31);//31パターン
		int sleeveColorIndexB  		= UnityEngine.Random.Range(0,31);//31パターン

		jockey.GetComponent<JockeyTextureChange2>().m_capIndex = capIndex;
		jockey.GetComponent<JockeyTextureChange2>().m_bodyPatternIndex = bodyPatternIndex;
		jockey.GetComponent<JockeyTextureChange2>().m_bodyColorIndexA = bodeColorIndexA;
		jockey.GetComponent<JockeyTextureChange2>().m_bodyColorIndexB = bodeColorIndexB;
		jockey.GetComponent<JockeyTextureChange2>().m_sleevePatternIndex = sleevePatternIndex;
		jockey.GetComponent<JockeyTextureChange2>().m_sleeveColorIndexA = sleeveColorIndexA;
		jockey.GetComponent<JockeyTextureChange2>().m_sleeveColorIndexB = sleeveColorIndexB;
		jockey.GetComponent<JockeyTextureChange2>().callStart();
	}

	void buildTextures() {
		if ( !m_skip ) {
			buildTexturesCore( m_horse, 10 );
		}

		for ( int i = 0; i < m_others.transform.childCount; ++i ) {
			GameObject child = m_others.transform.GetChild(i).gameObject;

			if ( child.name == "Rival" && m_rivalSkip )
				continue;

			if ( child.name == "Rival2" && m_rivalSkip2 )
				continue;

			buildTexturesCore( child, i );
		}
	}

	void SetMaterial( Rarity val ) {
		m_skip = true;
		Material[] materials = new Material[ 4 ];
		materials[0] = m_mat[(int)(val)-3];
		materials[1] = m_mat[(int)(val)-3];
		materials[2] = m_mat[(int)(val)-3];
		materials[3] = m_mat[(int)(val)-3];
		m_horseObj.GetComponent<SkinnedMeshRenderer>().materials = materials;
		m_jockeyObj.GetComponent<SkinnedMeshRenderer>().material = m_mat[(int)(val)-3];

#if true
		if ( val == Rarity.LE ) {
			m_effectLE.GetComponent<ParticleSystem>().playOnAwake = true;
			m_effectLE.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.LEplus ) {
			m_effectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_effectLEplus.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.SLE ) {
			m_effectSLE.GetComponent<ParticleSystem>().playOnAwake = true;
			m_effectSLE.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.SLEplus ) {
			m_effectSLEPlus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_effectSLEPlus.GetComponent<ParticleSystem>().Play();
			m_effectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_effectLEplus.GetComponent<ParticleSystem>().Play();
		}
#endif
	}

	void SetMaterial2( Rarity val ) {
		m_rivalSkip = true;
		Material[] materials = new Material[ 4 ];
		materials[0] = m_mat[(int)(val)-3];
		materials[1] = m_mat[(int)(val)-3];
		materials[2] = m_mat[(int)(val)-3];
		materials[3] = m_mat[(int)(val)-3];
		m_rivalHorseObj.GetComponent<SkinnedMeshRenderer>().materials = materials;
		m_rivalJockeyObj.GetComponent<SkinnedMeshRenderer>().material = m_mat[(int)(val)-3];

#if true
		if ( val == Rarity.LE ) {
			m_rivalEffectLE.GetComponent<ParticleSystem>().playOnAwake = true;
			m_rivalEffectLE.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.LEplus ) {
			m_rivalEffectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_rivalEffectLEplus.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.SLE ) {
			m_rivalEffectSLE.GetComponent<ParticleSystem>().playOnAwake = true;
			m_rivalEffectSLE.GetComponent<ParticleSystem>().Play();
		}
		if ( val == Rarity.SLEplus ) {
			m_rivalEffectSLEPlus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_rivalEffectSLEPlus.GetComponent<ParticleSystem>().Play();
			m_rivalEffectLEplus.GetComponent<ParticleSystem>().playOnAwake = true;
			m_rivalEffectLEplus.GetComponent<ParticleSystem>().Play();
		}
#endif
	}

	void SetMaterial3( Rarity val ) {
		m_rivalSkip2 = true;
		Material[] materials = new Material[ 4 ];
		materials[0] = m_mat[(int)(val)-3];
		materials[1] = m_mat[(int)(val)-3];
		materials[2] = m_mat[(int)(val)-3];
		materials[3] = m_mat[(int)(val)-3];
		m_rivalHorseObj2.GetComponent<SkinnedMeshRenderer>().materials = materials;
		m_rivalJockeyObj2.GetComponent<SkinnedMeshRenderer>().material = m_mat[(int)(val)-3];
	}

	int SetDirection ( Rarity win, Rarity lose ) {
		int	i = UnityEngine.Random.Range( 0, 2 );
		if ( i == 1 ) {
			SetMaterial( win );
			return 1;
		} else {
			SetMaterial2( win );
			return 0;
		}
	}

	int SetDirectionLose ( Rarity lose ) {
		int	i = UnityEngine.Random.Range( 0, 2 );
		if ( i == 1 ) {
			SetMaterial2( lose );
			return 1;
		} else {
			SetMaterial( lose );
			return 0;
		}
	}

	int SetDirectionOne( Rarity win, Rarity mostHigh )
	{
		if ( (int)mostHigh == (int)Rarity.None ) {
			SetMaterial( win );
			return 1;
		}

		int i = UnityEngine.Random.Range( 0, 5 );
		if ( i == 0 ) {
			SetMaterial( mostHigh );
			return 0;
		} else {
			SetMaterial( win );
			return 1;
		}
	}

	void	core ( Rarity atari, Rarity[] high ) {
		if ( high.Length != 2 ) {
			return;
		}

		m_rivalSkip	= false;

		int i;
		int direction = 0;

		Rarity myhitHigh;
		Rarity mostHigh			= Rarity.C;

#if true
		if ( high[0] > high[1] ) {
			myhitHigh	= high[0];
			mostHigh	= high[1];
		} else {
			myhitHigh	= high[1];
			mostHigh	= high[0];
		}

		if ( myhitHigh >= Rarity.LE && mostHigh < Rarity.LE ) {
			mostHigh = myhitHigh;
		}

		if ( (int)myhitHigh <= (int)Rarity.SR ) {
			Stop();
			return;
		}

		if ( mostHigh != myhitHigh ){		//レア度高い人がいる
			if ( atari != myhitHigh && atari != mostHigh ) {
				direction = 0;
			} else {
				i = UnityEngine.Random.Range( 0, 2 );

				if ( atari == myhitHigh ) {
					direction = 1;
				} else {
					direction = 0;
				}
			}
		} else {									//自分がレア度高い。
			if ( atari == myhitHigh ) {
				direction = 1;
			} else {
				direction = 0;
			}
		}

		if ( mostHigh != myhitHigh ) {
			if ( atari == myhitHigh ) {
				direction = SetDirection( myhitHigh , Rarity.None );
				m_umarine.SetActive( true );
			} else if ( atari == mostHigh ) {
				m_umako.SetActive( true );
				direction = SetDirectionLose( myhitHigh );
			} else {
				direction = SetDirectionLose( myhitHigh );
			}
		} else {
				if ( atari == myhitHigh ) {
					direction = 1;
				} else {
					direction = 0;
				}
				SetMaterial( myhitHigh );
		}
		
		// 着順が裏か表か
		if ( direction == 1 ) {
			m_horse.GetComponent<GachaHorsesMove>().m_scale = 8.227f;
		} else if ( direction == 0 ) {
			m_horse.GetComponent<GachaHorsesMove>().m_scale = 8.221f;
		}

		// 3つのそれぞれから位置決め。
		i = UnityEngine.Random.Range( 0, 3 );
		float[] posz = { 1768.43f, 1721.082f, 1810.846f };			//2014/0924 応募者ガチャ関連
		m_horse.GetComponent<GachaHorsesMove>().m_z = posz[i];
		i = UnityEngine.Random.Range( 0, 2 );
		if ( i == 0 ) {
			m_cam1.SetActive( false );
			m_cam1 = m_cam1b;
		} else {
			m_cam1b.SetActive( false );
		}

		//　演出に入る時はカメラオンで
		m_cam1.SetActive( true );
		m_cam2.SetActive( true );
		m_others.SetActive( true );

		// テクスチャだけ作っとく
		buildTextures();
		m_horse.SetActive( true );
#endif
	}

	public void DebugDoIt()
	{
		timeScale_	= Time.timeScale;
		core( m_atari, m_high );
	}

	/**
	 * 実行する
	 */
	public void DoIt( _NetTask.HorseData horse, Rarity[] high, OnFinishDelegate onFinish )
	{
		horse_    			 = horse;
		Rarity rarity			 = (Rarity)horse.mItemRarity;
		onFinishDelegate_ = onFinish;
		timeScale_		 = Time.timeScale;

		setOtherBGM(false);

		mainCameraVisible_ = MainMenuCamera.isVisible3D();

		// レンダーテクスチャが効いてるぽいし、ＵＩカメラの描画範囲を変更するだけでいいや。
		// LayerMaskを3Dをちゃんと分けてるとグローバルカメラで描画するかしないかを自由に切り分けれそうっぽ。
		// 全体演出に必要になるとき結局UIカメラでやんなきゃいけなくなるし全体演出↓でやろう。
		setUIMask( true );
		MainMenuCamera.Visible3D( false );

		core( rarity, high );
		GetComponent<AudioSource>().Play();

 		skipMask_.SetValueChangedDelegate(OnClickSkip);
	}
	/**
	 * 演出終了
	 */
	public void Stop()
	{
		m_cam1.SetActive(false);
		m_cam2.SetActive(false);

		// カメラを再度出す
		Destroy( gameObject );
		MainMenuCamera.Visible3D( mainCameraVisible_ );

		setUIMask( false );
		setOtherBGM(true);

		Time.timeScale = timeScale_;

		GachaHorsesMove.m_globalScale = 1.0f;

		if ( onFinishDelegate_ != null ) {
			onFinishDelegate_( horse_ );
		}
	}

	private void setUIMask(bool effect)
	{
		UIManager manager = UIManager.instance;
		if (null == manager)
		{
			return;
		}
		if (effect)
		{
			manager.uiCameras[0].camera.cullingMask = CullingMaskEffectGUI;
		}
		else
		{
			manager.uiCameras[0].camera.cullingMask = CullingMaskGUI;
		}
	}
	// スキップボタンを押した時
	private void OnClickSkip(IUIObject obj)
	{
		Stop();
	}

	//BGMの再生を止める
	private void setOtherBGM(bool enable)
	{
		GameObject mainMenuObj = GameObject.Find("/MainMenu");
		if (null != mainMenuObj)
		{
			Scene_MainMenu mainMenu = mainMenuObj.GetComponent<Scene_MainMenu>();
			if (null != mainMenu)
			{
				AudioSource bgm = mainMenu.Ambient.GetComponent<AudioSource>();
				if (enable)
				{
					bgm.volume = 1.0f;
				}
				else
				{
					bgm.volume = 0.0f;
					bgm.Stop();
				}
			}
		}

		GameObject gatchaObj = GameObject.Find("/Scene_GatchaPrefab");
		if (null != gatchaObj)
		{
			Scene_Gatcha gatcha = gatchaObj.GetComponent<Scene_Gatcha>();
			if (null != gatcha)
			{
				if (enable)
				{
					gatcha.playBGM();
				}
				else
				{
					gatcha.stopBGM();
				}
			}
		}
	}
}
