/*
 * Fills a horse information panel from one `_NetTask.HorseData`. `set` first routes the panel's
 * text fields through the shared `StatusStringSetter` and has it write them. It then places the
 * horse power and level, loads the coat and face-marking textures, shows or hides the training
 * lock icon, and sets the confidence sprite and the four shoe potential rows. When confidence
 * reaches its cap, `setConfidence` creates a glow object, and `Update` fades that glow's alpha
 * each frame for as long as it exists.
 */
using UnityEngine;

public class inforHorse : MonoBehaviour
{
	//=============================================================
	//Text
	//=============================================================
	public SpriteText name_;
	public SpriteText sex_;
	public SpriteText fur_;
	public SpriteText father_;
	public SpriteText mother_;
	public SpriteText textAptitude_;
	public SpriteText style_;
	public SpriteText career_;
	public SpriteText prize_;
	public SpriteText confidence_;

	//=============================================================
	//他 
	//=============================================================
	public GameObject aptitude_;

	//=============================================================
	//Texture
	//=============================================================
	public SimpleSprite horseBaseTex_;
	public SimpleSprite horseMarkTex_;
	public SimpleSprite		spriteConfidence_;
	public Texture2D		texConfidence0_;
	public Texture2D		texConfidence2_;
	public GameObject		confidenceAnimPrefab_;		// Confidence最大時に光るアニメ

	// 馬パワー
	public SpriteText		horsePower_;
	public UIAutoSprite		horseLevel_;

	public GameObject		text_;
	public GameObject		lockIcon_;		// 育成ロックアイコン

	public GameObject[]		speedShoes_;
	public GameObject[]		staminaShoes_;
	public GameObject[]		sharpShoes_;
	public GameObject[]		gutShoes_;

	/// <summary>
	/// Sprite of the glow object; it is non-null only while the last `set` found confidence at its
	/// cap, and `Update` animates it only then.
	/// </summary>
	private SimpleSprite	confidenceAnim_;
	/// <summary>
	/// Alpha for the glow: it falls by 1 per second and wraps by adding 1, so it repeats a 1 to 0
	/// fade roughly every second.
	/// </summary>
	private float			confidenceAnimTime_;

	//=====================================================================================
	//初期化と解放
	//=====================================================================================
	void Awake()
	{	
		confidenceAnim_		= null;
		confidenceAnimTime_	= 0.0f;
	}


	//=====================================================================================
	//初期化
	//=====================================================================================
	void Start ()
	{
	}
	
	//=====================================================================================
	//更新処理
	//=====================================================================================
	void Update ()
	{
		if( null != confidenceAnim_ ){
			// The alpha is applied before the decrement. Example: at 0.02 with deltaTime 0.05 the
			// frame shows 0.02, the value drops to -0.03, and the wrap makes it 0.97 for the next
			// frame.
			confidenceAnim_.SetColor( new Color( 1,1,1, confidenceAnimTime_ ) );
			confidenceAnimTime_ -= Time.deltaTime;
			if( confidenceAnimTime_ < 0.0f ){
				confidenceAnimTime_ += 1.0f;
			}
		}
	}

	public void set( _NetTask.HorseData horseData, Vector3 pos, Vector3 scl )
	{
		aptitude_.GetComponentInChildren<InformationAbilityBar>().set( horseData );

		StatusStringSetter statusStringSetter = GameStatic.instance.statusStringSetter_;
		// The setter is shared through `GameStatic`, so this panel's fields must be placed in its
		// slots right before `set(horseData)` writes them; calling `set` first would fill
		// whichever fields were assigned last.
		statusStringSetter[StatusStringSetter.Type.Name]=name_;
		statusStringSetter[StatusStringSetter.Type.Sex]=sex_;
		statusStringSetter[StatusStringSetter.Type.FurSimple]=fur_;
		statusStringSetter[StatusStringSetter.Type.Father]=father_;
		statusStringSetter[StatusStringSetter.Type.Mother]=mother_;
		statusStringSetter[StatusStringSetter.Type.Career]=career_;
		statusStringSetter[StatusStringSetter.Type.Prize]=prize_;
		statusStringSetter[StatusStringSetter.Type.GroundType]=textAptitude_;
		statusStringSetter[StatusStringSetter.Type.LegType]=style_;
		statusStringSetter[StatusStringSetter.Type.Confidence]=confidence_;
		statusStringSetter.set( horseData );

		// Needs a child named "text" with a child named "Category"; if either is missing, the
		// second lookup is made on null and throws.
		Transform categoryTransform = transform.FindChild("text").FindChild("Category");
		StatusStringSetter.setHorsePower( horsePower_, horseLevel_, horseData, categoryTransform, pos, scl );

		// 馬パーツ。
		if( horseBaseTex_ ){
			ObjectUtil.setTextureToSprite(
				horseBaseTex_,
				IconTextureLoader.loadHorseBase( horseData.mFurColor ));
		}
		if( horseMarkTex_ ){
			ObjectUtil.setTextureToSprite(
				horseMarkTex_,
				IconTextureLoader.loadHorseMark( horseData.mFaceMarking ));
		}

		// 育成ロックアイコン
		if( lockIcon_ ){
			lockIcon_.SetActive( horseData.mGrowLock != 0 );
		}

		setConfidence( horseData );

		// The shoe rows run only when `speedShoes_` is assigned and non-empty; the stamina, sharp
		// and gut arrays are passed without a check of their own.
		if((speedShoes_ != null)&&(0 < speedShoes_.Length)){
			// Indexes 0 to 3 are speed, stamina, sharpness and guts, the same order as the index
			// given to `GetPotentialDigital` and `GetPotentialval` below.
			bool[] boosted = new bool[4];
			boosted[0] = DOCMParam.IsPotentialBoosted(horseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
			boosted[1] = DOCMParam.IsPotentialBoosted(horseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
			boosted[2] = DOCMParam.IsPotentialBoosted(horseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
			boosted[3] = DOCMParam.IsPotentialBoosted(horseData, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);

			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(horseData, 0), speedShoes_, boosted[0], DOCMParam.GetPotentialval(horseData, 0));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(horseData, 1), staminaShoes_, boosted[1], DOCMParam.GetPotentialval(horseData, 1));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(horseData, 2), sharpShoes_, boosted[2], DOCMParam.GetPotentialval(horseData, 2));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(horseData, 3), gutShoes_, boosted[3], DOCMParam.GetPotentialval(horseData, 3));
		}
	}
	//内部関数
	//! Confidenceの値セット。
	private void setConfidence( _NetTask.HorseData horse )
	{
		// int型なので2で割る
		int confidence = horse.mReliance >> 1;
		GameContext gameContext = GameContext.instance;
		// A replay ID of 0 takes the cap from the owner rank; any replay uses a fixed 32, which
		// becomes 16 after the halving below.
		int relianceMax = (0 == gameContext.mRaceReplayDataID) ? OwnerRankExpTable.GetRelianceMax( gameContext.mUserData ) : 32;	// 念のためロードしたリプレイデータのパラメータを使わずにオーナーランクから再取得
		relianceMax >>= 1;

		// デフォルト値調整
		if( confidence >= relianceMax ){
			confidence = relianceMax;
		}

		// 最大値MAX
		if( confidence >= relianceMax ){
			if( spriteConfidence_ ){
				ObjectUtil.setTextureWidthSpriteSize( spriteConfidence_, texConfidence2_ );
				// The glow is created only once and is parented under the confidence sprite at
				// local z -0.2; repeated `set` calls at the cap reuse it.
				if( null == confidenceAnim_ ){
					GameObject prefab = Instantiate( confidenceAnimPrefab_ );
					prefab.transform.parent = spriteConfidence_.transform;
					Vector3 pos = Vector3.zero;
					pos.z -= 0.2f;
					prefab.transform.localPosition = pos;
					confidenceAnim_ = prefab.GetComponent<SimpleSprite>();
				}
			}
		}
		else{
			// Below the cap the glow is destroyed and the field is cleared, which also stops
			// `Update` from touching it.
			if( null != confidenceAnim_ ){
				Destroy( confidenceAnim_.gameObject );
				confidenceAnim_= null;
			}

			if( spriteConfidence_ ){
				// Any positive confidence uses the same texture as the full state and differs only
				// by having no glow; 0 uses `texConfidence0_`.
				if( 0 < confidence ){
					ObjectUtil.setTextureWidthSpriteSize( spriteConfidence_, texConfidence2_ );
				}
				else{
					ObjectUtil.setTextureWidthSpriteSize( spriteConfidence_, texConfidence0_ );
				}
			}
		}
	}

	/// <summary>
	/// Unlike `set`, this uses both horse sprites and `text_` without null checks, so all three
	/// must be assigned.
	/// </summary>
	public void activateInfo(bool active)
	{
		horseBaseTex_.gameObject.SetActive(active);
		horseMarkTex_.gameObject.SetActive(active);
		text_.SetActive(active);
	}
}
