/*
 * Shows a chain of six help dialogs, one per click, then records that the help was seen and
 * destroys itself.
 */
using UnityEngine;
using System.Text;

public class ClubHelp : MonoBehaviour
{
	public const int NumSeq = 6;
	
	public Texture2D[] icons_;
	
	private TextTable	textTable_;
	
	private int count_;
	
	void Start()
	{
		textTable_ = new TextTable();
		textTable_.load("club_text", 0);
		
		getNextDialog();
	}
	
	private GameObject getNextDialog()
	{
		// count_ selects the text key help0 to help5 and icons_[count_], so icons_ needs six
		// entries; the sixth dialog's button reads OK.
		if (NumSeq <= count_) return null;
		
		StringBuilder builder	= GameStatic.getTempStrBuilder();
		builder.AppendFormat("help{0}", count_);
		string txt = textTable_.get(builder.ToString());
		
		GameObject dialog = CommonDialog.createInstance(false, true, false, string.Empty, txt
			, string.Empty, (5 <= count_) ? "OK" : "次へ"
			, onClickDialog, icons_[count_], string.Empty, true, -22.0f);
		
		++count_;
		
		return dialog;
	}
	
	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			Destroy(dialog);
			
			dialog = getNextDialog();
			if (null == dialog)
			{
				// Reached once the sixth dialog is dismissed.
				GameStatic.setPrefBool(GameStatic.PrefKey.ClubHelpShown, true);
				Destroy(this.gameObject);
			}
		}
	}
}
