/*
 * Lists the players who have asked to join the player's club, ten per page, and offers a
 * refuse-all action. The request count mReqUserNum on the user's ClubInfo drives calcMaxPage,
 * which clamps page_ and shows or hides the page buttons. calcPage and reloadPage then ask
 * Scene_Club.fetchRequest for the page, and onResultFetchRequest fills the scroll list with
 * ClubRequestMember rows. Every network call goes through parent_, so set must run before Start.
 */
using UnityEngine;
using _NetTask;

public class ClubRequest : MonoBehaviour
{
    /// <summary>
    /// Rows per page; calcMaxPage divides the request count by it.
    /// </summary>
    const           int MaxNum = 10;
    public const    string EmptyLine = "------";

    public GameObject   clubInfoPrefab_;

    public UIButton     buttonClose_;
    public UIButton     buttonPageLeft_;
    public UIButton     buttonPageRight_;
    public UIButton     buttonRefuseAll_;
    public UIScrollList scroll_;
    public SpriteText   text_;

    private Scene_Club      parent_;
    private ClubInfo        clubInfo_;

    // page info.
    private int                 maxPage_;
    private int                 page_;

    public void set(Scene_Club parent)
    {
        parent_                = parent;

        clubInfo_              = GameContext.instance.mUserData.mClubInfo;
    }

    public Scene_Club getSceneClub()
    {
        return parent_;
    }

    /// <summary>
    /// Left hides on the first page and right on the last, e.g. with 3 pages page 0 shows only
    /// right and page 2 only left.
    /// </summary>
    private void setLockPageButton()
    {
        // left.
        if ( 0 >= page_ )
        {
            buttonPageLeft_.gameObject.SetActive(false);
        }
        else
        {
            buttonPageLeft_.gameObject.SetActive(true);
        }

        // right.
        if ( maxPage_-1 <= page_ )
        {
            buttonPageRight_.gameObject.SetActive(false);
        }
        else
        {
            buttonPageRight_.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Pages are the request count divided by ten, rounded up, with at least one page. 25 requests:
    /// 25 / 10 = 2, remainder 5, so 3 pages; 20: 2 pages; 0: bumped to 1. A page_ past the end is
    /// pulled back to the last page.
    /// </summary>
    private void calcMaxPage()
    {
        int memberNum = (int)clubInfo_.mReqUserNum;

        maxPage_      = memberNum / MaxNum;
        var sa        = (memberNum - (maxPage_ * MaxNum));

        if( 0 < sa || memberNum == 0 )
        { ++ maxPage_; }
        
        if( maxPage_ <= page_ )
        {
            page_ = maxPage_-1;
        }

        setLockPageButton();
    }

    private void calcPage()
    {
        calcMaxPage();

        if( 0 < maxPage_ )
        {
            parent_.fetchRequest (clubInfo_.mClubID, page_ , onResultFetchRequest);
        }
        else
        {
            scroll_.ClearList(true);
        }
    }

    /// <summary>
    /// clubInfo_ is refreshed first so the page count follows the latest request count, then the
    /// wanted page is clamped: with 3 pages, 3 becomes 2 and -1 becomes 0. The buttons drawn by
    /// calcMaxPage still use the old page_, and are redrawn when onResultFetchRequest runs
    /// calcMaxPage again.
    /// </summary>
    private void reloadPage(int page)
    {
        clubInfo_ = GameContext.instance.mUserData.mClubInfo;

        calcMaxPage();

        page_ = Mathf.Clamp(page, 0, maxPage_-1);

        if( 0 < maxPage_ )
        {
            parent_.fetchRequest (clubInfo_.mClubID, page_ , onResultFetchRequest);
        }
        else
        {
            scroll_.ClearList(true);
        }
    }

    // Use this for initialization
    private void Start ()
    {
        // object.
        var gameContext   = GameContext.instance;
        var       audioDB       = gameContext.mAudioDB;
        AudioSource ok   = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);
        buttonClose_.soundOnClick     = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.window_close_a);
        buttonPageRight_.soundOnClick = ok;
        buttonPageLeft_.soundOnClick  = ok;
        buttonRefuseAll_.soundOnClick = ok;

        buttonClose_.SetValueChangedDelegate(onClickClose);
        buttonPageLeft_.SetValueChangedDelegate(onClickPageLeft);
        buttonPageRight_.SetValueChangedDelegate(onClickPageRight);
        buttonRefuseAll_.SetValueChangedDelegate(onClickRefuseAll);
        setRefuseAllButton();

        calcPage();
        
        // The empty-list message is set only when there are no requests at all.
        if (1 > clubInfo_.mReqUserNum)
        {
            text_.Text = "まだ申請は、\nないみたいなんだからね！";
        }
    }

    private void onClickClose(IUIObject obj)
    {
        // Returns to whichever state Scene_Club held before this view.
        parent_.setState(parent_.getPrevState(), gameObject);
    }

    private void onResultFetchRequest(FetchJoinReqUsersRepPacket result)
    {
        // A failed fetch leaves the current rows in place.
        if( result == null )
        {
            return;
        }

        var gameContext   = GameContext.instance;
        // Re-read so the page count and buttons use the request count current at reply time.
        clubInfo_ = gameContext.mUserData.mClubInfo;

        calcMaxPage();

        setClubMembers(result.mJoinReqUser);
    }

    private void setClubMembers(ClubMember[] clubMembers)
    {
        if( clubMembers == null )
        {
            return;
        }

        // clear.
        scroll_.ClearList(true);

        CustomSlider   slider   = scroll_.GetComponent<CustomSlider>();

        for( int i = 0; i < clubMembers.Length; ++ i )
        {
            // Slots with user ID 0 get no row, so a page can show fewer than ten.
            if ( clubMembers[i].mUserID == 0 )
            {
                continue;
            }

            // Rows are created fresh each time; ClearList(true) above removed the old ones.
            var obj = Instantiate (clubInfoPrefab_) as GameObject;
            obj.GetComponent<ClubRequestMember>().set( this, clubMembers[i] );
            scroll_.AddItem(obj);
        }

        slider.setSliderSize();
    }

    public void manageClub(uint clubID, ClubMember clubMember, CLUB_MNG_REQ req, Scene_Club.OnResultManageClubDelegate onResultDelegate)
    {
        parent_.manageClub (clubID, clubMember, req, onResultDelegate);
    }

    /// <summary>
    /// Marks Scene_Club for a reset and refreshes the refuse-all button from the current user data.
    /// </summary>
    public void clearClubData()
    {
        parent_.setNeedReset();

        // copy.
        var gameContext   = GameContext.instance;
        clubInfo_ = gameContext.mUserData.mClubInfo;
        setRefuseAllButton();
    }

    private void setRefuseAllButton()
    {
        ObjectUtil.enableButton (1 <= clubInfo_.mReqUserNum , buttonRefuseAll_);
    }

    private void onClickPageLeft( IUIObject obj )
    {
        reloadPage(page_ -1);
    }

    private void onClickPageRight( IUIObject obj )
    {
        reloadPage(page_ +1);
    }

    private void onClickRefuseAll( IUIObject obj )
    {
        // The confirm dialog is only created while there is at least one request.
        if( 0u < clubInfo_.mReqUserNum ) // エラー回避 mReqUserNum == 0 なら create させてはならない
        {
            var gameContext = GameContext.instance;
            gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubAllRefuseConfirm,
                onClickAllRefuseConfirm);
        }
    }

    private void onClickAllRefuseConfirm( GameObject dialog, int buttonNo )
    {
        // A negative button keeps the dialog; 0 only closes it; 1 also sends the deny-all request.
        if( 0 <= buttonNo )
        {
            Destroy(dialog);
            if( buttonNo == 1 )
            {
                parent_.manageClub(clubInfo_.mClubID,
                                   0,
                                   CLUB_MNG_REQ.CLUB_MNG_DENY_ALL,
                                   onResultRefuseAll);
            }
        }
    }
    
    private void onResultRefuseAll(ClubManagementRepPacket result)
    {
        // On failure nothing changes; on success the page count is recomputed from the refreshed
        // ClubInfo, the list is cleared and a success dialog shows.
        if (result != null)
        {
            var gameContext   = GameContext.instance;
            // copy.
            clubInfo_ = gameContext.mUserData.mClubInfo;
            calcMaxPage();
            parent_.setNeedReset();
            scroll_.ClearList(true);
            gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubAllRefuseSuccess, CommonDialog.onClickDefault);
        }
    }
}
