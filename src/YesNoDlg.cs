/*
 * Holds the data and callbacks for a two-button confirmation dialog. Other code sets the horse,
 * facility or byte payload and the yes and no handlers, and its write-only text properties look up
 * the named child objects by name on every assignment.
 */
using UnityEngine;

/// <summary>
/// YES / NOクラス
/// </summary>
public class YesNoDlg : MonoBehaviour
{
    public delegate void ClickHandler( GameObject gob );
	
	public _NetTask.HorseData mHorseData = null;
	public _NetTask.FacilityData mFacilityData = null;
	public byte byteData_ = 0;
	
	public ClickHandler OnClickYes = null;
	public ClickHandler OnClickNo = null;

    public string Text_Yes{
        set{
            // The child must exist under this exact name when the text is assigned.
            var yes = transform.Find ("Btn_Yes").GetComponent<UIButton>();
            yes.Text = value;
        }
    }

    public string Text_No{
        set{
            var no = transform.Find ("Btn_No").GetComponent<UIButton>();
            no.Text = value;
        }
    }

    public string Text_Dlg{
        set{
            var dlg = transform.Find ("Text_Dlg").GetComponent<SpriteText>();
            dlg.Text = value;
        }
    }

    // Use this for initialization
    void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
        
	}
}
