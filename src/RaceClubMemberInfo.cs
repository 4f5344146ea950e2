/*
 * Fills one roster row with a horse's favourite rank, level or power icon, sex and leg type, name,
 * owner details, ability bars and number icon, or hides the row. RaceClubInfo calls show and then
 * set for each listed horse, so set's owner name replaces the text that show writes.
 */
using UnityEngine;

public class RaceClubMemberInfo : MonoBehaviour
{
	public SimpleSprite number_;

	public SpriteText favorite_;

	public SpriteText level_;

	public SpriteText sexLegType_;

	public SpriteText horseName_;

	public SpriteText ownerName_;

	public SpriteText nickName_;

	public SpriteText ownerRank_;

	public SpriteText popularityText_;

	public GameObject powIcon;

	public UIAutoSprite[] abilities_;

	/// <param name="entry"></param>
	/// <param name="raceUserData"></param>
	public void set(DOCMINIT_CS_RESULT.Entry entry, _NetTask.RaceUserData raceUserData)
	{
		// favorite is zero-based, so 0 is shown as 1.
		favorite_.Text = (entry.horse.favorite + 1).ToString();

		float lv;
		string lvWho;
		DOCMParam.GetHorsePower01(out lv, out lvWho, entry.horse);
		// If the level label contains "pow", a prefab with that name is loaded from the Rarity
		// resource folder and placed beside the level text, and the text is cleared. Otherwise any
		// earlier icon is hidden and the label is shown as text.
		if (lvWho.Contains("pow"))
		{
			string strPath = "Rarity/" + lvWho;
			if (powIcon != null)
			{
				Destroy(powIcon);
			}
			powIcon = (GameObject)Instantiate(Resources.Load(strPath));
			powIcon.transform.parent = level_.transform.parent;
			powIcon.transform.localPosition = new Vector3(26.5f, 225f, -0.1f);
			powIcon.transform.localScale = new Vector3(0.8f, 0.7f, 1f);
			level_.Text = string.Empty;
		}
		else
		{
			if (powIcon != null)
			{
				powIcon.SetActive(false);
			}
			level_.Text = lvWho;
		}

		Scene_CvCMatch.getSexLegType(sexLegType_, (DOCMParam.SEX_TYPE)entry.horse.sexType, (DOCMParam.LEG_TYPE)entry.horse.legType);

		horseName_.Text = entry.horse.name_s;

		ownerName_.Text = raceUserData.mUserName;
		// Owners with IDs below 10000 get no nickname or rank. Other owners get their rank name
		// from RankNameSmall, indexed by their owner class.
		if (raceUserData.mUserID < 10000)
		{
			nickName_.Text = string.Empty;
			ownerRank_.Text = string.Empty;
		}
		else
		{
			nickName_.Text = DOCMStringUtil.getOwnerNickName(raceUserData.mNickName);
			int own_rank = DOCMParam.getOwnerClass(raceUserData);
			ownerRank_.Text = GameStatic.RankNameSmall[own_rank];
		}

		// Each raw stat is multiplied by InvMaxAbility, and the product sets the truncation of
		// that stat's bar.
		abilities_[PlayerRaceUnit.SelectTypeStart].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.start);
		abilities_[PlayerRaceUnit.SelectTypeCorner].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.corner);
		abilities_[PlayerRaceUnit.SelectTypeBox].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.box);
		abilities_[PlayerRaceUnit.SelectTypeCompe].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.compe);
		abilities_[PlayerRaceUnit.SelectTypeTenac].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.tenac);
		abilities_[PlayerRaceUnit.SelectTypeAgility].TruncateRight(DOCMParam.InvMaxAbility * entry.horse.agility);

		Texture2D texNumber = HorseMove.getHorseNumberIcon(entry.horse.unum);
		ObjectUtil.setTextureToSprite(number_, texNumber);
	}

	/// <param name="flag"></param>
	public void show(bool flag)
	{
		if (powIcon != null)
		{
			powIcon.SetActive(false);
		}
		number_.gameObject.SetActive(flag);

		favorite_.gameObject.SetActive(flag);

		level_.gameObject.SetActive(flag);

		sexLegType_.gameObject.SetActive(flag);

		horseName_.gameObject.SetActive(flag);

		ownerName_.gameObject.SetActive(true);
		ownerName_.Text = "エントリーなし";

		nickName_.gameObject.SetActive(flag);

		ownerRank_.gameObject.SetActive(flag);

		abilities_[0].gameObject.transform.parent.gameObject.SetActive(flag);

		popularityText_.gameObject.SetActive(flag);
	}
}
