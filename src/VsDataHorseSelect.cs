/*
 * Controls a slide-up panel that holds the player's horse list and picks horses for an entry. A
 * vertical drag on the knob longer than Threshold toggles state_. The update coroutine then slides
 * the panel between PositionClose and PositionOpen, with the Animation playing only while the
 * panel is closed. setHorseList builds one MatchHorseInfo row per owned horse in the order given
 * by the active OrderLog. Tapping a row adds that horse to entry_class or removes it, and
 * entry_class takes at most five horses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VsDataHorseSelect : MonoBehaviour {
  public static readonly Vector3 PositionClose = new Vector3( -3.428932f, -414.3038f, -1.2f );
  public static readonly Vector3 PositionOpen  = new Vector3( -3.428932f, -293.8542f, -1.2f );
  /// <summary>
  /// This is the minimum vertical pointer travel, in ray-origin units, between press and release
  /// for the knob to count as a drag.
  /// </summary>
  private static readonly float  Threshold     = 10.0f;

  public GameObject   horseInfoPrefab_;

  public const int    State_Close      = 0;
  public const int    State_Open       = 1;

  public UIButton     buttonKnob_;
  public UIScrollList horseList_;

  public GameObject entry;
  /// <summary>
  /// Resolved from entry in Start, replacing any value set in the Inspector.
  /// </summary>
  public Scene_VsDataHorseEntry entry_class;
  
  private int                            state_;
  private UIScrollList.ItemSnappedDelegate itemSnappedDelegate_;
  private float pressX_;
  private float pressY_;
  private bool pressed_;


  public void disableKnob() {
    buttonKnob_.gameObject.SetActive(false);
  }


  private void Start() {
    GameContext context = GameContext.instance;
    AudioDB db = context.mAudioDB;

    entry_class = entry.GetComponent<Scene_VsDataHorseEntry>();
    
    AudioSource se = db.get(AudioDB.Category.System, (int)AudioDB.System.ok );
    buttonKnob_.soundOnClick = se;

    buttonKnob_.SetValueChangedDelegate( onClickButton );
    buttonKnob_.AddInputDelegate( this.knobInputDelegate );

    // The panel starts closed, and the list is built with both limits off.
    setState(State_Close);
    
    setHorseList(false, false);

  }



  /// <summary>
  /// Jumps straight to the position with no slide. Closed plays the Animation and open stops it.
  /// Any other value only updates state_.
  /// </summary>
  public void setState( int state ) {
    state_ = state;
    switch( state_ ) {
    case State_Close:
      transform.localPosition = PositionClose;
      GetComponent<Animation>().Play();
      break;
      
    case State_Open:
      transform.localPosition = PositionOpen;
      GetComponent<Animation>().Stop();
      break;
    }
  }



  /// <summary>
  /// Flips the state and restarts the slide. Stopping other coroutines first keeps two slides from
  /// moving the panel at once.
  /// </summary>
  private void changeState() {
    state_ = (state_ == State_Close) ? State_Open : State_Close;
    if ( state_ == State_Close ) {
      GetComponent<Animation>().Play();
    }
    else {
      GetComponent<Animation>().Stop();
    }
    StopAllCoroutines();
    StartCoroutine( update() );
  }



  /// <summary>
  /// Moves at 1500 units per second toward the target and snaps exactly onto it after overshooting.
  /// For example, opening from y -414.30 to -293.85 covers about 120.45 units, roughly 0.08 s or
  /// five frames at 60 fps.
  /// </summary>
  private IEnumerator update() {
    Vector3 position = (state_ == State_Close) ? PositionClose : PositionOpen;

    Vector3 p = transform.localPosition;

    float d = position.y - p.y;
    if ( d < 0.0f ) {
      do {
        yield return null;
        p.y += (-1500.0f) * Time.deltaTime;
        d    = position.y - p.y;
        transform.localPosition = p;
      }
      while ( d < 0.0f );
    }
    else {
      do {
        yield return null;
        p.y += 1500.0f * Time.deltaTime;
        d    = position.y - p.y;
        transform.localPosition = p;
      }
      while ( 0.0f < d );
    }

    transform.localPosition = position;
  }




  private void onClickButton( IUIObject obj ) {
  }

  

  /// <summary>
  /// Selection lives in MatchHorseInfo.entry_flag. A selected row is removed from the entry; an
  /// unselected one is added only while entry_class has fewer than five horses. A tap at the limit
  /// changes nothing but still scrolls to the row.
  /// </summary>
  private void onClickHorse(IUIObject obj) {
    UIListItemContainer item = obj.transform.parent.GetComponent<UIListItemContainer>();
    MatchHorseInfo temp = obj.transform.parent.GetComponent<MatchHorseInfo>();

    if (temp.entry_flag)
    {
      entry_class.setCloseEntry(temp.horseData_);
      temp.changeBg(false);
      temp.entry_flag = false;
    }
    else if (entry_class.entryHorseList.Count < 5)
    {
      temp.changeBg(true);
      temp.entry_flag = true;
      entry_class.setEntryPrefab(temp.horseData_);
    }

    if ( null != item ) {
      horseList_.ScrollToItem( item, 0.1f );
    }

  }

  

  /// <summary>
  /// Makes the snapped row's horse the current horse in GameContext. Rows without MatchHorseInfo or
  /// horse data are ignored.
  /// </summary>
  private void onItemSnappedDelegate( IUIListObject item ) {
    MatchHorseInfo info = item.gameObject.GetComponent<MatchHorseInfo>();
    if ( null != info && null != info.horseData_ ) {
      GameContext context = GameContext.instance;
      if ( context.mCurrHorseData != info.horseData_ ) {
        context.mCurrHorseData = info.horseData_;
      }
    }
  }



  /// <summary>
  /// Copies every owned horse and orders the copy. It then scrolls to the current horse's row if
  /// one is found, otherwise to row 0, and returns the number of rows.
  /// </summary>
  public int setHorseList( bool rightLimit, bool femaleLimit ) {
    GameContext context = GameContext.instance;
    AudioSource se = context.mAudioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );

    int         number = -1;
    horseList_.ClearList( true );

    _NetTask.HorseData[] first_hosreDatas = context.mUserData.mHorseData;
    _NetTask.HorseData[] hosreDatas = new _NetTask.HorseData[context.mUserData.mHorseData.Length];
    int cnt = 0;

    for (int i = 0; i != first_hosreDatas.Length; i++)
    {
        hosreDatas[cnt] = first_hosreDatas[i];
        cnt++;
    }
    OrderLog order = GameContext.instance.mActiveOrderLog;
    hosreDatas = order.order( hosreDatas, cnt );

    for ( int i = 0; i < cnt; ++i ) {
      // number takes the list count before AddItem, which is this row's index.
      if ( hosreDatas[i] == context.mCurrHorseData ) {
        number = horseList_.Count;
      }

      GameObject obj = Instantiate( horseInfoPrefab_ ) as GameObject;
      obj.GetComponent<MatchHorseInfo>().set( hosreDatas[i], se, onClickHorse );
      obj.GetComponent<MatchHorseInfo>().init_vsData();
      horseList_.AddItem( obj );
    }

    
    if ( 0 <= number ) {
      horseList_.ScrollToItem( number, 0.0f );
    }
    else {
      horseList_.ScrollToItem( 0, 0.0f );
    }

    GameContext.GC();

    return cnt;
  }



  /// <summary>
  /// A press stores the pointer origin. On release or moving off the knob, a dy greater than 10
  /// opens a closed panel, and a dy below -10 closes an open one. A tap only clears the press.
  /// </summary>
  private void knobInputDelegate( ref POINTER_INFO ptr ) {
    switch( ptr.evt ) {
    case POINTER_INFO.INPUT_EVENT.PRESS:
      pressX_   = ptr.ray.origin.x;
      pressY_   = ptr.ray.origin.y;
      pressed_  = true;
      break;
      
    case POINTER_INFO.INPUT_EVENT.RELEASE:
    case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
    case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
      if ( pressed_ ) {
        float dx = ptr.ray.origin.x - pressX_;
        float dy = ptr.ray.origin.y - pressY_;
        if ( Threshold < Mathf.Abs( dy ) ) {
          if ( 0.0f <= dy ) {
            if ( state_ == State_Close ) {
              changeState();
            }
          }
          else {
            if ( state_ == State_Open ) {
              changeState();
            }
          }
        }
      }
      pressed_ = false;
      break;

    case POINTER_INFO.INPUT_EVENT.TAP:
      pressed_ = false;
      break;
    }
  }



  /// <summary>
  /// Acts only when a current horse is set. Each row's click handler is replaced with an empty one
  /// so rows no longer toggle, and the list scrolls to the current horse's row.
  /// </summary>
  public void disableDrag() {
    horseList_.RemoveItemSnappedDelegate( itemSnappedDelegate_ );

    if ( null != GameContext.instance.mCurrHorseData ) {
      for ( int i = 0; i < horseList_.Count; ++i ) {
        IUIListObject obj = horseList_.GetItem( i );
        MatchHorseInfo info = obj.gameObject.GetComponent<MatchHorseInfo>();
        info.button_.SetValueChangedDelegate( delegate(IUIObject target) {} );

        if ( null != info && GameContext.instance.mCurrHorseData == info.horseData_ ) {
          horseList_.ScrollToItem( obj, 0.1f );
        }
      }
    }
  }
}
