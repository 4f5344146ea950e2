/*
 * Shows one horse in a scrollable, draggable list used to pick a race count recovery item. set
 * fills the name, sex, fur, father and mother texts, the textures and the overall power with
 * grade, and the race count gauge, which also disables both buttons when the count is 0. The two
 * buttons pass the entry's list index, the horse and one of the two item IDs to the parent scene,
 * and a drop is reported to the parent as well. set has to run before Start, because Start reads
 * the horse's grow lock.
 */
using UnityEngine;
using _NetTask;

public class UseSPRaceCountRecoverForHorseListEntry : DraggableScrollListItem
{
	/// <summary>
	/// These constants and GetUseItemID1 and GetUseItemID2 give the same two item IDs.
	/// </summary>
	public const _NetTask.OBJECT_TYPE useItemID1 = _NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_01;
	public const _NetTask.OBJECT_TYPE useItemID2 = _NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_02;

	// レース数を回復させるアイテムのID。
	public static _NetTask.OBJECT_TYPE GetUseItemID1()
	{
		return _NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_01;
	}

	public static _NetTask.OBJECT_TYPE GetUseItemID2()
	{
		return _NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_02;
	}

	public SpriteText			name_;
	public SpriteText			sex_;
	public SpriteText			fur_;
	public SpriteText			father_;
	public SpriteText			mother_;
	public GameObject			lockIcon_;
	public GameObject			info_;
	public SimpleSprite			horseBaseTex_;
	public SimpleSprite			horseMarkTex_;
	public UIButton				iconButton_;
	public SpriteText			horsePower_;
	public UIAutoSprite			horseLevel_;
	public Scene_InfoUseItemForHorse	sceneParent_;

	const float	HideOffset = 1.0f;

	HorseData	horse_ = null;

	// レース数回復スプライト.
	// スプライト参照
	public SimpleSprite raceRights_;

	public UIButton buttonUseItem1_;
	public UIButton buttonUseItem2_;

	public HorseData Data
	{
		get
		{
			return horse_;
		}
	}

	public ulong getUniqueID()
	{
		if (horse_ == null)
		{
			// 0 stands for "no horse assigned".
			return 0;
		}

		return horse_.mUniqueID;
	}

	// Use this for initialization
	void Awake()
	{

	}

	void Start()
	{
		initialize();	// 自分の持ってる馬位置をリセットする


		// Dereferences horse_, so set must already have been called.
		resetGrowLock();

		// レース数回復を実行ボタンのデリゲート設定.
		buttonUseItem1_.SetValueChangedDelegate(OnClickUseItem1);
		buttonUseItem2_.SetValueChangedDelegate(OnClickUseItem2);

		AudioDB se = GameContext.instance.mAudioDB;
		// One OK sound source is shared by both use buttons.
		AudioSource ac = se.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonUseItem1_.soundOnClick = ac;
		buttonUseItem2_.soundOnClick = ac;
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public virtual void set(HorseData horseData, Texture2D texBase, Texture2D texMark,
		Scene_InfoUseItemForHorse parent)
	{
		sceneParent_	= parent;
		horse_			= horseData;

		StatusStringSetter statusStringSetter = GameStatic.instance.statusStringSetter_;
		// Each text field is registered in the shared setter's slot first, and set(horse_) then
		// writes the horse's values into them.
		statusStringSetter[StatusStringSetter.Type.Name]		= name_;
		statusStringSetter[StatusStringSetter.Type.Sex]			= sex_;
		statusStringSetter[StatusStringSetter.Type.FurSimple]	= fur_;
		statusStringSetter[StatusStringSetter.Type.Father]		= father_;
		statusStringSetter[StatusStringSetter.Type.Mother]		= mother_;
		statusStringSetter.set(horse_);

		// テクスチャを設定する
		ObjectUtil.setTextureToSprite(horseBaseTex_, texBase);
		ObjectUtil.setTextureToSprite(horseMarkTex_, texMark);

		// Overall値を生成する

		Vector3 localPosition = horsePower_.transform.localPosition;
		// The grade display is placed at a fixed offset from the power text, in the same parent
		// space.
		localPosition += new Vector3(1.4669f, 4.46379f, 0.0f);

		StatusStringSetter.setHorsePower(
			horsePower_,								// 総合値
			horseLevel_,								// レベル表示
			horse_,										// データ
			horsePower_.transform.parent,				// 親
			localPosition,								// Grade座標
			new Vector3(0.7f, 0.65f, 1.0f)				// Grade拡大率
			);

		// レース数回復スプライト設定を設定する。
		SetRaceRightsWithSetAllButonDisable(horse_.mSpRaceCount);
	}

	protected override void OnDropped()
	{
		// ドラッグ終了を親に通知する
		sceneParent_.OnDropEntry();
	}

	// 回復アイテム1を使用する場合の処理.
	public void OnClickUseItem1(IUIObject obj)
	{
		sceneParent_.SelectItem(GetComponent<UIListItemContainer>().Index, horse_, GetUseItemID1());
	}

	// 回復アイテム2を使用する場合の処理.
	public void OnClickUseItem2(IUIObject obj)
	{
		sceneParent_.SelectItem(GetComponent<UIListItemContainer>().Index, horse_, GetUseItemID2());
	}

	public void resetGrowLock()
	{
		// A nonzero grow lock moves the lock icon to z -0.5, otherwise to 1.0; the icon is shown
		// or hidden by depth rather than by deactivation.
		if (horse_.mGrowLock != 0)
		{
			ObjectUtil.setLocalPosZ(lockIcon_, -0.5f);
		}
		else
		{
			ObjectUtil.setLocalPosZ(lockIcon_, 1.0f);
		}
	}

	//	引数のspRaceCountからスプライトを描画する。
	//	ついでに引数のintが0以下の場合、ボタンを無効にする。
	public void SetRaceRightsWithSetAllButonDisable(uint spRaceCount)
	{
		// 描画
		SetRaceRights(spRaceCount);

		// 回復実行ボタン設定.
		// レース残数がなくなっていたら使用ボタンは無効化しておく
		if ( 0 >= spRaceCount )
		{
			SetAllDisableButton();
		}
	}

	// スプライトを描画する処理.
	public void SetRaceRights(uint spRaceCount)
	{
		if ( null == raceRights_ )
		{
			// 作りかけのシーンを開いて動作確認する事があるので、警告は鳴らないようにしておく
			return;
		}

		// レース数が 20以上の場合はバーグラフ非表示
		if( 20 <= spRaceCount )
		{
			// At 20 or more races the gauge is hidden entirely.
			raceRights_.gameObject.SetActive( false );
			return;
		}
		int FullHp	= 20;		// 最大値は直に記入
		// The gauge shows the used share of 20: a count of 5 gives 15/20 = 0.75 and a count of 0
		// gives 1.0, and Clamp01 keeps the value in 0 to 1.
		int FullGauge	= FullHp - ( int )spRaceCount;

		//------------------------------
		// バーグラフを表示して、
		raceRights_.gameObject.SetActive( true );
		float percentage = Mathf.Clamp01( ( float )FullGauge / 20.0f );
		raceRights_.TruncateRight( percentage );
	}

	// 回復実行ボタンを無効にする
	public void SetAllDisableButton()
	{
		enableButton( buttonUseItem1_, false );
		enableButton( buttonUseItem2_, false );
	}

	private void enableButton(UIButton button, bool enable)
	{
        ObjectUtil.enableButton(enable, button);
	}
}
