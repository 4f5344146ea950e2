/*
 * What an item list screen offers its DepotItem entries: using an item, the info popup of a
 * horse or an item, the icon of a category and how many of a harness are in use.
 */
using UnityEngine;

public interface MenuUserItemInterface
{
	void useItem(_NetTask.ObjectData obj);
	void showInfo(_NetTask.HorseData horse);
	void showInfo(_NetTask.ObjectData obj);
	Texture2D getCategoryIcon(ObjectParam.OBJECT_CATEGORY category);
	uint getHarnessUseNum(ushort objectType);
}
