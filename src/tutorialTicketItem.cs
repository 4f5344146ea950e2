/*
 * Sets up one tutorial ticket row from a ticket record. It wires the button so a click passes the
 * ticket to the RaceSelect scene. Locked tickets show their lock text and get a disabled button.
 * The title and the button label come from the ticket, and a preview texture is loaded from a
 * table keyed by the ticket's prefab name. setup must run before any click so data_ is set.
 */
using UnityEngine;

/// <summary>
/// メニューアイテム
/// </summary>
public class tutorialTicketItem : MonoBehaviour
{
	/// <summary>
	/// 起動ボタン
	/// </summary>
	public UIButton m_select_bt;

	/// <summary>
	/// チケット情報.
	/// </summary>
	protected _TutorialTicket.TutorialTicket data_;

	/// <summary>
	/// Pairs a tutorial prefab name with a texture name under Tutorial/Textures/; an empty texture
	/// name means no preview icon.
	/// </summary>
	private class prefab2prevText
	{
		public prefab2prevText(string pre_name, string tex_name)
		{
			prefabName = pre_name;
			texName = tex_name;
		}

		public string prefabName;
		public string texName;
	}
	private prefab2prevText[] prefabNameList = new prefab2prevText[]{
		new prefab2prevText("TUTORIAL_00_1",""),
		new prefab2prevText("TUTORIAL_01_1",""),
		new prefab2prevText("TUTORIAL_02_1",""),
		new prefab2prevText("TUTORIAL_03_1",""),
		new prefab2prevText("TUTORIAL_04_1","sinrai001"),
		new prefab2prevText("TUTORIAL_05_1","kyaku002"),
		new prefab2prevText("TUTORIAL_06_1","ability_nige003"),
		new prefab2prevText("TUTORIAL_07_1","ability_senko003"),
		new prefab2prevText("TUTORIAL_08_1","ability_sashi003"),
		new prefab2prevText("TUTORIAL_09_1","ability_oikomi004"),
		new prefab2prevText("TUTORIAL_10_1","tenkai_nige003"),
		new prefab2prevText("TUTORIAL_11_1","tenkai_senko004"),
		new prefab2prevText("TUTORIAL_12_1","tenkai_sashi004"),
		new prefab2prevText("TUTORIAL_13_1","tenkai_oikomi004"),
		new prefab2prevText("TUTORIAL_14_1","sinrai003"),
		new prefab2prevText("TUTORIAL_15_1","howintai002"),
		new prefab2prevText("TUTORIAL_16_1","kouhai002"),
		new prefab2prevText("TUTORIAL_17_1","haigou003"),
		new prefab2prevText("TUTORIAL_18_1","ateuma001"),
		new prefab2prevText("TUTORIAL_19_1","quest_pop303"),
		new prefab2prevText("TUTORIAL_20_1","type_speed"),
		new prefab2prevText("TUTORIAL_21_1","babatekisei"),
		new prefab2prevText("TUTORIAL_22_1","sougouryoku"),
		new prefab2prevText("TUTORIAL_23_1",""),
		new prefab2prevText("TUTORIAL_24_1","fire_effect"),
		new prefab2prevText("TUTORIAL_25_1","yukohani_veretan"),
		new prefab2prevText("TUTORIAL_26_1","normal_button"),
		new prefab2prevText("TUTORIAL_27_1","muchi_gauge_01"),
		new prefab2prevText("TUTORIAL_28_1","potential_icon"),
		new prefab2prevText("TUTORIAL_29_1",""),
	};

	/// <summary>
	/// 初期化.
	/// アイテムを生成した直後に呼ばれる.
	/// </summary>
	public virtual void setup(_TutorialTicket.TutorialTicket data)
	{
		data_ = data;

		AudioDB audioDB = GameContext.instance.mAudioDB;

		// OnClick reads data_, which is assigned just above.
		m_select_bt.SetValueChangedDelegate(OnClick);

		// クリック音は自動再生
		m_select_bt.soundOnClick = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );


		GameObject obj;
		Vector3 npos;

		obj = this.transform.Find( "mask" ).gameObject;
		// A locked ticket keeps its mask in place with the lock message and a disabled button.
		if( data.isLocked() )
		{
			obj.transform.Find( "Text" ).GetComponent<SpriteText>().Text = data.lockText;
			m_select_bt.GetComponent<UIButton>().controlIsEnabled = false;
		}
		else
		{
			// An unlocked ticket's mask is shifted 500 units along z instead of being deactivated.
			npos = obj.transform.position;
			npos.z += 500;
			obj.transform.position = npos;
		}

		obj = this.transform.Find( "menu_icon" ).gameObject;
		// The menu icon is shifted the same 500 units whether or not the ticket is locked.
		npos = obj.transform.position;
		npos.z += 500;
		obj.transform.position = npos;

		obj = this.transform.Find( "Text_menu" ).gameObject;
		var sprite_text = obj.GetComponent<SpriteText>();
		sprite_text.Text = data.mAchievementInfo.mTitle;

		obj = this.transform.Find( "select_btn/control_text" ).gameObject;
		sprite_text = obj.GetComponent<SpriteText>();

		//prefabNameListからtextureの名前を取り出し
		//null以外ならprevilage icon 作って割り当て
		string tex_name = null;
		// The whole table is scanned, so with duplicate prefab names the last match wins. With no
		// match, tex_name stays null and no icon is loaded.
		foreach( var item in prefabNameList )
		{
			if( data.prefabName == item.prefabName )
			{
				tex_name = item.texName;
			}
		}
		if( !string.IsNullOrEmpty( tex_name ) ){
			string path = "Tutorial/Textures/"+tex_name;
			UnityEngine.Texture2D icon_tex = (UnityEngine.Texture2D)AssetBundleManager.ResourcesLoad( path );
			SimpleSprite spr = null;
			// A failed load leaves prev_icon as it was.
			if(icon_tex){
				spr = this.transform.Find( "prev_icon" ).GetComponent<SimpleSprite>();
				spr.SetTexture( icon_tex );

				// Uses a 128×128 pixel region with lower-left pixel (0, 127), then recomputes the
				// sprite size from it.
				spr.SetPixelDimensions(128,128);
				spr.SetLowerLeftPixel(0,128-1);
				spr.CalcSize();
			}
			
		}


		// TYPE_TRY tickets get "トライ" on the button, and every other type gets "読む".
		if( data.m_ticketType == _TutorialTicket.TUTORIAL_TICKET_TYPE.TYPE_TRY ){
			sprite_text.Text = "トライ";
		}else{
			sprite_text.Text = "読む";
		}

	}

	public void OnClick( IUIObject obj )
	{
		// Does nothing when no /RaceSelect object is in the scene.
		GameObject rank_itemGameObj = GameObject.Find( "/RaceSelect" );

		if( rank_itemGameObj != null )
		{
			rank_itemGameObj.GetComponent<Scene_RaceSelect>().OnClickRaceSelect( data_ );
		}
	}
}
