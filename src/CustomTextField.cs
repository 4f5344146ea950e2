/*
 * Wraps an EZ GUI UITextField so that focusing it opens the platform's on-screen keyboard, and
 * each OnGUI frame copies the keyboard's text back into the field. Start registers the validation,
 * focus and commit delegates. Focus takes the UIManager input lock, clears the hint text and opens
 * the keyboard. When the keyboard is done, cancelled or inactive, OnGUI writes the final text and
 * drops focus; because Awake sets commitOnLostFocus, OnCommit then closes the keyboard and
 * releases the lock. UILock_ pairs each LockInput with one UnlockInput, including on destroy.
 */
using UnityEngine;
using System;
using System.Text;

public class CustomTextField : MonoBehaviour
{
    /// <summary>
    /// Values index KeyboardType by position, so their order must match that array; for example
    /// ASCII (1) selects ASCIICapable.
    /// </summary>
    public enum Type
    {
        Default,
        ASCII,
        EmailAddress,
        NamePhonePad,
        NumberPad,
        NumbersAndPunctuation,
        PhonePad,
        URL,
    }

    // iOSとAndroidのみ
    static readonly TouchScreenKeyboardType[] KeyboardType = new TouchScreenKeyboardType[]
    {
            TouchScreenKeyboardType.Default,
            TouchScreenKeyboardType.ASCIICapable,
            TouchScreenKeyboardType.EmailAddress,
            TouchScreenKeyboardType.NamePhonePad,
            TouchScreenKeyboardType.NumberPad,
            TouchScreenKeyboardType.NumbersAndPunctuation,
            TouchScreenKeyboardType.PhonePad,
            TouchScreenKeyboardType.URL,
    };

    /// <summary>
    /// Non-null only between openKeyboard and closeKeyboard; OnGUI polls it and OnFocus uses it to
    /// ignore re-focus.
    /// </summary>
    private TouchScreenKeyboard       iKeyboard;

    public Type    type_       = Type.Default;
    public Color   color_      = Color.black;
    /// <summary>
    /// While true, the field shows onceClearText_ in gray as a hint, and Text reports it as empty.
    /// </summary>
    public bool    onceClear_  = false;
    public string  onceClearText_ = string.Empty;
    public bool    enableLock_ = true;    // TouchScreenKeyboardを表示したら、全シーンでタッチしできなくする
    public UITextField textField_;

    public bool    allowSpace_ = false;

    private string prevText_  = string.Empty;
    private StringBuilder builder_;
    private SpriteFont spriteFont_;
    /// <summary>
    /// Caret position handed by ref to SetInputText; OnValidation recomputes it after filtering.
    /// </summary>
    private int insert_;
    private bool UIPad_;
    /// <summary>
    /// True while this component holds UIManager's input lock, so the lock is released exactly
    /// once.
    /// </summary>
    private bool UILock_;

    public string Text {
        get {
            if (onceClear_) {
                return string.Empty;
            } else {
                return textField_.Text;
            }
        }
        set {
            // Assigning real text ends hint mode and restores the configured color.
            if (onceClear_) {
                onceClear_ = false;
                if (null != textField_.spriteText) {
                    textField_.spriteText.SetColor(color_);
                }
            }
            textField_.Text = value;
        }
    }

    void Awake()
    {
        builder_ = new StringBuilder();

        textField_ = GetComponent<UITextField>();
        // Losing focus commits, which is how OnGUI's LostFocus call reaches OnCommit.
        textField_.commitOnLostFocus = true;
        insert_    = 0;
        UIPad_     = Binding.IsUIPad();
        UILock_    = false;
        // With no font, spriteFont_ stays null and OnValidation skips the glyph check.
        if (null != textField_.spriteText.font) {
            spriteFont_ = FontStore.GetFont(textField_.spriteText.font);
        } else {
            spriteFont_ = null;
        }
        textField_.customKeyboard = true;
        iKeyboard = null;
    }

    // Use this for initialization
    void Start()
    {
        textField_ = GetComponent<UITextField>();

        // The hint appears only when placeholder text is configured, and the gray color marks it
        // as a hint.
        if (onceClear_ && !string.IsNullOrEmpty(onceClearText_)) {
            if (null != textField_.spriteText) {
                textField_.spriteText.SetColor(Color.gray);
            }
            textField_.Text = onceClearText_;
        }
        // These delegates are registered after Awake has built builder_ and spriteFont_, which
        // OnValidation needs.
        textField_.AddValidationDelegate(OnValidation);
        textField_.AddFocusDelegate(OnFocus);
        textField_.AddCommitDelegate(OnCommit);
        setType(type_);
    }

    void OnDestroy()
    {
        // Releases the lock if the object is destroyed mid-edit, but only while a UIManager still
        // exists.
        if (UILock_ && UIManager.Exists()) {
            UILock_ = false;
            UIManager.instance.UnlockInput();
        }
        closeKeyboard();
    }

    void OnGUI()
    {
        if (null == iKeyboard) {
            return;
        }

        // Any of these end states finishes editing: the keyboard's final text goes through
        // validation before focus is dropped.
        if (!iKeyboard.active || iKeyboard.done || iKeyboard.wasCanceled) {
            string inputText = iKeyboard.text;
            inputText = textField_.SetInputText(inputText, ref insert_);

            textField_.LostFocus();
        }
        else
        {
            // While typing, text is pushed only when it differs, so validation runs only on real
            // changes.
            if (textField_.Text != iKeyboard.text) {
                textField_.SetInputText(iKeyboard.text, ref insert_);
            }
        }
        return;
    }

    /// <summary>
    /// Returns one past the first differing index, or after.Length if one string is a prefix of the
    /// other. For example, before "ab c" and after "abc" differ at i=2, giving 3; "abc\n" against
    /// "abc" gives 3; a null argument gives 0.
    /// </summary>
    private static int FindInsertionPoint(string before, string after)
    {
        if (before == null || after == null) {
            return 0;
        }

        for (int i = 0; i < before.Length && i < after.Length; i++) {
            if (before[i] != after[i]) {
                return i + 1;
            }
        }
        return after.Length;
    }

    // 初期値と色の設定
    public void init(string str, Color color)
    {
        onceClear_ = false;
        color_ = color;
        textField_.Text = str;
        textField_.spriteText.Color = color;
        textField_.spriteText.Text = str;
    }

    private void setType(Type type)
    {
        textField_.type = KeyboardType[(int)type];
        textField_.autoCorrect = false;
    }

    // 1文字ずつチェック
    private string OnValidation(UITextField field, string text)
    {
        // The builder is reused across calls, so it is emptied first.
        builder_.Length = 0;

        char c;
        foreach (char ch in text)
        {
            c = ch;
            if (c == '\n' || c == '\r')
            {
                // A line break acts as the Return key: it is dropped and the keyboard is
                // deactivated, so the next OnGUI ends editing.
                deactive();
                continue;
            }
            else if(!allowSpace_ && (c == ' ' || c == '　'))
            {
                // Both the ASCII space and the full-width ideographic space are removed.
                continue;
            }
            else if(null != spriteFont_ && !spriteFont_.ContainsCharacter(c))
            {
                continue;
            }
            else if (builder_.Length >= field.maxLength)
            {
                // Stops rather than skips, so with maxLength 4 the input "abcdef" becomes "abcd".
                break;
            }

            builder_.Append(c);
        }

        var newText = builder_.ToString();
        // The caret is placed by comparing the raw input with the filtered result.
        insert_ = FindInsertionPoint(text, newText);
        return newText;
    }

    // フォーカスを受けた
    private void OnFocus(UITextField field)
    {
        // A keyboard is already open, so a repeated focus event changes nothing.
        if (enableLock_ && null != iKeyboard) {
            return;
        }

        if (enableLock_) {
            if (!UILock_) {
                // With locking on, the lock is taken once; if it is already held, the focus is
                // ignored.
                UIManager.instance.LockInput();
                UILock_ = true;
            } else {
                return;
            }
        }

        // テキストのクリア
        if (onceClear_) {
            // The first real focus removes the hint and switches to the normal color.
            onceClear_ = false;
            field.Text = string.Empty;
            if (null != field.spriteText) {
                field.spriteText.SetColor(color_);
            }
        }

        openKeyboard();
    }

    private void openKeyboard()
    {
        KEYBOARD_INFO info = new KEYBOARD_INFO();
        var text = textField_.GetInputText(ref info);

        prevText_ = text;

        // hideInput is a static setting shared by all keyboards, so it must be set before Open.
        TouchScreenKeyboard.hideInput = info.hideInput;

        // UnityのTextFieldとiKeyboard二重入力防止
        iKeyboard = TouchScreenKeyboard.Open(text, info.type, info.autoCorrect, info.multiline, info.secure, info.alert, info.empty);
        iKeyboard.text = text;
    }

    private void closeKeyboard()
    {
        if (null != iKeyboard)
        {
            // The keyboard is deactivated and the reference dropped, so OnGUI stops polling it.
            deactive();
            iKeyboard = null;
        }
    }

    private void deactive()
    {
        if (iKeyboard.active)
        {
            iKeyboard.active = false;
        }
    }

    private void OnCommit(IKeyFocusable control)
    {
        // The keyboard is closed before the input lock is released.
        closeKeyboard();

        if (UILock_) {
            UIManager.instance.UnlockInput();
            UILock_ = false;
        }
    }

    private void OpenCompletionDelegate(EZAnimation anim)
    {
        openKeyboard();
    }

    private void CloseCompletionDelegate(EZAnimation anim)
    {
        if (UILock_) {
            UIManager.instance.UnlockInput();
            UILock_ = false;
        }
    }

    private string TextConvert(string text)
    {
        return text;
    }

    public void setValueChangedDelegate(EZValueChangedDelegate del)
    {
        // Forwards the delegate directly to the wrapped field.
        textField_.SetValueChangedDelegate(del);
    }
}
