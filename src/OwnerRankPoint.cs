/*
 * Shows the owner's current rank, the next rank, a point gauge toward it, and a button that pages
 * through the rewards for reaching that next rank. set fills the panel from the grade info and
 * hides the passed rank button until OK restores it and destroys the panel. The static helpers
 * treat a reward record as one sequence: every reward entry first, then every unlock entry, walked
 * with two counters. createRewardDialog reads the item at the counters and advances them, and each
 * dialog's button chains to the next until getReward returns null.
 */
using UnityEngine;
public class OwnerRankPoint : MonoBehaviour
{
	public SpriteText promoteText_;
	public SpriteText demoteText_;
	public SpriteText upperGrade_;
	public SpriteText currentGrade_;
	public SpriteText jockeyPoint_;
	public SimpleSprite pointGauge_;
	public UIButton buttonOK_;
	public UIButton buttonReward_;
	public GameObject rewardDialogPrefab_;

	private GameObject rankButton_;
	private _NetTask.OwnerGradeInfo ownerGradeInfo_;
	private OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo_;
	private int countReward_;
	private int countUnlock_;

	public void set( _NetTask.OwnerGradeInfo ownerGradeInfo, GameObject rankButton )
	{
		GameContext gameContext = GameContext.instance;
		ownerGradeInfo_ = ownerGradeInfo;
		rankButton_ = rankButton;
		if( rankButton_ )
		{
			rankButton_.SetActive( false );
		}

		// The gauge fill is the share of the current grade's point span already earned, with the
		// subtraction done in long. For floor 1000, ceil 2000 and 1500 points it is 0.5.
		float sub = ownerGradeInfo.mCeilPoint - ownerGradeInfo.mFloorPoint;
		float percent = ( (long)ownerGradeInfo.mJockeyPoint - (long)ownerGradeInfo.mFloorPoint ) / sub;
		pointGauge_.TruncateTop( percent );

		// Grade 20 and above has no next rank, so the next-rank name, promote text and reward
		// button are hidden. Grade 1 and below hides the demote text instead.
		if( (_NetTask.OWNER_GRADE)20 <= ownerGradeInfo.mOwnerGrade )
		{
			upperGrade_.gameObject.SetActive( false );
			promoteText_.gameObject.SetActive( false );
			buttonReward_.gameObject.SetActive( false );

		}
		else if( ownerGradeInfo.mOwnerGrade <= (_NetTask.OWNER_GRADE)1 )
		{
			demoteText_.gameObject.SetActive( false );
			upperGrade_.Text = GameStatic.RankNameSmall[ DOCMParam.getOwnerClass( ownerGradeInfo.mOwnerGrade + 1 ) ];
			setRewardButton();
		}
		else
		{
			upperGrade_.Text = GameStatic.RankNameSmall[ DOCMParam.getOwnerClass( ownerGradeInfo.mOwnerGrade + 1 ) ];
			setRewardButton();
		}
		
		currentGrade_.Text = GameStatic.RankNameSmall[ DOCMParam.getOwnerClass( ownerGradeInfo.mOwnerGrade ) ];

		// The lock display flag is set only at exactly grade 20.
		bool lockDispFlag = false;
		if( ownerGradeInfo.mOwnerGrade == (_NetTask.OWNER_GRADE)20 ){
			lockDispFlag = true;
		} else {
			lockDispFlag = false;
		}
		// The point text gets the points earned within this grade and the size of the span, e.g.
		// 500 of 1000.
		jockeyPoint_.Text = OwnerRankResult.getJockeyPoint( (uint)( (long)ownerGradeInfo.mJockeyPoint - (long)ownerGradeInfo.mFloorPoint ), (uint)sub, lockDispFlag );

		buttonOK_.SetValueChangedDelegate( onClick );
		buttonOK_.soundOnClick = gameContext.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok ); // 基本ボタン
	}

	private void onClick( IUIObject obj )
	{
		if( rankButton_ )
		{
			rankButton_.SetActive( true );
		}
		Destroy( gameObject );
	}

	/// <summary>
	/// Returns null when the asset is absent, the grade has no entry, or the entry lists neither
	/// rewards nor unlocks, so callers can treat null as nothing to show.
	/// </summary>
	public static OwnerGradeRewardParam.OwnerGradeRewardInfo loadOwnerGradeRewardInfo( _NetTask.OWNER_GRADE ownerGrade )
	{
		TextAsset textAsset = AssetBundleManager.ResourcesLoad( "OwnerGradeRewardInfoData", typeof( TextAsset ) ) as TextAsset;
		if( null != textAsset )
		{
			OwnerGradeRewardParam param = new OwnerGradeRewardParam();
			param.OwnerGradeRewardInfoInit( textAsset.bytes );
			OwnerGradeRewardParam.OwnerGradeRewardInfo ogri;
			if( param.TryGetOwnerGradeRewardInfo( ownerGrade, out ogri ) )
			{
				if( 0 < ogri.mNumReward || 0 < ogri.mNumUnlock )
				{
					return ogri;
				}
			}
		}
		return null;
	}

	public static string createRewardTitle( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, int countReward, int countUnlock )
	{
		int rank = DOCMParam.getOwnerClass( ownerGradeRewardInfo.mOwnerGradeID );
		var sb = GameStatic.getTempStrBuilder();
		// The position adds both counters plus one, so with 2 rewards and 1 unlock, counters (2,0)
		// show 3 of 3.
		sb.AppendFormat( "オーナーランク{0}昇格報酬 ({1}/{2})", GameStatic.RankName[ rank ], countReward + countUnlock + 1, ownerGradeRewardInfo.mNumReward + ownerGradeRewardInfo.mNumUnlock );
		return sb.ToString();
	}

	public static string createRewardComment( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, int countReward, int countUnlock )
	{
		int rank = DOCMParam.getOwnerClass( ownerGradeRewardInfo.mOwnerGradeID );
		ObjectParam objectParam = GameContext.instance.mObjectParam;
		_NetTask.ObjectData objectData = null;
		ObjectParam.ObjectInfo objectInfo = null;

		var sb = GameStatic.getTempStrBuilder();
		// Once every reward has been shown, the unlock entry at countUnlock is described instead.
		// An unknown object type yields an empty string.
		if( ownerGradeRewardInfo.mNumReward <= countReward )
		{
			objectData = ownerGradeRewardInfo.mUnlock[ countUnlock ];
			objectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo );
			if( null == objectInfo )
			{
				return string.Empty;
			}
			sb.AppendFormat( "オーナーランクが{0}になると\n以下のアイテムをショップで\n追加購入できます！\n\n【{1}×{2}】", GameStatic.RankName[ rank ], objectInfo.mName, objectData.mNum );
		}
		else
		{
			objectData = ownerGradeRewardInfo.mReward[ countReward ];
			objectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo );
			if( null == objectInfo )
			{
				return string.Empty;
			}
			sb.AppendFormat( "オーナーランクが{0}に\nなると以下の報酬を実績画面で\n獲得できます！\n\n【{1}×{2}】", GameStatic.RankName[ rank ], objectInfo.mName, objectData.mNum );
		}
		if( null == objectInfo )
		{
			return string.Empty;
		}

		return sb.ToString();
	}

	public static string createRewardTextButton( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, int countReward, int countUnlock )
	{
		return ( isRewardEnd( ownerGradeRewardInfo, countReward, countUnlock ) ? "OK" : "次へ" );
	}

	public static _NetTask.ObjectData getReward( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, int countReward, int countUnlock )
	{
		// Returns null only after both lists are used up, e.g. counters (2,1) for 2 rewards and 1
		// unlock.
		if( ownerGradeRewardInfo.mNumReward <= countReward )
		{
			if( ownerGradeRewardInfo.mNumUnlock <= countUnlock )
			{
				return null;
			}
			return ( 0 < ownerGradeRewardInfo.mNumUnlock ? ownerGradeRewardInfo.mUnlock[ countUnlock ] : null );
		}
		return ( 0 < ownerGradeRewardInfo.mNumReward ? ownerGradeRewardInfo.mReward[ countReward ] : null );
	}

	/// <summary>
	/// Advances the reward counter until it reaches mNumReward, then the unlock counter up to
	/// mNumUnlock, and does nothing past the end.
	/// </summary>
	public static void rewardNext( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, ref int countReward, ref int countUnlock )
	{
		if( ownerGradeRewardInfo.mNumReward <= countReward )
		{
			if( countUnlock < ownerGradeRewardInfo.mNumUnlock )
			{
				++countUnlock;
			}
		}
		else if( countReward < ownerGradeRewardInfo.mNumReward )
		{
			++countReward;
		}
	}

	public static bool isRewardEnd( OwnerGradeRewardParam.OwnerGradeRewardInfo ownerGradeRewardInfo, int countReward, int countUnlock )
	{
		return ( ownerGradeRewardInfo.mNumReward <= countReward && ownerGradeRewardInfo.mNumUnlock <= countUnlock );
	}

	private void setRewardButton()
	{
		// The achievement is derived from the next grade, so grade 5 checks ID 783. If its flag is
		// already set, the reward button is hidden.
		_NetTask.ACHIEVEMENT_ID achievementID = (_NetTask.ACHIEVEMENT_ID)777 + ( (int)ownerGradeInfo_.mOwnerGrade + 1 );
		GameContext gameContext = GameContext.instance;
		int[] achievementFlag = gameContext.mUserData.mPlayData.mAchievementFlag;

		bool isFlag = Scene_MainMenu.checkFlags( achievementFlag, (uint)achievementID );

		if( isFlag )
		{
			buttonReward_.gameObject.SetActive( false );
			return;
		}

		ownerGradeRewardInfo_ = loadOwnerGradeRewardInfo( ownerGradeInfo_.mOwnerGrade + 1 );
		if( null != ownerGradeRewardInfo_ )
		{
			buttonReward_.SetValueChangedDelegate( onClickRewardButton );
			buttonReward_.soundOnClick = gameContext.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok ); // 基本ボタン
		}
		else
		{
			buttonReward_.gameObject.SetActive( false );
		}
	}

	private bool createRewardDialog()
	{
		_NetTask.ObjectData objectData = getReward( ownerGradeRewardInfo_, countReward_, countUnlock_ );
		if( null == objectData )
		{
			return false;
		}

		GameObject dialog = Instantiate( rewardDialogPrefab_ ) as GameObject;
		dialog.transform.parent = transform;
		dialog.transform.localPosition = new Vector3( 0f, 0f, -4f );
		// Title and comment are built from the counters before rewardNext, while the button text
		// uses the advanced counters, so it reads OK on the last item.
		string title = createRewardTitle( ownerGradeRewardInfo_, countReward_, countUnlock_ );
		string comment = createRewardComment( ownerGradeRewardInfo_, countReward_, countUnlock_ );
		rewardNext( ownerGradeRewardInfo_, ref countReward_, ref countUnlock_ );
		string text = createRewardTextButton( ownerGradeRewardInfo_, countReward_, countUnlock_ );
		dialog.GetComponent<CampaignCommon>().setWithTextButton( (int)objectData.mObjectType, (int)objectData.mNum, title, comment, text, onClickNextReward );
		return true;
	}

	private void onClickRewardButton( IUIObject obj )
	{
		// Each press of the reward button restarts the sequence from the first item.
		countReward_ = 0;
		countUnlock_ = 0;
		createRewardDialog();
	}
		
	private void onClickNextReward( GameObject dialog, int buttonNo )
	{
		// A negative button number leaves the dialog open. Otherwise the dialog is destroyed and
		// the next one is created, which stops silently once getReward returns null.
		if( 0 <= buttonNo )
		{
			ObjectUtil.destroyGameObject( ref dialog );
			createRewardDialog();
		}
	}
}
