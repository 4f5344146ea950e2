/*
 * Fills the UIScrollList on this object with one instantiated row per string in strList. Each
 * row's prefab comes from m_bg or m_bg2, depending on the matching modeList flag. The row's child
 * "text" label gets the string, and when a /RaceSelect object exists its button is wired to
 * Scene_RaceSelect.OnClickMenu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レース選択メニューの生成
/// </summary>
public class RaceSelectMenuBuilder : MonoBehaviour
{
	public GameObject[] m_bg;
	public GameObject[] m_bg2;
	
	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	public void callStart(List<string> strList, List<bool> modeList)
	{
		// 表示する画像のリスト作成
		var scroll_list = this.gameObject.GetComponent<UIScrollList>();
		
		var select = GameObject.Find("/RaceSelect");

		scroll_list.sceneItems = new GameObject[strList.Count];
		for (int i = 0; i < strList.Count; i++)
		{
			GameObject obj;

			// modeList must be at least as long as strList; i % 2 alternates entries 0 and 1, so
			// each prefab array needs two entries.
			if (!modeList[i])
			{
				obj = Instantiate(m_bg[i % 2]);
			}
			else
			{
				obj = Instantiate(m_bg2[i % 2]);
			}


			GameObject name_obj = obj.transform.Find("text").gameObject;
			SpriteText sprite_text = name_obj.GetComponent<SpriteText>();
			sprite_text.text = strList[i];


			scroll_list.sceneItems[i] = obj;


			if (select != null)
			{
				scroll_list.sceneItems[i].GetComponentInChildren<UIButton>().SetValueChangedDelegate(select.GetComponent<Scene_RaceSelect>().OnClickMenu);
			}

			scroll_list.AddItem(obj);
		}
	}
	
}
