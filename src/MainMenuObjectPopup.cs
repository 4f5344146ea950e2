/*
 * Popup describing one object: its name, text, scaled icon and, for training facilities, a column
 * of stat rows. It is filled through one of two set overloads, which load the icon texture and
 * pass to setCommon. setCommon sizes the icon, fills the text and calls setFacilityParam and
 * setHorseSkin. Each frame Update closes the popup on a tap that hits no GUI-tagged object and
 * cycles the alpha of the stat-row masks. Closing calls the supplied delegate, or destroys the
 * popup when there is none.
 */
using UnityEngine;

public class MainMenuObjectPopup : MonoBehaviour
{
	private const float	DefaultSize = 200.0f;
	public	SpriteText	name_;
	public	SpriteText	comment_;
	public	SimpleSprite	icon_;

	// ステータス関連
	public GameObject			upAbility_;
	public GameObject			upMaskPrefab_;
	public GameObject			trainIconPrefab_;
	public GameObject			trainFacilityDoublesIconPrefab_;
	static readonly Vector3	MaskTopPos = new Vector3( -156 , -62.9f  , -0.5f );
	const float				MaskYOffset = 17.0f;
	/// <summary>
	/// Indexed by stat row, 0 to 5; a null slot means that row has no boost.
	/// </summary>
	GameObject[]				upMasks_;
	GameObject[]				upIcons_;
	const float					UpIconXOffset = 50.0f;
	const float					UpIconScale = 0.5f;
	const float					MaskAnimTime = 1.0f;
	public Material		replaceMaterial_;
	/// <summary>
	/// Seconds left in the mask fade; counts from 1 toward 0 and wraps.
	/// </summary>
	float				animCount_;

	_NetTask.ObjectData			objData_;
	OnCloseDelegate				closeDelegate_;	
	private  ObjectParam.ObjectInfo				info_;
	
	public _NetTask.ObjectData	Data
	{
		get{
			return	objData_;
		}
	}
	public ObjectParam.ObjectInfo Info
	{
		get{
			return info_;
		}
	}
	
	public GameObject m_camera;
	public	GameObject	m_horse;
	private Material iconMaterial_;
	void Awake()
	{
		objData_ = null;
		info_ = null;
		closeDelegate_ = null;
		upAbility_.SetActive( false );
		upMasks_ = new GameObject[6];
		upIcons_ = new GameObject[6];
		animCount_ = MaskAnimTime;
		// Kept as the fallback for icons whose loader returns no material.
		iconMaterial_ = icon_.GetComponent<Renderer>().sharedMaterial;
	}		
	public void set( _NetTask.ObjectData obj, OnCloseDelegate closeDelegate )
	{
		objData_ = obj;
		Rect uv;
		float w,h;
		Material material;
		Texture2D texture = IconTextureLoader.loadIcon( obj , out uv , out w , out h , out material );
		ObjectParam.ObjectInfo info;
		// The object type is cast from the stored number; setCommon then reads the returned info
		// directly.
		GameContext.instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)obj.mObjectType , out info );
		setCommon( info, closeDelegate , texture , uv , w , h , material );
	}
		
	public void set( ObjectParam.ObjectInfo info, OnCloseDelegate closeDelegate , uint num )
 	{
		Rect uv;
		float w,h;
		Material material;
		Texture2D texture = IconTextureLoader.loadIcon( info , out uv , out w , out h , num , out material );
		setCommon( info , closeDelegate , texture , uv , w , h , material );
	}
	
	public void addText( string text )
	{
		comment_.Text += text;
	}
	
	private void setCommon( ObjectParam.ObjectInfo info , OnCloseDelegate closeDelegate , Texture2D texture , Rect uvRect , float w , float h , Material material )
	{
		// サイズを200辺になるように調整
		if( w < h )
		{
			w = w * DefaultSize / h;
			h = DefaultSize;
		}
		else
		{
			h = h * DefaultSize / w;
			w = DefaultSize;
		}
		if( null != material ){
			icon_.SetMaterial( material );
		}else{
			icon_.SetMaterial( iconMaterial_ );
		}
		ObjectUtil.setTextureToSprite( icon_ , texture , uvRect , w , h );
		if( info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY ){
			switch( info.mObjectType ){
			// These combine facilities get an extra overlay sprite on the icon.
			case _NetTask.OBJECT_TYPE.HORSE_COMBINE_03:
			case _NetTask.OBJECT_TYPE.HORSE_COMBINE_04:
			case _NetTask.OBJECT_TYPE.HORSE_COMBINE_05:
			case _NetTask.OBJECT_TYPE.HORSE_COMBINE_06:
				GameObject obj = (GameObject)GameObject.Instantiate( trainFacilityDoublesIconPrefab_ );
				obj.transform.parent = icon_.transform;
				obj.transform.localPosition = new Vector3( 0 , 2.0f , -0.1f );
				SimpleSprite	simple = obj.GetComponent<SimpleSprite>();
				simple.SetSize( 76.6f , 43.8f );
				break;
			}
		}
		closeDelegate_ = closeDelegate;
		info_ = info;

		name_.Text = info_.mName;
		comment_.Text = info_.mText;
		// Only on Windows editor and player, the owned count from the first inventory entry of the
		// same type is appended; a count of zero adds nothing.
		switch( Application.platform ){
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
		{
			uint num = 0;
			foreach( _NetTask.ObjectData data in GameContext.instance.mUserData.mInventories ){
				if( data.mObjectType == (ushort)info_.mObjectType ){
					num = data.mNum;
					break;
				}
			}
			if( 0 != num ){
				comment_.Text += "\n所持数:" + num;
			}
			break;
		}
		}
		setFacilityParam( info );
		setHorseSkin( info );
	}
	
	void Update()
	{
		RaycastHit hitInfo;
		bool		touched;
		// A tap that hits a collider not tagged GUI closes the popup, and so does a tap that hits
		// nothing.
		if( MainMenuPopupUtil.HitGUI( out hitInfo , out touched ) ){
			GameObject obj = hitInfo.collider.gameObject;
			if( obj.tag != "GUI" ){
				close();
			}
		}else if( touched ){   
			close();
		}
		// アニメさせる
		if( null != upMasks_ ){
			float a = animCount_;
			Color col = Color.white;
			col.a = a;

			foreach( GameObject obj in upMasks_ ){
				if( null != obj ){
					obj.GetComponent<UIButton>().SetColor( col );
				}
			}
			animCount_ -= Time.deltaTime;
			if( animCount_ < 0 ){
				// The alpha wraps from below 0 back near 1, so the masks fade out again every
				// second.
				animCount_ += 1;
			}
		}
	}	
	GameObject createMask()
	{
		GameObject obj = Instantiate( upMaskPrefab_ ) as GameObject;
		obj.GetComponent<UIButton>().SetMaterial( replaceMaterial_ );
		obj.transform.parent = transform;
		return obj;
	}
	GameObject createUpIcon()
	{
		GameObject obj = Instantiate( trainIconPrefab_ ) as GameObject;
		obj.transform.parent = transform;		
		obj.transform.localScale = new Vector3( UpIconScale , UpIconScale );
		// Each up icon is shrunk to half scale and gets an explicit length of 14 before use.
		obj.GetComponent<TrainingIcon>().length_ = 14.0f;
		return obj;
	}
	void OnEnable()
	{
		AudioSource source = GameContext.instance.mAudioDB.get( AudioDB.Category.System,(int)AudioDB.System.window_open_a );
		if( null != source ){
			ObjectUtil.PlayOneShot( source );
		}				
	}
	void OnDisable()
	{
		AudioSource source = GameContext.instance.mAudioDB.get( AudioDB.Category.System,(int)AudioDB.System.window_close_a );
		if( null != source ){
			ObjectUtil.PlayOneShot( source );
		}				
	}
	private void close()
	{
		if( null != closeDelegate_ ){
			closeDelegate_();
		}else{
			Destroy( gameObject );
		}
	}
	
	public delegate void OnCloseDelegate();

	
	public void setFacilityParam( ObjectParam.ObjectInfo info )
	{
		// Any category other than training facility hides the stat area and destroys every row
		// left from an earlier set call.
		if( info.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY ){
			upAbility_.SetActive( false );
			// outしている物があったら削除
			for( int i = 0 ; i < 6 ; ++i ){
				ObjectUtil.destroyGameObject( ref upMasks_[i] );
				ObjectUtil.destroyGameObject( ref upIcons_[i] );				
			}
		}else{
			AddParams.AddParamInfo paramInfo;			
			if( GameContext.instance.mAddParams.TryGetAddParamInfo( info.mObjectType , out paramInfo ) ){
				Vector3	indPos = MaskTopPos;
				int		numMasks = 0;
				for( int i = 0 ; i < 6 ; ++i ){
					// Row i shows a mask and icon only when stat i is positive. Rows are reused
					// when they already exist and destroyed when the stat is zero or less. Every
					// row keeps a fixed slot 17 units below the one above.
					if( paramInfo.mAddParam[i] > 0 ){
						if( null == upMasks_[numMasks] ){
							upMasks_[numMasks] = createMask();
							upMasks_[numMasks].transform.localPosition = indPos;
						}
						if( null == upIcons_[numMasks] ){
							upIcons_[numMasks] = createUpIcon();
						}
						TrainingIcon	icon = upIcons_[numMasks].GetComponent<TrainingIcon>();
						Vector3			pos = indPos;
						pos.x += UpIconXOffset;
						icon.setInitPos( pos );
						icon.reset();
					}else{
						ObjectUtil.destroyGameObject( ref upMasks_[numMasks] );
						ObjectUtil.destroyGameObject( ref upIcons_[numMasks] );
					}
					indPos.y -= MaskYOffset;
					++numMasks;
				}
				upAbility_.SetActive( true );	
			}
		}

		
	}
	public void setHorseSkin( ObjectParam.ObjectInfo info )
	{
		if(info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM && info.mObjectType > _NetTask.OBJECT_TYPE.HORSE_SKIN_START ){
			// Every 4 consecutive skin types map to one index: a type 9 past HORSE_SKIN_START
			// gives floor(2.25) = 2.
			int skinIndex = ( int )System.Math.Floor( ((int)info.mObjectType - (int)_NetTask.OBJECT_TYPE.HORSE_SKIN_START*1.0f)/4.0f );
			//演出用馬のスキンを変更する
			HorseTextureChange2 htc = m_horse.GetComponent<HorseTextureChange2>();
			htc.m_skinIndex = skinIndex;
			htc.callStart();

			HorseAccessary2 ha = m_horse.GetComponent<HorseAccessary2>();
			ha.callStart(skinIndex);

			Camera camera = m_camera.GetComponent<Camera>();
			float w_h = (float)Screen.width / (float)Screen.height;
			// The camera viewport moves right only on screens wider than 3:2; at 16:9 the ratio is
			// about 1.778, so x is about 0.278 × 0.108 ≈ 0.030.
			if( w_h - 1.5 > 0 ){
				camera.rect = new Rect((w_h - 1.5f) * 0.108f, 0.18f, 0.5f, 0.5f);
			}
		}else{
			m_camera.SetActive( false );
		}			
	}
	
}
