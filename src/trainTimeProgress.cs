/*
 * Drives the training progress bar: a horse icon runs along it, ghost boost horses trail the icon,
 * a star effect follows it, and a sound loops. Setting Value updates the bar fill and moves all of
 * these together, while setPostTraining keeps moving them after the bar is full. initEffectRate
 * has to run after instantiation and before Start, because it fixes the boost horse count that
 * Start builds and creates the effect_ that Value writes to.
 */
using UnityEngine;

public class TrainTimeProgress : MonoBehaviour
{
	private const float RunLength = -450f;
	private const float HalfRunLength = -RunLength / 2f;
	private const float HalfIconSize = 33.5f;
	
	/// <summary>
	/// The icon x runs from 258.5 at value 0 to 258.5 - 450 = -191.5 at value 1, so the icon moves
	/// leftward.
	/// </summary>
	private const float IconOffset = HalfRunLength + HalfIconSize;

	/// <summary>
	/// The clip region spans x from -225 to 225 and y from -300 to 300 in local space; Start
	/// converts it to world space for clipping the horse sprites.
	/// </summary>
	private static readonly Rect3D ClipRect = new Rect3D(
		new Vector3(-HalfRunLength, 300f, 0f),
		new Vector3(HalfRunLength, 300f, 0f),
		new Vector3(-HalfRunLength, -300f, 0f)
		);

	private static readonly Vector3 IconInitPos = new Vector3(IconOffset, -1f, -1f);
	public GameObject BoostEffectPrefab_;
	public GameObject HorseAnimPrefab_;
	public Material boostHorseMaterial_;

	public GameObject horseAnim_;
	public SpriteRoot progressBar_;
	public UIButton base_ ;

	public GameObject tyoukyou_;

	private float value_; // 0~1

	private Vector3 iconPos_;

	private AudioSource se_;

	private TrainingBoostEffect effect_;

	private int numBoostHorses_;

	private GameObject[] boostHorses_;
	private Vector3[] boostHorseOffsets_;

	private static readonly Color BoostHorseColor = new Color(1f, 0.6f, 0f);

	private Rect3D worldClipping_;

	public float Value
	{
		get
		{
			return value_;
		}
		set
		{
			value_ = value;
			progressBar_.TruncateLeft(value_);
			
			float progressPos = (value * RunLength) + IconOffset;
			iconPos_.x = progressPos;
			horseAnim_.transform.localPosition = iconPos_;

			effect_.position_ = iconPos_;

			updateBoostAnimPos();
		}
	}
	
	public void setPostTraining(float value)
	{
		// Values past 1 push the icon beyond the run: 1.2 gives x = -281.5, outside the clip edge
		// at -225, so the icon is clipped away.
		float progressPos = (value * RunLength) + IconOffset;
		iconPos_.x = progressPos;
		horseAnim_.transform.localPosition = iconPos_;
		horseAnim_.GetComponent<UIStateToggleBtn>().ClippingRect = worldClipping_;

		updateBoostAnimPos();
	}

	void Awake()
	{
		se_ = null;
		value_ = 0f;
		numBoostHorses_ = 0;
	}

	// Use this for initialization
	void Start()
	{
		worldClipping_ = Rect3D.MultFast(ClipRect, transform.localToWorldMatrix);
		iconPos_ = IconInitPos;
		horseAnim_.transform.localPosition = iconPos_;
		
		initBoostAnimPos();

		se_ = tyoukyou_.GetComponent<AudioSource>();
		if (null != se_)
		{
			se_.loop = true;
			se_.Play();
		}
	}

	public void initEffectRate(int facilityLevel)
	{
		// ブーストホース数.
		int boostHorseNum = 0;	// とりあえず0
		
		foreach (_NetTask.TrainingBoostData data in GameContext.instance.mUserData.mTrainingBoostData)
		{
			if (0 != data.mHorseUniqueID)
			{
				boostHorseNum++;
			}
		}
		// Counts boost entries that have a horse assigned, capped at 20 ghost horses.
		numBoostHorses_ = Mathf.Clamp(boostHorseNum, 0, 20);

		// 育成力.
		int trainingBoost = (int)GameContext.instance.mUserData.mTrainingBoost;
		
		// パーフェクト率.
		float perfectRate = Mathf.Max(0f, 0.01f * TrainingParam.GetTrainingPerfectChance(facilityLevel, trainingBoost) - 0.1f);
		
		// エフェクト生成.
		GameObject all = Instantiate(BoostEffectPrefab_) as GameObject;
		all.transform.parent = transform;
		all.transform.localPosition = new Vector3(0f, 0f, -1f);
		effect_ = all.GetComponent<TrainingBoostEffect>();
		effect_.position_ = IconInitPos;
		// The star count is perfectRate times 30, truncated, so a perfect chance of 10 or less
		// gives no stars.
		effect_.setNum((int)(perfectRate * TrainingBoostEffect.MaxNum));

		// Left null so updateBoostAnimPos skips the ghosts until Start builds them.
		boostHorses_ = null;
	}

	void initBoostAnimPos()
	{
		Vector2 offsetDir;
		Vector3 offset;

		float maxOffsetX = 0f;
		
		boostHorses_ = new GameObject[numBoostHorses_];
		boostHorseOffsets_ = new Vector3[numBoostHorses_];
		for (int i = 0; i < numBoostHorses_; i++)
		{
			// x,yそれぞれ300以下になるようにします.
			boostHorses_[i] = Instantiate(HorseAnimPrefab_) as GameObject;
			boostHorses_[i].transform.parent = transform;
			
			// Each ghost gets a fixed offset of length up to 100–300. Offsets with |y| below 40
			// have x and y swapped, and a negative x is mirrored, so ghosts sit at x >= 0, behind
			// the leftward-moving icon. For example, direction (-0.5, 0.1) at radius 200 gives
			// (-100, 20), which is swapped to (20, -100).
			maxOffsetX = UnityEngine.Random.Range(100f, 300f);
			offsetDir = UnityEngine.Random.insideUnitCircle;
			float a = offsetDir.sqrMagnitude;
			if (a < 0.001f)
			{
				// ほぼ中央なら左にぽいっ.
				offsetDir.x = -maxOffsetX;
				offsetDir.y = 20f;
			}
			else
			{
				offsetDir *= maxOffsetX;
			}
			
			// Mathf.Abs(y)が40以下の時は、入れ替えます.
			// （キャラが重なって検出しにくい）
			if (Mathf.Abs(offsetDir.y) < 40f)
			{
				float dummy = offsetDir.x;
				offsetDir.x = offsetDir.y;
				offsetDir.y = dummy;
			}
			
			//マイナスに行かないように、はみ出た場合は補正する。
			if (offsetDir.x < 0f)
			{
				offsetDir.x = -offsetDir.x;
			}
			
			offset.x = offsetDir.x;
			offset.y = offsetDir.y;
			offset.z = 0.2f;
			
			boostHorseOffsets_[i] = offset;
			boostHorses_[i].transform.localPosition = boostHorseOffsets_[i] + iconPos_;
			// クリッピングをかける.
			UIStateToggleBtn toggle = boostHorses_[i].GetComponent<UIStateToggleBtn>();
			toggle.ClippingRect = worldClipping_;
			toggle.SetColor(BoostHorseColor);
			
			boostHorses_[i].GetComponent<TrainingHorseAnim>().setMaterial(boostHorseMaterial_);
		}
	}

	void updateBoostAnimPos()
	{
		if (null == boostHorses_)
		{
			return;
		}

		for (int i = 0; i < numBoostHorses_; i++)
		{
			boostHorses_[i].transform.localPosition = boostHorseOffsets_[i] + iconPos_;
			// クリッピングをかける.
			boostHorses_[i].GetComponent<UIStateToggleBtn>().ClippingRect = worldClipping_;
		}
	}

	public void stopSE()
	{
		if (null != se_)
		{
			se_.Stop();
			// Clearing se_ makes later calls, including the one from OnDestroy, do nothing.
			se_ = null;
		}
	}

	public void stopEffect()
	{
		effect_.stop();
	}

	void OnDestroy()
	{
		stopSE();
	}

	void Update()
	{
	}
	
	public void setOnClickDelegate(EZValueChangedDelegate valueChanged)
	{
		// Passing null detaches click handling from the bar.
		base_.SetValueChangedDelegate(valueChanged);
	}
	
}
