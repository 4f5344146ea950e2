/*
 * A dialog that fills a scroll list with one row per title in ClubBBSView.ThreadTitle, tracks
 * which row the list snaps to, and reports the chosen index through the callback given to set
 * before destroying itself. set has to run before Start so that the initial thread is scrolled to.
 * OK reports the clamped selection and Close reports -1.
 */
using UnityEngine;


//------------------------------------------------------------------------------
public class ClubBBSThread : MonoBehaviour
{
	public UIButton			buttonClose_;
	public UIButton			buttonOK_;
	public UIScrollList		scroll_;

	/// <summary>
	/// Template row, cloned once per title; each clone needs a UIListItemContainer component.
	/// </summary>
	public GameObject		entry0_;
	

	public delegate void	OnResult(int thread);
	OnResult	onResult_;

	int			selectedThread_;

	//------------------------------------------------------------------------------
	public void		set( int thread, OnResult onResult )
	{
		selectedThread_		= thread;
		onResult_			= onResult;		
	}


	//------------------------------------------------------------------------------
	void	Start()
	{
		AudioDB	a	= GameContext.instance.mAudioDB;
		
		AudioSource	aOK	= a.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonClose_.soundOnClick	= a.get(AudioDB.Category.System, (int)AudioDB.System.window_open_a);
		buttonOK_.soundOnClick		= a.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonClose_.SetValueChangedDelegate( onClickClose );
		buttonOK_.SetValueChangedDelegate( onClickOK );


		// listにスレッド情報追加
		for ( int i = 0; i < ClubBBSView.ThreadTitle.Length; i++ )
		{
			GameObject	e	= entry0_;
			GameObject	o	= Instantiate( e ) as GameObject;

			UIListItemContainer	c	= o.GetComponent<UIListItemContainer>();
			c.spriteText.Text	= ClubBBSView.ThreadTitle[i];

			scroll_.AddItem( o );
		}

		// Keeps the initial index inside the list, for example 9 with 5 titles becomes 4.
		selectedThread_	= Mathf.Clamp( selectedThread_, 0, scroll_.Count-1 );
		scroll_.ScrollToItem( selectedThread_, 0.0f );

		scroll_.AddItemSnappedDelegate( ItemSnappedDelegate );
	}


	//------------------------------------------------------------------------------
	void	ItemSnappedDelegate( IUIListObject item )
	{
		// UIListItemをタップした時に呼び出される、数回呼ばれたりするので注意、
		// 指から離した時と、ScrollList内を移動した時に呼ばれるようです

		if ( item != null )
		{
			// Row order matches ThreadTitle order, so the row index is the thread number.
			selectedThread_ = item.Index;
		}
	}


	//------------------------------------------------------------------------------
	void	onClickClose( IUIObject obj )
	{
		if ( onResult_ != null )
		{
			 // -1 tells the caller that nothing was chosen.
			 onResult_( -1 );	// nop
		}
		Destroy( gameObject );
	}


	//------------------------------------------------------------------------------
	void	onClickOK( IUIObject obj )
	{
		// 選択されたスレッド番号を渡す
		selectedThread_	= Mathf.Clamp( selectedThread_, 0, scroll_.Count-1 );

		if ( onResult_ != null )
		{
			 onResult_( selectedThread_ );
		}
		Destroy( gameObject );
	}
}
