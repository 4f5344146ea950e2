/*
 * Keeps one object alive across scenes that runs a campaign-code exchange with a server over HTTP
 * GET. SetATOM gathers the user name, the cid and serial entered at boot, and an account id, then
 * starts checkAtomAccount. That step parses the JSON reply into atomitem, copies dialog placement
 * and any extra texts into GameContext, and may clear the boot URL scheme. sentAtom calls
 * atomitem's url plus get, parses the reply into item, and shows an info or error dialog. On
 * success it starts SaveAtomAccount, which sends item.rcd and replaces atomitem with the save
 * reply. atomitem must exist before sentAtom, and item before SaveAtomAccount.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using NoahUnity;

//- serial number ( セリアルナンバー )
// - noah_id ( ノアUID )
//- seller_cid (販売者cid)
//- user_id ( user_id )
//- user_name ( ユーザ名 )
public class Atom : MonoBehaviour 
{
    delegate void Atom01();
    delegate int AtomCallback();

    Atom01 _atom01;
    AtomCallback _atomCallback;

    static Atom s_Instance = null;
    public static Atom instance {
        get {
            if( s_Instance == null ) {
                s_Instance = FindObjectOfType( typeof( Atom ) ) as Atom;
                if( s_Instance == null ) {
                    GameObject obj = new GameObject();
                    obj.name = "Atom";
                    s_Instance = obj.AddComponent( typeof( Atom ) ) as Atom;
                }
            }
			return s_Instance;
        }
    }

    /// <summary>
    /// Clearing the static lets instance build a fresh object after this one is destroyed.
    /// </summary>
    void OnDestroy() {
        s_Instance = null;
    }

    /// <summary>
    /// Dialog placement, which stays at z -26 and x, y 0 until checkAtomAccount copies values from
    /// the reply.
    /// </summary>
    float z_dialog = -26;
    float x_dialog;
    float y_dialog;


    string m_UserName = "Maven";
    string noah_id;
    string cid;
    string serial;

    public string M_UserName {
        get { return m_UserName; }
        set { m_UserName = value; }
    }

    public string Noah_id {
        get { return noah_id; }
        set { noah_id = value; }
    }

    public string Cid {
        get { return cid; }
        set { cid = value; }
    }

    public string Serial {
        get { return serial; }
        set { serial = value; }
    }

    /// <summary>
    /// Reply from the campaign URL; only the exact, case-sensitive string "OK" in result counts as
    /// success, and rcd is passed on to the save request.
    /// </summary>
    public class Item
    {
        public string result;
        public string reason;
        public string rcd;
        public int diffusion_count;
        public bool Result_set()
        {
            if (result == "OK")
            {
                return true;
            }

            return false;
        }
    }
        
    /// <summary>
    /// JsonUtility fills only fields whose names match keys in the reply, so a missing string stays
    /// null and a missing float becomes 0.
    /// </summary>
    public class ATOMItem
    {
        public string result;
        public string campaign_type;
        public string code;
        public string box_text;
        public string head_text;
        public string error_text;
        public string cid;
        public string serial;
        public string url;
        public string get;
        public string dialog;
        public string errordialog;
        public string delate;
        public string user_id;
        public float z_dialog;
        public float x_dialog;
        public float y_dialog;
        public string text1;
        public string text2;
        public string text3;
        public string text4;
        public string text5;
        public string status;
        public string time;
        public bool Result_get()
        {

            if (result == "OK")
            {
                return true;
            }

            return false;
        }
        public string urlget()
        {

            // Concatenation treats a null part as empty; for example, url "a/" with get "b" gives
            // "a/b".
            return url + get;
        }
        public bool Dialog_get()
        {

            if (dialog == "OK")
            {
                return true;
            }
            return false;
        }

        public bool Error_Dialog_get()
        {

            if (errordialog == "OK")
            {
                return true;
            }
            return false;
        }

    }

    void Awake()
    {
        // Keeps the object, and with it the parsed replies, alive across scene loads.
        DontDestroyOnLoad(this);     
    }

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {

    }

    Atom.Item item;
    ATOMItem atomitem;

    //	//通常追加時に用パラメトータ取得
    public void SetATOM ()
    {
        m_UserName = Binding.GetUserName();

        // uty_bootで入力した認証コードを取得
        cid    = GameStatic.getAtomBootCode("cid");
        serial = GameStatic.getAtomBootCode("serial");
        noah_id = Noah.Instance.GetNoahID();
         
        //通信開始
        StartCoroutine(checkAtomAccount(GameContext.createAtomURL()));
   
    }

    IEnumerator checkAtomAccount(string url) {

        GameContext context = GameContext.instance;
        StringBuilder sb = GameStatic.getTempStrBuilder();

        // Only the user name is percent-escaped, and a null name becomes empty first; cid, serial
        // and noah_id go in as they are.
        sb.AppendFormat("{0}/atom/final.php?cid={1}&serial={2}&noah_id={3}&user_name={4}", url, this.cid, this.serial, this.noah_id, Uri.EscapeDataString(m_UserName ?? string.Empty));

        UnityWebRequest request = UnityWebRequest.Get(sb.ToString());
        yield return request.Send();

        // A transport error is only logged, and a non-200 answer is ignored, leaving atomitem as
        // it was.
        if (request.isError)
        {
            // Error
			Debug.Log( request.error );
        }
        else if (request.responseCode == 200)
        {      
			string ret = request.downloadHandler.text;
			
			atomitem = JsonUtility.FromJson<ATOMItem>(ret);

			// The reply's own cid and serial are replaced with the values sent.
			atomitem.cid = cid;
			atomitem.serial = serial;

            string strData = JsonUtility.ToJson(item);
			
            //ダイアログ位置セットの為追加項目列よりセット
            z_dialog = atomitem.z_dialog;
            y_dialog = atomitem.y_dialog;
            x_dialog = atomitem.x_dialog;

            //boot_code削除

            if (atomitem.delate == "OK")
            {

                // Only the exact string "OK" in delate clears the stored URL scheme.
                GameStatic.clearURLScheme(); 
            }

            //アトム追加情報があればセット
            if (atomitem.url != null)
            {
                // Each GameContext value changes only when the reply carried that key, so missing
                // keys keep earlier values.
                context.FinalUrl = atomitem.url;
            }
            if (atomitem.text1 != null)
            {
                context.Text1 = atomitem.text1;
            }
            if (atomitem.text2 != null)
            {
                context.Text2 = atomitem.text2;
            }
            if (atomitem.text3 != null)
            {
                context.Text3 = atomitem.text3;
            }
            if (atomitem.text4 != null)
            {
                context.Text4 = atomitem.text4;
            }
            if (atomitem.text5 != null)
            {
                context.Text5 = atomitem.text5;
            }

            if (atomitem.time != null)
            {
                context.Time = atomitem.time;
            }
            if (atomitem.status != null)
            {
                context.Status = atomitem.status;
            }

        }
        request.Dispose();

    }

    IEnumerator sentAtom()
    {
        GameContext context = GameContext.instance;
        StringBuilder sb = GameStatic.getTempStrBuilder();

       
        // Uses the atomitem set by checkAtomAccount, or by a later SaveAtomAccount reply.
        UnityWebRequest request = UnityWebRequest.Get(atomitem.urlget());
        yield return request.Send();

        // A transport error is only logged, while a non-200 answer shows the error dialog when
        // errordialog is "OK".
        if (request.isError)
        {
            // Error
			Debug.Log( request.error );
        }
        else if (request.responseCode == 200)
        {
			string ret = request.downloadHandler.text;
			Debug.Log( ret );

			item = JsonUtility.FromJson<Item>(ret);
            Debug.Log("item result " + item.result);
            Debug.Log("item reason " + item.reason);
            Debug.Log("item red " + item.rcd);
            Debug.Log("item diffusion_count " + item.diffusion_count);

            string strData = JsonUtility.ToJson(item);
            Debug.Log("text " + strData);

            var responseJsonText = request.downloadHandler.data;
            Debug.Log(responseJsonText);




            // On success, the info dialog appears only when dialog is "OK", but the save request
            // starts either way. On failure, the error dialog depends on errordialog.
            if (item.Result_set())
            {


                //追加アトムXML結果よりダイアログ表示指定
                if (atomitem.Dialog_get())
                {
                    //情報用ダイアログ表示
                    DialogEntry(atomitem.head_text,atomitem.box_text);
                    string uid = Noah.Instance.GetNoahID();

                }
                

                //データ保存＆カウント加算処理開始
                StartCoroutine(SaveAtomAccount(GameContext.createAtomURL()));
            }
            else
            {

                //エラー情報ダイアログ表示
                if (atomitem.Error_Dialog_get())
                {
                    //情報用ダイアログ表示
                    DialogEntry(atomitem.head_text, atomitem.error_text);
                    string uid = Noah.Instance.GetNoahID();
                }

            }
           
		}
        else if (atomitem.Error_Dialog_get())
        {
            //エラー情報ダイアログ表示
            DialogEntry(atomitem.head_text, atomitem.error_text);
            string uid = Noah.Instance.GetNoahID();
        }
        request.Dispose();

    }
    

    IEnumerator SaveAtomAccount(string url)
    {

      

        GameContext context = GameContext.instance;

        Debug.Log("item.reason  317" + item.reason);

        StringBuilder sb = GameStatic.getTempStrBuilder();

		// Combines user_id from atomitem with rcd from the item that sentAtom parsed.
		sb.AppendFormat( "{0}/atom/save.php?cid={1}&serial={2}&noah_id={3}&user_id={4}&rcd={5}",
						url,
						cid,
						serial,
						noah_id,
						atomitem.user_id,
						item.rcd
		);

        UnityWebRequest request = UnityWebRequest.Get(sb.ToString());
        yield return request.Send();

        if (request.isError)
        {
            // Error
			Debug.Log( request.error );
        }
        else if (request.responseCode == 200)
        {
			string ret = request.downloadHandler.text;
            Debug.Log(ret);

            // atomitem is replaced by the save reply, so a later sentAtom uses that reply's url
            // and get; dialog placement is not reread here.
            atomitem = JsonUtility.FromJson<ATOMItem>(ret);
            Debug.Log("public string result;          " + atomitem.result);
            Debug.Log("public string campaign_type;   " + atomitem.campaign_type);
            Debug.Log("public string code;            " + atomitem.code);
            Debug.Log("public string box_text;        " + atomitem.box_text);

            Debug.Log("atomitem.urlget()                " + atomitem.urlget());

        }
        request.Dispose();

    }
    
    //情報用ダイアログとテキスト入力ダイアログボックスを表示　 OnClickEntryで実装
    public GameObject DialogEntry(string title, string msg)
    {
        // Uses the placement last copied in checkAtomAccount.
        return CommonDialog.createInstance(title, msg,OnClickEntry, z_dialog, x_dialog, y_dialog, true, 378, 600);
    }

    public void OnClickEntry(GameObject dialog, int buttonNo)
    {
        // Buttons 1 and 0 both close the dialog, and any other number leaves it open.
        if (buttonNo == 1) // OK
        {
            Destroy(dialog.gameObject); // ダイアログを削除
        }
        else if (buttonNo == 0)
        {
            Destroy(dialog.gameObject); // ダイアログを削除
        }

    }
   
    }
