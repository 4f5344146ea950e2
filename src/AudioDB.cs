/*
 * Holds preloaded sound effects grouped by category. create instantiates the category's prefab
 * under this object and maps each value of that category's enum to the AudioSource of the child
 * with the same name, so the enum value is the index used by get and playOneShot. A category must
 * be created before it is looked up, and packPrefabs_ must be in Category order.
 */
using System;
using UnityEngine;

public class AudioDB : MonoBehaviour {

	public enum Category {
		System,
		Train,
		Shop,
		vsData,
	    Num,
	};
	
	public enum System {
		cancel,					// 0
		drum,					// 1
		kettei,					// 2
		ok,						// 3
		kettei_huka,			// 4
		kokuchi,				// 5
		reliance_down,			// 6
		reliance_up,			// 7
		reward_up_02,			// 8
		window_close_a,			// 9
		window_open_a,			// 10
		window_close_b,			// 11
		window_open_b,			// 12
		hanataba
	};

	public enum Train {
		car_start_05,			// 0
		construction_end,		// 1
		shisetu,				// 2
		sisetu_touka_a,			// 3
		sisetu_touka_b,			// 4
		sisetu_touka_c,			// 5
		prop_takeoff
	};

	public enum Shop {
		kounyu_kettei			// 0
	};

	public enum VsData {
		win001,					// 0
		winABC,					// 1
		winOPEN,				// 2
		promote_time_01,		// 3
	};

	public GameObject[]	packPrefabs_;

	struct Pack {
		public AudioSource[] audio_;
		public GameObject obj_;
	};

	private Pack[]		packs_;



	void Awake()
	{
		// Pack is a struct, so the array holds the values directly.
		packs_ = new Pack[(int)Category.Num];

		for( int i = 0; i < (int)Category.Num; ++i ){
			packs_[i].obj_ = null;
		}
	}

	public void create( Category category )
	{
		int cat = (int)category; 
		// Calling create again for a category that still exists does nothing.
		if( null != packs_[cat].obj_ ){
			return;
		}

		packs_[cat].obj_ = Instantiate( packPrefabs_[cat] ) as GameObject;
		packs_[cat].obj_.transform.parent = transform;

		switch( category ){
		// ref is needed because Pack is a value type; without it, the filled audio_ array would
		// land in a copy.
		case Category.System:	createPack<System>	( ref packs_[cat] );	break;
		case Category.Train:	createPack<Train>	( ref packs_[cat] );	break;
		case Category.Shop:		createPack<Shop>	( ref packs_[cat] );	break;
		case Category.vsData:	createPack<VsData>	( ref packs_[cat] );	break;
		}
	}
	
	public void destroy( Category category )
	{
		// Only the instance is handled here; audio_ is left as it is.
		ObjectUtil.destroyGameObject( ref packs_[(int)category].obj_ );
	}

	public AudioSource get( Category category, int id )
	{
		Pack pack = packs_[(int)category];
		return pack.audio_[id];
	}
	
	public void playOneShot( Category category, int id )
	{
		Pack pack = packs_[(int)category];
		AudioSource source = pack.audio_[id];
		
		ObjectUtil.PlayOneShot( source );
	}
	
	private void createPack<T>( ref Pack pack )
	{
		// For these sequentially numbered enums, GetValues returns the values in declaration
		// order, so slot i matches (int)value.
		T[] arr = (T[])  Enum.GetValues( typeof( T ) );

		pack.audio_ = new AudioSource[ arr.Length ];

		Transform child = null;
		int i = 0;
		foreach( T e in arr ){

			child = pack.obj_.transform.FindChild( e.ToString() );
			// A missing child leaves a null slot instead of failing, so get can return null for
			// it.
			pack.audio_[i] = ( null == child )  ? null : child.GetComponent<AudioSource>() ;
			++i;
		}
	}
}
