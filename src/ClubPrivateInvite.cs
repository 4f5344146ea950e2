/*
 * Dialog that shows the player's private-match room code and lets it be shared or copied. Start
 * wires the button sounds and handlers and computes the code once through
 * DOCMNetClient.makeRoomCode from the user ID and the last day count. getInviteBody builds the
 * invite text from that stored code, and getInviteURI escapes the text into a share template, so
 * both depend on Start having run first.
 */
using UnityEngine;
using System.Text;

public class ClubPrivateInvite : MonoBehaviour
{
    public SpriteText textCode_;
    public UIButton   buttonClose_;
    public UIButton   buttonLine_;
    public UIButton   buttonTwitter_;
    public UIButton   buttonClipboard_;
    public UIButton   buttonOK_;

    private ObjectUtil.OnFinishDelegate onFinishDelegate_;
    /// <summary>
    /// Set in Start; null before it runs.
    /// </summary>
    private string ownRoomCode_;

    public void set(ObjectUtil.OnFinishDelegate onFinishDelegate)
    {
        onFinishDelegate_ = onFinishDelegate;
    }

    // Use this for initialization
    private void Start ()
    {
        var gameContext   = GameContext.instance;
        var audioDB       = gameContext.mAudioDB;
        AudioSource       ok   = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.ok);
        buttonClose_.soundOnClick     = audioDB.get (AudioDB.Category.System, (int)AudioDB.System.window_close_a);
        buttonLine_.soundOnClick      = ok;
        buttonTwitter_.soundOnClick   = ok;
        buttonClipboard_.soundOnClick = ok;
        buttonOK_.soundOnClick        = ok;

        buttonClose_.SetValueChangedDelegate(onClickClose);
        buttonLine_.SetValueChangedDelegate(onClickLine);
        buttonTwitter_.SetValueChangedDelegate(onClickTwitter);
        buttonClipboard_.SetValueChangedDelegate(onClickClipboard);
        buttonOK_.SetValueChangedDelegate(onClickOK);

        ownRoomCode_ = DOCMNetClient.makeRoomCode(gameContext.mUserData.mUserID, gameContext.GetLastDayCount());
        textCode_.Text = ownRoomCode_;
    }

    public string getInviteBody()
    {
        var gameContext = GameContext.instance;

        string roomCode = ownRoomCode_;

        var builder = GameStatic.getTempStrBuilder();
        // The day count is read again here and placed with the stored code as the days and code
        // values at the end of the text.
        builder.AppendFormat("ダビオナでリアルタイムレースをしよう！\n下のURLからダビオナを起動して、\nリアルタイム対戦空港＞プライベート対戦を選択しよう！\ncom.dorbetor.derbyoc.netrace://?days={0}&code={1}",
            gameContext.GetLastDayCount(),
            roomCode);

        return builder.ToString();
    }

    public string getInviteURI(string template)
    {
        string body = getInviteBody();
        // The whole multi-line text is URL-escaped as UTF-8 so it fits into the template's single
        // {0} slot.
        string escBody = WWW.EscapeURL(body, System.Text.Encoding.UTF8);

        var builder = GameStatic.getTempStrBuilder();
        builder.AppendFormat(template, escBody);

        return builder.ToString();
    }

    /// <summary>
    /// Close only destroys the dialog; unlike OK it does not call the finish delegate.
    /// </summary>
    private void onClickClose(IUIObject obj)
    {
        Destroy (gameObject);
    }

    private void onClickLine(IUIObject obj)
    {
        // Both share buttons open a service's share URL with the escaped invite text as its text
        // parameter.
        Application.OpenURL(getInviteURI("http://line.me/R/msg/text/?{0}"));
    }

    private void onClickTwitter(IUIObject obj)
    {
        Application.OpenURL(getInviteURI("https://twitter.com/intent/tweet?text={0}"));
    }

    private void onClickClipboard(IUIObject obj)
    {
        Binding.PasteString(getInviteBody());
    }

    private void onClickOK(IUIObject obj)
    {
        // Destroy takes effect at the end of the frame, so the delegate below still runs.
        Destroy (gameObject);
        if (onFinishDelegate_ != null)
        { onFinishDelegate_(); }
    }
}
