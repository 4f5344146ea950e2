/*
 * Base card component for one horse: a subclass stores the horse in horseData_ and then calls the
 * protected helpers to fill in the icon, the rarity frame, the colored subtext and the power and
 * pedigree badges. Every instance helper reads the shared horseData_ field, which starts null, so
 * it must be set before any of them run. The static setHorseSubText builds one line in a shared
 * string builder, with each segment preceded by a color, and works for any SpriteText.
 */
using UnityEngine;
using System.Text;

public class HorseCardBase : MonoBehaviour
{
	public Texture2D[] 			CardTextures_;
	public Texture2D[]			Card2HTextures_;
	public Texture2D[] 			CardRealTextures_;
	public Texture2D[] 			CardRetireTextures_;
	public Texture2D			CardUmaoTexture_;
	public Texture2D			CardLongTexture_;
	public Texture2D[] 			CardSpHorseIcon_;

	public SpriteText 		name_;
	public SimpleSprite		texBase_;
	public SimpleSprite		texMark_;
	public SimpleSprite		texCard_;

	/// <summary>
	/// Indexed by StatusStringSetter.getType, so that type must be 0, 1 or 2 or the lookup throws.
	/// </summary>
	private static readonly string[] RetireLegTypeString = new string[] { "バラ", "スタ", "スピ" };

	protected _NetTask.HorseData 	horseData_ = null;
	
	/////////////////////////////////////////////////////////////////////////////
	public static readonly Vector3 HorseRarityIconPos = new Vector3(-60.0f, 88.0f, -0.2f);
	/// <summary>
	/// Default placement for the normal power icon, passed in by the parameterless setRarityIcon.
	/// </summary>
	public static readonly Vector3 HorseRarityIconScale = new Vector3(0.8f, 0.8f, 0.0f);

	public _NetTask.HorseData HorseData
	{ get { return horseData_; } }

	///////////////////////////////////////////////////////////////////////////////////////////////
	// 馬アイコン
	protected void setHorseIcon()
	{
		ObjectUtil.setHorseIcon(texBase_, texMark_, horseData_);
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 性別・毛色文字セット。
	public static void setHorseSubText(SpriteText category, _NetTask.HorseData horseData)
	{
		string sex_str = DOCMStringUtil.getSexTypeStr2(horseData.mSexType);
		// Every sex value other than MALE gets the female color.
		Color sex_color = horseData.mSexType == (int)DOCMParam.SEX_TYPE.SEX_TYPE_MALE ? GameStatic.TextColorMale : GameStatic.TextColorFemale;
		StringBuilder sb = GameStatic.getTempStrBuilder();

		// 引退ガチャ出来る馬は毛色を表示しない
		if (horseData.mRetired == 1)
		{
			category.SetColor(Color.white);
			// The sex color keeps its RGB but takes the label's opacity, so this segment fades
			// with the label.
			sb.AppendFormat("{0}{1} ", new Color(sex_color.r, sex_color.g, sex_color.b, category.Opacity), sex_str );

			// Ground types other than DIRT and GLASS append no color here, so the surface text
			// gets no color of its own.
			switch (horseData.mGroundType)
			{
				case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
					sb.Append(GameStatic.TextColorDirt.ToString());
					break;

				case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
					sb.Append(GameStatic.TextColorGlass.ToString());
					break;
			}
			sb.AppendFormat("{0} ", DOCMStringUtil.getGroundTypeShortStr((DOCMParam.GROUND_TYPE)horseData.mGroundType, 0));
		
			// Retired horses show a running-style tag in place of the coat color.
			int type = StatusStringSetter.getType(horseData);
			sb.AppendFormat("{0}{1}", StatusStringSetter.getTypeColor(type), RetireLegTypeString[type]);

			category.Text = sb.ToString();

		}
		else
		{
			string fur_color_str = DOCMStringUtil.getFurColorTypeStr((DOCMParam.FURCOLOR_TYPE)horseData.mFurColor);
			category.SetColor(Color.white);
			sb.AppendFormat("{0}{1} ", new Color(sex_color.r, sex_color.g, sex_color.b, category.Opacity), sex_str);

			switch (horseData.mGroundType)
			{
				case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
					sb.Append(GameStatic.TextColorDirt.ToString());
					break;

				case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
					sb.Append(GameStatic.TextColorGlass.ToString());
					break;
			}

			sb.AppendFormat("{0} ", DOCMStringUtil.getGroundTypeShortStr((DOCMParam.GROUND_TYPE)horseData.mGroundType, 0));
			// 255 / 255 is integer division and gives 1, so the coat text is white at the label's
			// opacity.
			sb.AppendFormat("{0}{1}", new Color(255 / 255, 255 / 255, 255 / 255, category.Opacity), fur_color_str);
			category.Text = sb.ToString();
		}
	}
	protected void setHorseSubText(SpriteText category)
	{
		// Instance shortcut for the static overload, using this card's horseData_.
		setHorseSubText(category, horseData_);
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 牝牡記号＆レア土台の色設定
	protected void setRarityIcon()
	{
		setRarityIcon(HorseRarityIconPos, HorseRarityIconScale);
	}

	protected void setRarityIcon( Vector3 position, Vector3 scale )
	{
		//レア度縁取り
		ObjectUtil.setHorseCardTexture( texCard_, horseData_, CardTextures_, Card2HTextures_, CardRealTextures_, CardRetireTextures_, CardUmaoTexture_, CardLongTexture_);

		//パワーアイコン
		if (horseData_.IsGatchaRaceHorse())
		{
			GameObject powerIcon;

			// The SLE-plus icon uses its own fixed position and scale and ignores the arguments.
			if (IconTextureLoader.checkLoadHorsePowerIcon(horseData_))
			{
				powerIcon = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData_);
				// The icon is parented to this card before localPosition is set, so the position
				// is relative to the card.
				powerIcon.transform.parent      = transform;
				powerIcon.transform.localPosition = new Vector3(-61.0f, 91.0f, -0.2f);
				powerIcon.transform.localScale    = new Vector3(1.05f, 0.9f, 1.0f);
			}
			else
			{
				powerIcon = IconTextureLoader.loadHorsePowerIcon(horseData_);
				powerIcon.transform.parent      = transform;
				powerIcon.transform.localPosition = position;
				powerIcon.transform.localScale    = scale;
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 血統マーク等
	protected GameObject setSRAIcon(Vector3 pos)
	{
		// Creates a pedigree mark for horseData_ under this card and returns it so the caller can
		// adjust or remove it.
		GameObject sra_mark = IconTextureLoader.loadHorseIconObject(horseData_);
		sra_mark.transform.parent      = transform;
		sra_mark.transform.localPosition = pos;
		return sra_mark;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 混合馬の血統マーク等
	protected GameObject setSRAIconMixHorse(Vector3 pos)
	{
		GameObject sra_mark = IconTextureLoader.loadHorseIconObject(horseData_);
		sra_mark.transform.parent      = transform;
		sra_mark.transform.localPosition = pos;
		// A 360° Z rotation equals no rotation, so together with unit scale this resets any
		// rotation and scale the mark had after reparenting.
		sra_mark.transform.localRotation = Quaternion.Euler(0f, 0f, 360f);
		sra_mark.transform.localScale    = new Vector3(1,1,1);
		return sra_mark;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 特殊馬表示
	protected bool setSpecialCardHorse()
	{
		bool special_flag = false;
		// Only reports whether the horse's item ID is special and changes nothing on the card. It
		// reads the HorseData property, so horseData_ must be set first.
		if (DOCMParam.checkSpecialHorse(HorseData.mItemHorseID))
		{
			special_flag = true;
		}
		return special_flag;
	}
}
