/*
 * Rotates through the advertisement messages of one type and shows them one at a time on a text
 * sprite. Start copies the ads that match type_ and have not yet ended from the user data into
 * infos_. Update then calls setText every UpdateTime seconds. setText drops entries that have
 * expired since then, shows the next entry that has already started, and plays a short scale pulse
 * on the text.
 */
using UnityEngine;
using System.Collections;

public class MainMenuAdvInfo : MonoBehaviour
{
	private	const float UpdateTime = 20.0f;
	private const float PumpTime = 1.0f;

	public _NetTask.ADVERTISE_TYPE	type_;
	public SpriteText				text_;
	/// <summary>
	/// Only the first numInfos_ slots hold live entries, because setText shrinks the count without
	/// reallocating the array.
	/// </summary>
	_NetTask.AdvertiseInfo[]	infos_;
	int							numInfos_;
	/// <summary>
	/// Starting 3 seconds short of UpdateTime makes the first message appear about 3 seconds after
	/// the menu opens, then every 20 seconds.
	/// </summary>
	float						time_ = UpdateTime - 3;
	/// <summary>
	/// Round-robin index of the next entry to try.
	/// </summary>
	int							count_;
	bool						active_;

    void Start()
	{
		ulong now = DOCMTimeUtil.UTCToSecNow();		
		_NetTask.AdvertiseInfo[]	infos = GameContext.instance.mUserData.mAdvertiseInfo;
		numInfos_ = 0;
		foreach( _NetTask.AdvertiseInfo info in infos ){
			if( info == null || info.mAdvType != type_ || info.mInfoEnd < now )
				continue;
			++numInfos_;
		}
		// Two passes over the same filter: the first counts matches so the array can be allocated
		// exactly, the second fills it. Both passes must keep the same condition.
		infos_ = new _NetTask.AdvertiseInfo[numInfos_];
		int i = 0;
		foreach( _NetTask.AdvertiseInfo info in infos ){
			if( info == null || info.mAdvType != type_ || info.mInfoEnd < now )
				continue;
			infos_[i] = info;
			++i;
		}
    }

    void Update()
	{
		time_ += Time.deltaTime;
		if( time_ > UpdateTime ){
			time_ -= UpdateTime;
			setText();
		}
    }

	void OnEnable()
	{
		// Restores the visibility from the last setEnable call and resets the scale, so a
		// re-enabled menu never shows text left mid-pulse.
		text_.gameObject.SetActive( active_ );
		text_.transform.localScale = Vector3.one;
	}

	void setText()
	{
		if( numInfos_ <= 0 ) return;
		// Hidden first, so if no entry has started yet the text stays off.
		setEnable( false );
		ulong now = DOCMTimeUtil.UTCToSecNow();
		//古い物を削除	
		for( int i = 0;i < numInfos_;){
			if( infos_[i].mInfoEnd < now ){
				for( int j=i;j<numInfos_-1;++j ){
					infos_[j] = infos_[j+1];
				}
				--numInfos_;
			}else{
				++i;
			}
		}
		if( numInfos_ <= 0 ) return;
		if( count_ >= numInfos_ ) count_ = 0;
		int first = count_;
		// Searches from count_ for an entry whose start time has passed, wrapping at numInfos_ and
		// stopping after one full lap. With 3 entries, count_ 0 and only entry 1 started, entry 1
		// is shown and count_ ends at 2.
		while(true){
			if( infos_[count_].mInfoStart <= now ){
				text_.Text = infos_[count_].mMessage;
				setEnable( true );
				StartCoroutine( pumpUp() );
				break;
			}
			if( numInfos_ <= ++count_ ){
				count_ = 0;
			}
			if( first == count_ ) break;
		}
		// Moves past the shown entry so the next call starts with the following one.
		if( numInfos_ <= ++count_ ){
			count_ = 0;											
		}
	}
	
	void setEnable( bool enable )
	{
		text_.gameObject.SetActive( enable );
		active_ = enable;
	}
	
	IEnumerator pumpUp()
	{
		float count = 0.0f;
		var scale = Vector3.one;
		// Sets the x and y scale to 1 plus the punch value for PumpTime seconds, then restores
		// exactly 1.
		while( count < PumpTime ){
			count += Time.deltaTime;
			scale.x = scale.y = 1.0f + EZAnimation.punch( 1.0f , count );
			text_.transform.localScale = scale;
			yield return 0;
		}
		text_.transform.localScale = Vector3.one;
	}
}
