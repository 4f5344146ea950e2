/*
 * Small serializable helpers for the map screen: a facility prefab entry keyed by object type, an
 * integer coordinate pair, text binders that look a key up in the Text table and write the
 * resolved dialog text to a SpriteText, and an enumerator over a list of FacilityUI objects. The
 * enumerator wraps around the list in either direction. It stops only on facilities whose
 * ObjectParam category is the one it is looking for, so cycling skips every other kind of
 * facility.
 */
using UnityEngine;
[System.Serializable]
public class FacilityPrefabListItem
{
  public GameObject   prefab = null;
  public _NetTask.OBJECT_TYPE hashID;
  public string       name = string.Empty;
}

[System.Serializable]
public struct Int2
{
  public int x;
  public int y;
  public Int2(int _x, int _y){x = _x; y = _y;}
}

[System.Serializable]
public class textImport2SpriteText{
  public GameObject obj;
  public string     textValue;
  /// <summary>
  /// Turns textValue into an id through the Text table, then into display text through the common
  /// dialog DB. It does nothing when obj or textValue is null, and obj must carry a SpriteText
  /// component.
  /// </summary>
  public void setup(){
    if(textValue != null && obj != null){
      string id      = GameStatic.instance.getTable(GameStatic.TableID.Text).get(textValue);
		  obj.GetComponent<SpriteText>().Text = GameContext.instance.mCommonDialogDB.getText(id);
    }
  }
}

[System.Serializable]
public class textImport2SpriteTextList
{
  public textImport2SpriteText[] tx;
  public void setupText(){
    // Calls setup on each entry in array order, so tx and every entry in it must be non-null.
    for(int i = tx.Length,j=0;i>j;j++){
      tx[j].setup();
    }
  }
}
public class FacilityObjectEnumerator
{
	/// <summary>
	/// Position of the current facility in objects_. The Move methods change it and Reset restores
	/// it.
	/// </summary>
	private int	index_;
	/// <summary>
	/// Index given at construction, kept so Reset can return to it.
	/// </summary>
	private int	startIndex_;
	private System.Collections.Generic.List<FacilityUI>	objects_;
	private System.Collections.Generic.List<FacilityUI>.Enumerator	enumerator_;

	public	FacilityObjectEnumerator(System.Collections.Generic.List<FacilityUI> objects, int startIndex)
	{
		// startIndex is not range-checked, and Current and getFacilityUI index objects_ with it
		// directly.
		index_	= startIndex_	= startIndex;
		objects_	= objects;
	}

  public	int	Count
  {
		get
		{return	objects_.Count;}
	}

	public	FacilityUI	Current
	{
		get
		{return	objects_[index_];}
	}

	public FacilityUI	getFacilityUI()
	{
		return	objects_[index_];
	}

	/// <summary>
	/// Steps forward from index_ and wraps to 0 past the end, until it reaches a training facility
	/// or comes back to index_. Entries whose type has no ObjectInfo are skipped. Example: with 4
	/// objects, index_ 2 and only entry 0 a training facility, it checks 3, then 0, and stops at 0.
	/// It always returns true.
	/// </summary>
	public bool	MoveNext()
	{
		ObjectParam	objectParam	= GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo	info;

		int temp = index_;
		for (;;)
		{
			if (++temp >= objects_.Count)
			{	//	loop!
				temp	= 0;
			}
			// The search has gone full circle without another match, so index_ is left unchanged.
			if (temp == index_)
			{
				break;
			}

			if (objectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)objects_[temp].mFacilityData.mType, out info) == false)
			{
				continue;
			}
			if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY)
			{
				break;
			}
		}

		index_	= temp;
		return	true;
	}

	/// <summary>
	/// Runs the same search as MoveNext but steps backwards, wrapping from 0 to the last index.
	/// </summary>
	public bool	MovePrev()
	{
		ObjectParam	objectParam	= GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo	info;

		int temp = index_;
		for (;;)
		{
			if (--temp < 0)
			{	//	loop!
				temp	= objects_.Count-1;
			}
			if (temp == index_)
			{
				break;
			}

			if (objectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)objects_[temp].mFacilityData.mType, out info) == false)
			{
				continue;
			}
			if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY)
			{
				break;
			}
		}

		index_	= temp;
		return	true;
	}

	/// <summary>
	/// Searches backwards like MovePrev, but stops on the horse grow center category instead of a
	/// training facility.
	/// </summary>
	public bool MoveTrainAssist()
	{
		ObjectParam objectParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo info;

		int temp = index_;
		for ( ; ; )
		{
			if (--temp < 0)
			{	//	loop!
				temp = objects_.Count - 1;
			}
			if (temp == index_)
			{
				break;
			}

			if (objectParam.TryGetObjectInfo(
				(_NetTask.OBJECT_TYPE)objects_[temp].mFacilityData.mType, out info) == false)
			{
				continue;
			}
			if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER)
			{
				break;
			}
		}

		index_ = temp;
		return true;
	}
  
	/// <summary>
	/// Returns to the index given at construction, not to 0.
	/// </summary>
	public	void	Reset()
	{
		index_	= startIndex_;
	}
};
