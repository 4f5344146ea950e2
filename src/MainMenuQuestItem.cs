/*
 * Handles one quest entry in a list. On click it passes its quest ID to an optional delegate and,
 * unless a tutorial is running, locks UI input and starts the quest. setCheck adds or removes a
 * check-mark instance under the button. Calling setNewAnim before Start spawns a dummy child and
 * makes Start run a bounce-in scale animation. When it ends, the dummy is removed from the list
 * container and destroyed.
 */
using UnityEngine;
using System.Collections;

public class MainMenuQuestItem : MonoBehaviour
{
	public static readonly Vector3 CheckPosition = new Vector3( 65f, -2f, -0.2f );
	public static readonly Vector3 DummyPosition = new Vector3( 0.0f, 0.0f, 0.0f );

	public delegate void OnClickDelegate( _NetTask.QUEST_ID questID );
	private OnClickDelegate onClickDelegate_;


	public GameObject questCheckPrefab_;
	public GameObject dummyPrefab_;
	public _NetTask.QUEST_ID questID_;
	public UIButton button_;
	public GameObject dummy_;
	private GameObject check_;
	private bool newAnim_;


	public void setNewAnim()
	{
		dummy_ = (GameObject)Instantiate( dummyPrefab_ );
		dummy_.transform.parent = transform;
		dummy_.transform.localPosition = DummyPosition;
		newAnim_ = true;
	}

	// Use this for initialization
	void Awake()
	{
		onClickDelegate_ = null;
		check_ = null;
		newAnim_ = false;
		dummy_ = null;
		setCheck( false );
	}

	void Start()
	{
		button_.SetValueChangedDelegate( OnClick );
		
		AudioDB db = GameContext.instance.mAudioDB;
		button_.soundOnClick    = db.get( AudioDB.Category.System, (int)AudioDB.System.window_open_b );
		
		if( newAnim_ )
		{
			StartCoroutine( doAnim() );
		}
	}

	/// <summary>
	/// Performs the same cleanup as the end of doAnim.
	/// </summary>
	void OnAnimComplete( EZAnimation anim )
	{
		button_.transform.localScale = Vector3.one;
		GetComponent<UIListItemContainer>().RemoveChild( dummy_ );
		ObjectUtil.destroyGameObject( ref dummy_ );
	}

	/// <summary>
	/// Holds the scale at 0 for about 0.1 s, bounces it from 0 to 1 over 1 s, then sets it to
	/// exactly 1.
	/// </summary>
	IEnumerator doAnim()
	{
		// アイテムが全部作られて、位置が配置されて、
		// イージング外のボタンが表示されてからアニメーション開始
		button_.transform.localScale = Vector3.zero;
		float time = 0;
		while( time < 0.1f )
		{
			time += Time.deltaTime;
			yield return 0;
		}
		
		float start = 0f;
		float delta = 1f;
		float duration = 1f;
		
		time = 0f;
		while( time < duration )
		{
			Vector3 scale;
			scale.x = scale.y = scale.z = EZAnimation.bounceOut( time, start, delta, duration );
			button_.transform.localScale = scale;
			time += Time.deltaTime;
			yield return 0;
		}

		button_.transform.localScale = Vector3.one;
		GetComponent<UIListItemContainer>().RemoveChild( dummy_ );
		ObjectUtil.destroyGameObject( ref dummy_ );
	}
	
	public void setOnClickDelegate( OnClickDelegate onclickDelegate )
	{
		onClickDelegate_ = onclickDelegate;
	}
	
	/// <summary>
	/// Returns true only when a check mark is newly created; a repeated true call or a false call
	/// returns false.
	/// </summary>
	public bool setCheck( bool c )
	{
		if( c )
		{
			if( null == check_ )
			{
				check_ = (GameObject)Instantiate( questCheckPrefab_ );
				check_.transform.parent = button_.transform;
				check_.transform.localPosition = CheckPosition;
				return true;
			}
		}
		else
		{
			ObjectUtil.destroyGameObject( ref check_ );
		}

		return false;
	}

	public bool isChecked()
	{
		return null != check_;
	}

	private void OnClick( IUIObject obj )
	{
		if( onClickDelegate_ != null )
		{
			onClickDelegate_( questID_ );
		}

		QuestMng mng = QuestMng.instance;
		if ( !mng.isInvokeTutorial() ) {
			UIManager.instance.LockInput();
			mng.InvokeQuest( questID_ );
		}
	}
}
