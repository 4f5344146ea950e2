/*
 * Shows a short-lived floating text label for a server result. ServerResult maps a result code to
 * a Japanese message in mText, and Start places the object relative to the "GUICamera" object and
 * sets black text. Update drifts the label upward and destroys the object after two seconds, while
 * OnGUI draws mText each frame. The instance property reuses any existing component or creates a
 * new object that carries both this component and a SpriteText.
 */
using UnityEngine;

/**
警告表示クラス
**/
public class WarningDisp: MonoBehaviour 
{
    // シングルトン
    private static WarningDisp s_Instance = null;
    /// <summary>
    /// Unity's overloaded null check treats a destroyed object as null, so after a label expires
    /// the next access finds or builds a fresh one.
    /// </summary>
    public static WarningDisp instance {
        get { 
            if( s_Instance == null ) {
                s_Instance = FindObjectOfType( typeof( WarningDisp ) ) as WarningDisp;
                if( s_Instance == null ) {
                    GameObject obj = new GameObject();
                    obj.name = "WarningDisp";
                    s_Instance = obj.AddComponent( typeof( WarningDisp ) ) as WarningDisp;
                    s_Instance.mSprite = obj.AddComponent( typeof( SpriteText ) ) as SpriteText;
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Assigned only when instance creates the object itself.
    /// </summary>
    public SpriteText mSprite = null;	//スプライトテキスト
	public string mText = "";	//テキストデータ
	/// <summary>
	/// y is the upward drift in pixels and life the seconds since the label appeared.
	/// </summary>
	private float y = 0;
	private float life = 0;
	GUIStyle style = new GUIStyle();
						
    // サーバーリザルトのセット //
    public _NetTask.SERVER_RESULT ServerResult
    {
        set 
        {
            // Codes that are not listed leave mText unchanged, and success and
            // SERVER_RESULT_NON clear it, so an empty label is drawn.
            switch( value ) 
            {
                case _NetTask.SERVER_RESULT.SERVER_ERROR_CALC_FAILED: mText = "処理が生成できません。"; break;

                case _NetTask.SERVER_RESULT.SERVER_RESULT_OK: mText = ""; break; // エラー文章なし.

                case _NetTask.SERVER_RESULT.SERVER_ERROR_UNKNOWN: mText = "不明のエラーです。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_UNKNOWN: mText = "DBのエラーです。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_NOT_FOUND: mText = "データが見つかりませんでした。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_NOT_ENOUGH: mText = "データが足りませんでした。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_INVALID: mText = "データが不正です。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_DUPLICATE: mText = "データが重複しています。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_DB_DATA_ACCESSERR: mText = "データが処理が失敗しました。"; break;

                case _NetTask.SERVER_RESULT.SERVER_ERROR_FATAL: mText = "致命的なエラーです。"; break;
                case _NetTask.SERVER_RESULT.SERVER_ERROR_VERSION_INVALID: mText = "バージョンが違います。"; break;

                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD: mText = "不正な名前です。"; break;    // 空白の名前
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RECOVER_NOT_YET   : mText = "まだ回復していません。"; break;    //回復していない
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NON: mText = ""; break;

                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_NOT_IN_CONSTRUCTION: mText = "建設中ではありません。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_ALREADY_BUILD_COMPLETE:  mText = "すでにかんせいしています。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CONSTRUCTION_NOT_YET:   mText = "まだ建設されていません。"; break; 

                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH: mText = "持ち物が足りません。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RESOURCE_NOT_ENOUGH: mText = "資材が足りませ。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_DP_NOT_ENOUGH: mText = "DPが足りません。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CP_NOT_ENOUGH: mText = "CPが足りません。"; break;

                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_NEED_TRAINING: mText = "調教が必要です。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_NEED_RACE: mText = "レースに出場しましょう。"; break;

                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_UNKNOWN: mText = "不明なエラーです。"; break;
                case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_IGNORED: mText = "処理を無視しました。"; break;
            }
        }
    }
	
    /**
    起動時処理
    **/
	void Start () 
    {
		// ラベル位置指定
        var _i = GameObject.Find ("GUICamera").GetComponent<Camera>();
		// Places the object 50 units above the camera and 1 unit further along z.
		var pos = _i.transform.position + new Vector3(0,50,1);
		transform.position = pos;
		
		// ライフリセット
		life = 0;
		style.normal.textColor = Color.black;
	}
	
	/// <summary>
	/// 更新取
	/// </summary>
	void Update () 
	{
		// Drifts 30 pixels per second, so the label has risen about 60 pixels when life passes 2
		// seconds.
		y += Time.deltaTime * 30;
		life += Time.deltaTime;
		if( 2 < life )
		{
			Destroy( this.gameObject );
		}
	}
	
	// ラベル更新
	void OnGUI()
	{
		// GUI rectangles grow downward, so subtracting y lifts the text. Its left edge starts at
		// the screen centre inside a 200 by 40 box.
		GUI.Label( new Rect( Screen.width / 2, Screen.height / 2 - y, 200, 40 ), this.mText, style );
	}
}
