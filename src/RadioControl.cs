/*
 * Builds a vertical group of radio buttons from a prefab, lays them out under a child "Text"
 * title, and sizes a child "Background" button to frame them. Awake creates numRadioButtons_
 * copies and calls Replace, which places each copy, parents it and hooks it to OnClick and the
 * group. Start then records the button that is already checked. Any click rescans into
 * checkedIndex_ and passes that index to OnClickDelegate, while pressing the background reports
 * -1.
 */
using UnityEngine;

/// <summary>
/// ラジオコントロールクラス
/// </summary>
public class RadioControl : MonoBehaviour
{
    public delegate void ClickHandler( int checkedIndex, GameObject gob );
	
	/// <summary>
	/// Allocated in Awake only when numRadioButtons_ is positive; otherwise it stays null.
	/// </summary>
	private UIRadioBtn[] radioButtons_ = null;
	/// <summary>
	/// -1 means no button is checked.
	/// </summary>
	private int checkedIndex_ = -1;
    public ClickHandler OnClickDelegate;

    public UIRadioBtn radioButtonPrefab_; // プレハブ
    public int numRadioButtons_; // ラジオボタン総数
    public float padding_; // ラジオボタンの間隔
    public float frameWidth_; // 枠の広さ

    /// <summary>
    /// A negative index clears every button, an index in range checks that button, and an index at
    /// or past numRadioButtons_ is ignored.
    /// </summary>
    public void Set( int index )
    {
        if( index < 0 )
        {
            // unselect
            foreach( UIRadioBtn btn in radioButtons_ ?? new UIRadioBtn[0] )
            {
                btn.Value = false;
            }
        }
        else
        if( numRadioButtons_ > index ) 
        {
            radioButtons_[ index ].Value = true;
        }
    }
    
    public void SetButtonText( int index, string text )
    {
        if( numRadioButtons_ > index )
        {
            radioButtons_[ index ].Text = text;
        }
    }

    public void SetText( string text ) 
    {
        // find Text
		var textSprite = transform.FindChild( "Text" ).GetComponent<SpriteText>();
        textSprite.Text = text;
    }
	
	public void Replace()
	{
		// SpriteText
        var textSprite = transform.FindChild( "Text" ).GetComponent<SpriteText>();
        float titleOfs = textSprite.BaseHeight ;
        // Vertical step between buttons; for example, height 40 and padding 10 give 50.
        float radioHeight = radioButtonPrefab_.height + padding_;
		
		// With BaseHeight 20, height 40 and padding 10, the first button sits at y = (-20 - 40) *
		// 0.5 - 10 = -40 from the control, and the rest follow at -90, -140 and so on.
		Vector3 basePosition = new Vector3( 0, ( ( -titleOfs ) - radioButtonPrefab_.height ) * 0.5f - padding_, -0.1f );

        // buttons
        for( int i = 0; i < numRadioButtons_; i++ )
        {
            // 配置
            radioButtons_[ i ].transform.position = transform.position + basePosition;
            // Position is set in world space before parenting, and assigning parent keeps the
            // world position.
            radioButtons_[ i ].transform.parent = this.gameObject.transform;
            radioButtons_[ i ].SetValueChangedDelegate( OnClick );
            radioButtons_[ i ].SetGroup( this.gameObject );

            basePosition.y -= radioHeight;
        }

        // frame
        var button = transform.FindChild( "Background" ).GetComponent<UIButton>();
        button.width  = radioButtonPrefab_.width  + frameWidth_ * 2;
        // With 3 buttons, height 40, padding 10, frame 5 and title 20, the height is 50 * 3 + 10 +
        // 20 = 180.
        button.height = ( radioButtonPrefab_.height + padding_ ) * numRadioButtons_ + frameWidth_ * 2 + titleOfs;
        
        basePosition.x = 0;
        // Continuing that example, the frame centre goes to -90 + 20 = -70 from the control.
        basePosition.y = -button.height * 0.5f + titleOfs;
        basePosition.z = 0;
        
        button.transform.position = transform.position + basePosition;
	}	

    // Use this for initialization
    private void Awake () 
    {
        if( 0 < numRadioButtons_ ) {
            // prepare radios
            radioButtons_ = new UIRadioBtn[numRadioButtons_];
            for( int i = 0; i < numRadioButtons_; i++ ) 
            {
                radioButtons_[ i ] = GameObject.Instantiate( radioButtonPrefab_ ) as UIRadioBtn;
            }

            // replace
            Replace();
        }
		
		// hook background back action
        GameObject bg = transform.FindChild( "Background" ).gameObject;
        var button = bg.GetComponent<UIButton>();
        button.AddInputDelegate( BackInputDelegate );
	}
	
	private void Start () 
	{
		// set current status
		searchChecked();
	}

    private void OnClick( IUIObject obj )
    {
		// リスト中からチェックされているものを探す
		searchChecked();
		
        if ( OnClickDelegate != null ) 
		{
			// コールバック
            OnClickDelegate ( checkedIndex_, this.gameObject );
        }
    }
	
    private void BackInputDelegate( ref POINTER_INFO ptr )
    {
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ) 
        {
            // The press is rewritten to a tap through the ref parameter before the callback is
            // sent.
            ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;

            if( OnClickDelegate != null )
            {
                // send -1
                OnClickDelegate ( -1, this.gameObject );
            }            
        }
    }
	
	/// <summary>
	/// リスト中のチェックされているオブジェクトのインデックスを見つける
	/// </summary>
	private void searchChecked()
	{
		checkedIndex_ = -1;
		// The first checked button wins, so if several are set the lowest index is reported.
		for( int i = 0; radioButtons_ != null && i < radioButtons_.Length; i++ )
		{
			if( radioButtons_[ i ].Value == true )
			{
				checkedIndex_ = i;
				break;
			}
		}		
	}	
}
