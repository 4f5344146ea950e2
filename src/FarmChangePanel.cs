/*
 * Shows a vertical list of farm buttons, made of the default farm at index 0 plus a variable
 * number of extra farms, each labelled with its horse count against its capacity. The chosen index
 * is reported through a callback when the panel is closed. initialize must run first: it shows the
 * panel, stores the selection and callback, clones missing buttons from the prefab, refreshes
 * their texts and destroys buttons beyond the extra-farm count. Clicking a farm only moves the
 * highlight, and onClickClose hides the panel and passes the selection on.
 */
using UnityEngine;

public class FarmChangePanel : MonoBehaviour
{
	public delegate void OnResultDelegate( int farmId );

	/// <summary>
	/// Size of farms_ after initialize; slot 0 is the default farm, so at most 10 extra farms fit.
	/// </summary>
	const int MaxNumFarms = 11;
	/// <summary>
	/// Capacity shown for every extra farm; the default farm's capacity comes from initialize
	/// instead.
	/// </summary>
	const int MaxNumHorsesInExtraFarm = 50;

	public GameObject entryPrefab_;
	public UIButton[] farms_;
	public UIButton buttonClose_;

	int selected_;
	int numExtraFarms_;
	
	OnResultDelegate onResultDelegate_;

	UIButton createEntry( int index )
	{
		// Each clone is stacked one button height below the prefab's own position; with a height
		// of 40, index 2 sits 80 units lower.
		GameObject go = Instantiate(entryPrefab_) as GameObject;
		go.SetActive(true);
		go.transform.parent = transform;

		Vector3 pos = entryPrefab_.transform.localPosition;
		UIButton btn = go.GetComponent<UIButton>();
		pos.y -= btn.height * index;
		go.transform.localPosition = pos;

		return btn;
	}

	/// <summary>
	/// numExtraFarms must be at most MaxNumFarms - 1, and numHorsesInFarm needs numExtraFarms + 1
	/// entries.
	/// </summary>
	public void initialize( int currentFarm, int numMaxHorsesInDefault, int numExtraFarms, uint[] numHorsesInFarm, OnResultDelegate onResultDelegate )
	{
		gameObject.SetActive(true);
		selected_ = currentFarm;
		numExtraFarms_ = numExtraFarms;
		onResultDelegate_ = onResultDelegate;

		if( farms_.Length < MaxNumFarms )
		{
			// Buttons assigned in the inspector keep their slots, and the added slots start null
			// so they are created below.
			System.Array.Resize( ref farms_, MaxNumFarms );
		}

		var ad = GameContext.instance.mAudioDB;
		var se = ad.get( AudioDB.Category.System, (int)AudioDB.System.ok );

		// ファーム.
		if( null == farms_[0] )
		{
			farms_[0] = createEntry(0);
			// Data carries the farm id that onClickFarm reads back.
			farms_[0].Data = 0;	// ファームID.
			farms_[0].SetValueChangedDelegate( onClickFarm );
			farms_[0].soundOnClick = se;
		}
		farms_[0].spriteText.Text = Scene_Farm.getFarmNameWithPrefix( 0 );

		// ファーム内の馬の数.
		var numText = farms_[0].transform.FindChild( "num" ).GetComponent<SpriteText>();
		// Each number is right-aligned in two characters, so 3 of 20 shows as " 3/20".
		numText.Text = string.Format( "{0,2}/{1,2}", numHorsesInFarm[0], numMaxHorsesInDefault );

		// 牧場.
		int i = 1;
		// i is declared outside the loop so the cleanup below continues from the first unused
		// slot.
		for( ; i<=numExtraFarms; i++ )
		{
			if( null == farms_[i] )
			{
				farms_[i] = createEntry(i);
				farms_[i].Data = i;	// ファームID.
				farms_[i].SetValueChangedDelegate( onClickFarm );
				farms_[i].soundOnClick = se;
			}
			farms_[i].spriteText.Text = Scene_Farm.getFarmNameWithPrefix( i );

			// 牧場内の馬の数.
			numText = farms_[i].transform.FindChild("num").GetComponent<SpriteText>();
			numText.Text = string.Format( "{0,2}/{1,2}", numHorsesInFarm[i], MaxNumHorsesInExtraFarm );
		}

		// 余った分は破棄.
		for( ; i<MaxNumFarms; i++ )
		{
			if( null != farms_[i] )
			{
				// Nulling the slot marks the end of the list for setButtons and lets a later call
				// recreate it.
				Destroy( farms_[i].gameObject );
				farms_[i] = null;
			}
		}

		// Hides the template so only clones appear; createEntry activates each clone explicitly.
		entryPrefab_.SetActive(false);
		setButtons();

		buttonClose_.SetValueChangedDelegate( onClickClose );
		var cd = GameContext.instance.mAudioDB;
		buttonClose_.soundOnClick = cd.get( AudioDB.Category.System, (int)AudioDB.System.cancel );
	}

	void onClickClose( IUIObject obj )
	{
		// The panel is hidden before the callback runs.
		gameObject.SetActive(false);
		
		if( null != onResultDelegate_ )
		{
			// 選択状態を通知して終了.
			onResultDelegate_( selected_ );
		}
	}

	void setButtons()
	{
		// Selected button is white, the rest black; the loop stops at the first empty slot.
		for( int i=0; i<farms_.Length; i++ )
		{
			// ボタンがなかったら、もう先頭ので終了.
			if( null == farms_[i] ) break;

			if( i == selected_ )
			{
				farms_[i].SetColor( Color.white );
			}
			else
			{
				farms_[i].SetColor( Color.black );
			}
		}
	}

	void onClickFarm( IUIObject obj )
	{
		if( null == obj.Data ) return;
		if( obj.Data.GetType() != typeof(int) ) return;
		// Data must be a boxed int, and the result is capped at numExtraFarms_: Data 7 with 3
		// extra farms selects 3.
		selected_ = Mathf.Min( numExtraFarms_, (int)obj.Data );
		setButtons();
	}
}
