/*
 * Help popups for a horse's ability icons, potential icons and leg type. setup tags each ability
 * and potential button with its array index and sets its click sound; a click maps that index to
 * readTutorial text keys and a texture, calls the start delegate and opens a masked CommonDialog.
 * Leg-type help is a paged sequence. setLegTypeHelp stores the horse's LEG_TYPE on a button, and a
 * click resets the page counter. Each confirm in onClickHelpDialog then moves to the next page
 * until the page count for that type is reached, and finally calls the finish delegate.
 */
using UnityEngine;

public class HorseAbilityHelp : MonoBehaviour
{
	/// <summary>
	/// Indices 0 to 5 map directly and any other index uses entry 6, so seven entries are needed.
	/// The potential array below needs five.
	/// </summary>
	public Texture2D[] textureAbilities_;
	public Texture2D[] texturePotential_;
	/// <summary>
	/// One texture per help page, indexed by legTypeCount_. Each leg-type array needs at least as
	/// many entries as its type has pages: 6, or 7 for stretch runner and 2 for almighty.
	/// </summary>
	public Texture2D[] textureFrontRunner_;
	public Texture2D[] textureStartDash_;
	public Texture2D[] textureLastSpurt_;
	public Texture2D[] textureStretchRunner_;
	public Texture2D[] textureAlmighty_;

	/// <summary>
	/// The start delegate runs before each help dialog opens; the finish delegate runs when the
	/// last dialog is dismissed.
	/// </summary>
	ObjectUtil.OnFinishDelegate onStartDelegate_;
	ObjectUtil.OnFinishDelegate onFinishDelegate_;

    /// <summary>
    /// Page count for front runner, start dash and last spurt. It is also the last page index for
    /// stretch runner, which has seven pages.
    /// </summary>
    const int LegTypeHelpMaxCount = 6;
    /// <summary>
    /// Zero-based page of the leg-type help. The key suffix is this value plus one in three digits,
    /// so page 0 reads room_ability_nige_title001.
    /// </summary>
    private int legTypeCount_;
    DOCMParam.LEG_TYPE legType_;
	
	public void setup(UIButton[] abilityHelps, UIButton[] potentialHelps, ObjectUtil.OnFinishDelegate onStartDelegate, ObjectUtil.OnFinishDelegate onFinishDelegate)
	{
		AudioDB audio = GameContext.instance.mAudioDB;
		AudioSource se = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		for(int i=0; i<abilityHelps.Length; ++i) {
			// Each button is tagged with its index i for the click handler.
			abilityHelps[i].data = i;
			abilityHelps[i].SetValueChangedDelegate(onClickAbility);
			abilityHelps[i].soundOnClick = se;
		}
		for(int i=0; i<potentialHelps.Length; ++i) {
			potentialHelps[i].data = i;
			potentialHelps[i].SetValueChangedDelegate(onClickPotential);
			potentialHelps[i].soundOnClick = se;
		}
		onStartDelegate_ = onStartDelegate;
		onFinishDelegate_ = onFinishDelegate;
	}
	
	/// <summary>
	/// Null Data is ignored. Indices 0 to 5 select room_tips_01 keys _1 to _6 and the texture with
	/// the same index; any other index, for example 9, falls to _7 and texture 6.
	/// </summary>
	private void onClickAbility(IUIObject obj)
	{
		if(null == obj.Data) {
			return;
		}
		int idx = (int)(obj.Data);
		string title;
		string content;
		Texture2D texture;
		TextTable table = GameStatic.instance.getTable(GameStatic.TableID.readTutorial);
		switch(idx) {
		case 0:
			title = table.get("room_tips_01_title_1");
			content =table.get("room_tips_01_txt_1");
			texture = textureAbilities_[0];
			break;
		case 1:
			title = table.get("room_tips_01_title_2");
			content =table.get("room_tips_01_txt_2");
			texture = textureAbilities_[1];
			break;
		case 2:
			title = table.get("room_tips_01_title_3");
			content =table.get("room_tips_01_txt_3");
			texture = textureAbilities_[2];
			break;
		case 3:
			title = table.get("room_tips_01_title_4");
			content = table.get("room_tips_01_txt_4");
			texture = textureAbilities_[3];
			break;
		case 4:
			title = table.get("room_tips_01_title_5");
			content =table.get("room_tips_01_txt_5");
			texture = textureAbilities_[4];
			break;
		case 5:
			title = table.get("room_tips_01_title_6");
			content =table.get("room_tips_01_txt_6");
			texture = textureAbilities_[5];
			break;
		default:
			title = table.get("room_tips_01_title_7");
			content =table.get("room_tips_01_txt_7");
			texture = textureAbilities_[6];
			break;
		}
		if(null != onStartDelegate_) {
			onStartDelegate_();
		}
		// The last argument tells the dialog when the chosen texture slot is null.
		GameObject dialog = CommonDialog.createInstance(false, true, false, title, content, onClickDialog, texture, null, true, -22, (texture == null));
		CommonDialog.setDialogMask(dialog);
	}

	/// <summary>
	/// Indices 0 to 3 select room_tips_10 keys _1 to _4; any other index uses _5 and texture 4.
	/// </summary>
	private void onClickPotential(IUIObject obj)
	{
		if(null == obj.Data) {
			return;
		}
		int idx = (int)(obj.Data);
		string title;
		string content;
		Texture2D texture = null;
		TextTable table = GameStatic.instance.getTable(GameStatic.TableID.readTutorial);
		switch(idx) {
		case 0:
			title = table.get("room_tips_10_title_1");
			content =table.get("room_tips_10_txt_1");
			texture = texturePotential_[0];
			break;
		case 1:
			title = table.get("room_tips_10_title_2");
			content =table.get("room_tips_10_txt_2");
			texture = texturePotential_[1];
			break;
		case 2:
			title = table.get("room_tips_10_title_3");
			content =table.get("room_tips_10_txt_3");
			texture = texturePotential_[2];
			break;
		case 3:
			title = table.get("room_tips_10_title_4");
			content = table.get("room_tips_10_txt_4");
			texture = texturePotential_[3];
			break;
		default:
			title = table.get("room_tips_10_title_5");
			content =table.get("room_tips_10_txt_5");
			texture = texturePotential_[4];
			break;
		}
		if(null != onStartDelegate_) {
			onStartDelegate_();
		}
		GameObject dialog = CommonDialog.createInstance(false, true, false, title, content, onClickDialog, texture, null, true, -22, (texture == null));
		CommonDialog.setDialogMask(dialog);
	}

	/// <summary>
	/// Only a non-negative button number destroys the dialog and reports finish; negative values
	/// leave the dialog open and call nothing.
	/// </summary>
	private void onClickDialog(GameObject dialog, int buttonNo)
	{
		if(0 <= buttonNo) {
			Destroy(dialog);
			if(null != onFinishDelegate_) {
				onFinishDelegate_();
			}
		}
	}

    /// <summary>
    /// With a null horse the button loses the leg-type handler and its Data, so clicks do nothing.
    /// Otherwise the button stores the horse's mLegType cast to LEG_TYPE for onClickLegType.
    /// </summary>
    public void setLegTypeHelp(_NetTask.HorseData horse, UIButton button)
    {
        if(null == horse) {
            button.RemoveValueChangedDelegate(onClickLegType);
            button.Data = null;
        }else{
            button.SetValueChangedDelegate(onClickLegType);
            button.Data = (DOCMParam.LEG_TYPE)horse.mLegType;
        }
    }

    /// <summary>
    /// Builds title and content keys from legType_ and the current page in the shared temp
    /// StringBuilder, setting Length to zero between the two keys. For example, last spurt on page
    /// 2 gives room_ability_sashi_title003 and room_ability_sashi003. Unknown leg types return
    /// empty strings and no texture without reading the table.
    /// </summary>
    private void getLegTypeHelp(out string title, out string content, out Texture2D texture)
    {
        System.Text.StringBuilder key = GameStatic.getTempStrBuilder();

        int count = legTypeCount_+1;

        string titleKey, contentKey;

        switch (legType_)
        {
            case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:
                key.AppendFormat("room_ability_nige_title{0:D3}", count);
                titleKey = key.ToString();

                key.Length = 0;
                key.AppendFormat("room_ability_nige{0:D3}", count);
                contentKey = key.ToString();

                texture = textureFrontRunner_[legTypeCount_];
                break;
            case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
                key.AppendFormat("room_ability_senko_title{0:D3}", count);
                titleKey = key.ToString();

                key.Length = 0;
                key.AppendFormat("room_ability_senko{0:D3}", count);
                contentKey = key.ToString();

                texture = textureStartDash_[legTypeCount_];
                break;
            case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
                key.AppendFormat("room_ability_sashi_title{0:D3}", count);
                titleKey = key.ToString();

                key.Length = 0;
                key.AppendFormat("room_ability_sashi{0:D3}", count);
                contentKey = key.ToString();

                texture = textureLastSpurt_[legTypeCount_];
                break;
            case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
                key.AppendFormat("room_ability_oikomi_title{0:D3}", count);
                titleKey = key.ToString();

                key.Length = 0;
                key.AppendFormat("room_ability_oikomi{0:D3}", count);
                contentKey = key.ToString();

                texture = textureStretchRunner_[legTypeCount_];
                break;
            case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
                key.AppendFormat("room_ability_jizai_title{0:D3}", count);
                titleKey = key.ToString();

                key.Length = 0;
                key.AppendFormat("room_ability_jizai{0:D3}", count);
                contentKey = key.ToString();

                texture = textureAlmighty_[legTypeCount_];
                break;
            default:
                title = string.Empty;
                content = string.Empty;
                texture = null;
                return;
        }

        TextTable table = GameStatic.instance.getTable(GameStatic.TableID.readTutorial);

        title = table.get(titleKey);
        content = table.get(contentKey);
    }

    /// <summary>
    /// Opens the current page. The left button reads OK on the last page and shows the other label
    /// on earlier ones. The last page index is 6 for stretch runner, 1 for almighty and 5 for the
    /// others. These match the page counts 7, 2 and 6 in onClickHelpDialog, so the two methods must
    /// change together.
    /// </summary>
    private void createLegTypeDialog()
    {
        string title;
        string content;
        Texture2D texture;

        getLegTypeHelp(out title, out content, out texture);

        string leftButtonLabel;
        if (legType_ == DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER)
        {
            leftButtonLabel = (legTypeCount_ == LegTypeHelpMaxCount ? "OK" : "次へ");
        }
        else if (legType_ == DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY)
        {
            leftButtonLabel = (legTypeCount_ == 1 ? "OK" : "次へ");
        }
        else
        {
            leftButtonLabel = (legTypeCount_ == 5 ? "OK" : "次へ");
        }

        GameObject dialog = CommonDialog.createInstance(false, true, false, title, content, string.Empty, leftButtonLabel, onClickHelpDialog, texture, null, true, -22);
        CommonDialog.setDialogMask(dialog);
    }

    /// <summary>
    /// After the start delegate, restarts the sequence at page 0 for the leg type tagged on the
    /// button.
    /// </summary>
    private void onClickLegType(IUIObject obj)
    {
        if (null == obj.Data)
        {
            return;
        }

        if (null != onStartDelegate_)
        {
            onStartDelegate_();
        }

        legType_ = (DOCMParam.LEG_TYPE)obj.Data;
        legTypeCount_ = 0;

        createLegTypeDialog();
    }

    /// <summary>
    /// On a non-negative button number, destroys the current page and increments legTypeCount_. It
    /// then opens the next page, or calls the finish delegate once the counter reaches the type's
    /// page count. For almighty, the first confirm makes the counter 1, below 2, so page 1 opens;
    /// the next confirm makes it 2 and finishes.
    /// </summary>
    private void onClickHelpDialog(GameObject dialog, int buttonNo)
    {
        if (0 <= buttonNo)
        {
            GameObject.Destroy(dialog);

            int legCount;

            if (legType_ == DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER)
            {
                legCount = 7;
            }
            else if (legType_ == DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY)
            {
                legCount = 2;
            }
            else
            {
                legCount = LegTypeHelpMaxCount;
            }

            if (legCount <= ++legTypeCount_)
            {
                if (null != onFinishDelegate_)
                {
                    onFinishDelegate_();
                }
            }
            else
            {
                createLegTypeDialog();
            }
        }
    }
}
