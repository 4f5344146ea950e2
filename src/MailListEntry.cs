/*
 * Fills one row of a friend-message list, either from a message header or from a bravo entry, and
 * passes its button presses back to the owning Scene_InfoFriend. A friend-request row uses accept_
 * and deny_ to reply OK or NG. A footprint row and a bravo row turn accept_ into a detail button
 * moved to DetailPos, and move deny_ to z 1.0 through SetObjectZ. OnClickVisit sends whichever of
 * data_ or bravo_ is set, checking data_ first, together with the matching request type.
 */
using UnityEngine;

public class MailListEntry : MonoBehaviour
{
    /// <summary>
    /// Local position that accept_ moves to when it works as the detail button on footprint and
    /// bravo rows.
    /// </summary>
    private static readonly Vector3 DetailPos = new Vector3(378.7236f, 1.182983f, -0.2f);

    /// <summary>
    /// Local offset of the icon that createIcon adds; it is relative to this row because the parent
    /// is set first.
    /// </summary>
    private static readonly Vector3 IconPos = new Vector3(-62.91371f, -8.882263f, -0.2f);
    public GameObject bravoIconPrefab_;

    public GameObject requestIconPrefab_;
    // icon
    public SimpleSprite icon_;

    public UIButton accept_;

    public UIButton deny_;

    public UIButton detail_;

    public SpriteText name_;

    public SpriteText message_;

    public SpriteText time_;

    public Scene_InfoFriend parent_;

    private _NetTask.MessageHeader data_;

    private _NetTask.BravoData bravo_;

    public _NetTask.MessageHeader Message
    {
        get { return data_; }
    }

    private void createIcon(GameObject prefab)
    {
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localPosition = IconPos;
    }

    public void set(_NetTask.MessageHeader msg, Scene_InfoFriend parent)
    {
        parent_ = parent;

        data_ = msg;

        name_.Text = msg.mFromUserName;

        time_.Text = DOCMStringUtil.getTimeStringMultiLine(DOCMTimeUtil.fromUTC(msg.mDateTime));

        // The sender's picture comes from the shared icon cache, looked up by the sender's id.
        Texture2D icon = IconCaches.instance.find(msg.mFrom);

        ObjectUtil.setTextureToSprite(icon_, icon);

        AudioDB db = GameContext.instance.mAudioDB;
        AudioSource src = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);
        // Rows of any other message type leave the buttons and message text as the prefab set
        // them.
        if (msg.mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND)
        {
            accept_.Text = "承認";

            accept_.SetValueChangedDelegate(OnClickAccept);
            deny_.SetValueChangedDelegate(OnCllickDeny);

            accept_.soundOnClick = src;
            deny_.soundOnClick = src;

            message_.Text = string.Empty;

            // detail_ is optional on the prefab, so the visit handler is attached only when it
            // exists.
            if (null != detail_)
            {
                detail_.SetValueChangedDelegate(OnClickVisit);
            }
        }
        else if (msg.mMessageType == _NetTask.MESSAGE_TYPE.REQUEST_FOOTPRINT)
        {
            accept_.Text = "詳細";
            accept_.SetValueChangedDelegate(OnClickVisit);
            accept_.soundOnClick = src;

            accept_.transform.localPosition = DetailPos;

            // deny_ is not used on a footprint row; it is only moved to z 1.0 through the scene's
            // helper.
            Scene_InfoFriend.SetObjectZ(deny_.gameObject, 1.0f);

            message_.Text = data_.mSubject;
        }
    }

    public void set(_NetTask.BravoData bravo, Scene_InfoFriend parent)
    {
        parent_ = parent;

        bravo_ = bravo;

        name_.Text = bravo_.mSenderName;

        time_.Text = DOCMStringUtil.getTimeStringMultiLine(DOCMTimeUtil.fromUTC(bravo_.mDate));

        message_.Text = bravo_.mComment;

        Texture2D icon = IconCaches.instance.find(bravo_.mSendID);

        ObjectUtil.setTextureToSprite(icon_, icon);

        AudioDB db = GameContext.instance.mAudioDB;
        AudioSource src = db.get(AudioDB.Category.System, (int)AudioDB.System.ok);

        accept_.Text = "詳細";
        accept_.SetValueChangedDelegate(OnClickVisit);
        accept_.soundOnClick = src;

        accept_.transform.localPosition = DetailPos;

        createIcon(bravoIconPrefab_);

        Scene_InfoFriend.SetObjectZ(deny_.gameObject, 1.0f);
    }

    public void OnClickAccept(IUIObject obj)
    {
        parent_.OnClickReplyMessage(data_, _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK);
    }

    public void OnCllickDeny(IUIObject obj)
    {
        parent_.OnClickReplyMessage(data_, _NetTask.MESSAGE_TYPE.REPLY_BE_MY_FRIEND_NG);
    }

    /// <summary>
    /// A row filled from a message header has data_ set, so that case wins; bravo rows fall through
    /// to bravo_ with the bravo request type.
    /// </summary>
    public void OnClickVisit(IUIObject obj)
    {
        if (null != data_)
        {
            parent_.OnClickVisit(data_, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE);
        }
        else if (null != bravo_)
        {
            parent_.OnClickVisit(bravo_, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_BRAVO);
        }
    }
};
