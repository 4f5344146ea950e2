/*
 * Downloads a headline feed, turns each news block into a timed entry, and shows the entries one
 * at a time in a bar whose text scrolls. UpdateWWW waits three seconds, fetches the URL once,
 * parses every block into _TitleStringList and calls setString. setString picks the next entry
 * that is valid now, going round from StringID, then starts ScrollWait or, if nothing fits,
 * NodispWait to try again later. Update slides the bar in or out, moves the text left while
 * isScroll is set, and calls setString again once the text has left the screen. Update does
 * nothing until the download has finished without error.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Text;
using System.Collections.Generic;

[System.Serializable]
public class ADlinerList{
    public DateTime startDate;
    public DateTime endDate;
    public DateTime startDateEvery;
    public DateTime endDateEvery;
    public string comment;
    public int count;

    /// <summary>
    /// By default the windows run from 2000 to 9999 and count is -1, so an entry with no tags is
    /// always eligible.
    /// </summary>
    public ADlinerList(){
        startDate = new DateTime(2000,1,1);
        endDate = new DateTime(9999,1,1);

        startDateEvery = startDate;
        endDateEvery = endDate;
        comment=string.Empty;
        count = -1;
    }
}

public class ADLinerScript : MonoBehaviour {
    public GameObject barObj;
    public GameObject objTxt;
    public SpriteText sprTxt;
    public GameObject starObj;
    private string url = string.Empty;
    public int scrollStartSecond = 5;
    public int noDispWaitSecond = 60;

    /// <summary>
    /// Index in _TitleStringList where setString starts its next search; it always points just past
    /// the entry shown last.
    /// </summary>
    private int		StringID;
    private Vector3 txtPos;
    /// <summary>
    /// Horizontal offset added to the text. setString sets it to 960 and Update eases it to 0, so
    /// new text slides in from the right.
    /// </summary>
    private float	txtBias;
    private bool	isScroll;
    private bool    isError;
    private bool    isLoadEnd;
    private bool isDisp;

    /// <summary>
    /// Bar position: x is 1200 while hidden off to the right and eases toward 0 while an entry is
    /// shown.
    /// </summary>
    private Vector3 mPos;
    /// <summary>
    /// Seconds since start. They drive the star's x scale as sin(t·π), which swings between 1 and
    /// -1 every two seconds.
    /// </summary>
    private float   starScale;
    /// <summary>
    /// Scroll speed in units per second. It also sets the off-screen margin of 2·SP.
    /// </summary>
    private float 	SP=100.0f;

	private string	headTxt;
	private string	endTxt;
	
	private int		headLen;
	private int		endLen;

    /// <summary>
    /// mf parses the full date and time of start and end tags, and me parses the times of day in
    /// every tags.
    /// </summary>
    private string mf;
    private string me;
    private List<ADlinerList> _TitleStringList = new List<ADlinerList>();

    void Awake() {
        mPos = new Vector3(1200.0f, 0.0f, 0.0f);

        barObj.transform.localPosition = mPos;
        starObj.transform.localPosition = mPos;

		headTxt = "<news>";
		endTxt  = "</news>";
		
		headLen = headTxt.Length;
		endLen  = endTxt.Length;

        mf = "yyyy/MM/dd HH:mm";
        me = "HH:mm";
    }

    void Start() {
        url = GameContext.createHeadLineURL();

        txtPos = objTxt.transform.localPosition;
        StartCoroutine(UpdateWWW());
    }

	void Update() {
        if (!isLoadEnd) {
            return;
        }
        if (isError) {
            return;
        }
		// Each frame closes 20% of the remaining gap, for example 960, 768, 614.4, so the slide-in
		// speed depends on frame rate.
		txtBias += (0.0f - txtBias) * 0.2f;

        Vector3 pos=Vector3.zero;

        if(isScroll){
            txtPos.x -= Time.deltaTime * SP;

            // The text counts as gone once its x is below minus (BottomRight.x + 200), so a new
            // entry is chosen only after the whole string plus a margin has passed.
            float rx=sprTxt.BottomRight.x;
            rx += SP * 2.0f;
            if(txtPos.x<-rx){
                setString();
            }
        }
        pos=txtPos;
        pos.x += (txtBias + 24.0f);
        objTxt.transform.localPosition = pos;
        starObj.transform.localPosition = pos;

        starScale += Time.deltaTime;

        // With starScale = 0.5 the x scale is 1, and with 1.5 it is -1, which mirrors the star.
        float tmp=starScale * Mathf.PI ;
        Vector3 tmpScale = new Vector3(Mathf.Sin(tmp), 1.0f,1.0f);

        starObj.transform.localScale = tmpScale;


        // The bar moves 40% of the remaining distance per frame toward 0 when shown or 1200 when
        // hidden.
        if(isDisp){
            mPos.x += (0.0f-mPos.x) * 0.4f;
        }
        else{
            mPos.x += (1200.0f - mPos.x) * 0.4f;
        }

        barObj.transform.localPosition = mPos;
	}

	/// <summary>
	/// Started once from Start. An exception, a status outside 200–399 or a null body shows an
	/// error text and sets isError, which stops Update for good.
	/// </summary>
	public IEnumerator UpdateWWW() {

		yield return new WaitForSeconds(3.0f);

		HTTP.Request  request = new HTTP.Request("GET", url, true);
		request.Send();

		// Polls once per frame until the HTTP request reports isDone.
		do {
			yield return null;
		} while (!request.isDone);

		if (request.exception != null) {
			sprTxt.Text = " connection error :" + url;
			isError = true;
			yield break;
		}

		byte[] bytes = request.response.Bytes;

		int httpStatus = request.response.status;
		if (httpStatus < 200 || 400 <= httpStatus || bytes == null) {
			sprTxt.Text = " connection error :" + url;
			isError = true;
			yield break;
		}

        // Set before parsing, so Update starts running; isScroll stays false until setString has
        // chosen an entry.
        isLoadEnd=true;


        string txt = Encoding.UTF8.GetString(bytes);

        DateTime now = DOCMTimeUtil.getLocalNow();

        // Each pass takes the first <news> and the first </news> left in txt. Parsing stops when
        // either tag is missing or when the closing tag comes before the opening tag.
        while(true){
            int mopen = txt.IndexOf(headTxt);
            int mend = txt.IndexOf(endTxt);
            if(mopen==-1 && mend==-1){
                break;
            }
            if(mopen==-1 && mend!=-1){
                break;
            }
            if(mopen!=-1 && mend==-1){
                break;
            }
            if(mopen>mend){
                break;
            }

            string stdTxt = txt.Substring(mopen+headLen,mend-mopen-headLen) ;

            ADlinerList addad=new ADlinerList();
            string adsd;
            string aded;
            string tdtd;
            string evdt;
            string ctct;
            
            adsd=subString(stdTxt,"<start>","</start>");
            aded=subString(stdTxt,"<end>","</end>");
            tdtd=subString(stdTxt,"<txt>","</txt>");
            evdt=subString(stdTxt,"<every>","</every>");
            ctct=subString(stdTxt,"<count>","</count>");

            // Only blocks with a non-empty txt tag can become entries.
            if(tdtd!=string.Empty){
                // If the end tag does not parse, endDate becomes 2000/1/1, which fails the check
                // against now below and drops the entry. If there is no end tag, endDate stays
                // 9999.
                if(aded!=string.Empty){
                    DateTime dtd;
                    if(DateTime.TryParseExact(aded,mf,null,System.Globalization.DateTimeStyles.None ,out dtd)==true){
                        addad.endDate = dtd;
                    }
                    else{
                        addad.endDate = new DateTime(2000,1,1);
                    }
                }
                addad.endDateEvery = addad.endDate;
                addad.startDateEvery = addad.startDate;

                // 表示期限のチェック
                if(addad.endDate>now){
                    bool isParseError = false;

                    // If the start tag does not parse, the entry is dropped through isParseError.
                    // If there is no start tag, startDate stays 2000/1/1.
                    if(adsd!=string.Empty){
                        DateTime dtd;
                        if(DateTime.TryParseExact(adsd,mf,null,System.Globalization.DateTimeStyles.None ,out dtd)==true){
                            addad.startDate = dtd;
                        }
                        else{
                            // 失敗していたら配信しない
                            isParseError=true;
                            addad.startDate = new DateTime(9999,1,1);
                        }
                    }
                    addad.endDateEvery = addad.endDate;
                    addad.startDateEvery = addad.startDate;

                    // every holds "HH:mm-HH:mm". Only a time is parsed, so both bounds fall on the
                    // date of parsing. For "22:00-02:00" the end is earlier than the start, so it
                    // moves 24 hours to 02:00 the next day.
                    if(evdt != string.Empty){
                        string txsd = subString(evdt,string.Empty,"-");
                        DateTime dts;
                        if(DateTime.TryParseExact(txsd,me,null,System.Globalization.DateTimeStyles.None,out dts)==true){
                            addad.startDateEvery = dts;
                        }

                        string txed = subString(evdt,"-",string.Empty);
                        DateTime dte;
                        if(DateTime.TryParseExact(txed,me,null,System.Globalization.DateTimeStyles.None,out dte)==true){
                            if(dts>dte){
                                dte=dte.AddHours(24);
                            }
                            addad.endDateEvery = dte;
                        }
                    }

                    // The count limits how many times setString may show the entry; without the
                    // tag it stays -1, which means unlimited.
                    if( ctct != string.Empty){
                        addad.count = int.Parse(ctct);
                    }

                    // An entry is kept only if its end is after its start. A space is put in front
                    // of its text.
                    if(addad.endDate>addad.startDate && isParseError==false){
                        addad.comment = " "+tdtd;
                        _TitleStringList.Add(addad);
                    }
                }
            }
            // Cuts txt just after the consumed </news>, so the next pass finds the following
            // block.
            txt = txt.Substring(mend+endLen);
        }

        setString();

		yield return 0;
	}

    /// <summary>
    /// Returns the text between the first headTxt and the first endTxt. An empty or missing head
    /// means from the beginning, and an empty or missing end means to the end; for example
    /// ("10:00-12:00", "", "-") gives "10:00". It returns an empty string when neither tag is
    /// found.
    /// </summary>
    private string subString(string txt,string headTxt,string endTxt){
        string ret = string.Empty;
        int iHeadLen = headTxt.Length;
        int iEndLen = endTxt.Length;
        int iHeadSp =  -1;
        int iEndSp = -1;

        if(headTxt != string.Empty){
            iHeadSp = txt.IndexOf(headTxt);
        }
        if(endTxt != string.Empty){
            iEndSp = txt.IndexOf(endTxt);
        }

        if(iHeadSp==-1 && iEndSp==-1){
        }
        else if(iHeadSp==-1){
            ret = txt.Substring(0,iEndSp);
        }
        else if(iEndSp==-1){
            ret = txt.Substring(iHeadSp+iHeadLen);
        }
        else{
            ret = txt.Substring(iHeadSp+iHeadLen,iEndSp-iHeadSp-iHeadLen);
        }

        return ret;
    }

    /// <summary>
    /// Hides the bar, stops scrolling, and resets the text to x 0 with a bias of 960 before
    /// searching.
    /// </summary>
    private void setString() {
        isDisp = false;
        isScroll = false;
        txtBias = 960.0f;
        txtPos.x = 0.0f;

        int len =  _TitleStringList.Count;
        DateTime tn=DOCMTimeUtil.getLocalNow();
        // Visits each entry at most once, starting at StringID and wrapping. With an empty list
        // the loop does not run and NodispWait is scheduled.
        for (int next = 0; next < len; next++) {
            int state = StringID + next;
            state %= _TitleStringList.Count;

            // 表示回数
            int dw=_TitleStringList[state].count;

            // 回数チェック
            if(dw>0 || dw==-1){
                // An entry shows only if now lies inside both its overall window and its time
                // window.
                if(tn >= _TitleStringList[state].startDate && tn >= _TitleStringList[state].startDateEvery &&
                   _TitleStringList[state].endDate>tn && _TitleStringList[state].endDateEvery>tn)
                {
                    sprTxt.Text = _TitleStringList[state].comment;

                    if (dw > 0)
                    {
                        _TitleStringList[state].count--;
                    }

                    // Moves the search start past the entry just shown, so entries take turns.
                    StringID = state + 1;
                    StringID %= _TitleStringList.Count;

                    isDisp = true;
                    // Places the text in the same frame. isScroll was cleared above, so this
                    // nested Update cannot call setString again.
                    Update();
                    break;
                }
            }
        }
        // Exactly one coroutine is started: scrolling begins after scrollStartSecond, or the
        // search runs again after noDispWaitSecond.
        if(isDisp){
            StartCoroutine(ScrollWait());
        }
        else{
            StartCoroutine(NodispWait());
        }
    }

    public IEnumerator ScrollWait() {
        yield return new WaitForSeconds((float)scrollStartSecond);
        isScroll = true;
        yield return 0;
    }

    public IEnumerator NodispWait() {
        yield return new WaitForSeconds((float)noDispWaitSecond);
        setString();
        yield return 0;
    }
}
