/*
 * Builds and drives the item lists of a UIScrollList picker in three modes. The first is a numeric
 * menu labelled 0..n whose items are parked in and recycled from a fixed reserve (init, reset).
 * The second is a list of unlocked nicknames, and the third is a birth year or month picker. Items
 * come from create, which alternates the two background prefabs, and the nickname and birth
 * coroutines add them at most 20 per frame before scrolling to and selecting the entry matching
 * the requested current value. m_scrollList is fetched by init, initNickName, initBirth or
 * initBirthWithSetCurrentSelectedBirthNum, so one of these must run before reset, selected or the
 * delegate methods. initYearList must fill the years before a Year list is built, and
 * setCurrentMonth must run before a MonthAtCurrentYear list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShopPriceMenuBuilder : MonoBehaviour
{
	/// <summary>
	/// Capacity of menuReserve_, so init and reset only handle positions 0..MaxMenues-1.
	/// </summary>
	private const int MaxMenues = 10;
	public GameObject[] m_bg;
	UIScrollList m_scrollList;
	/// <summary>
	/// Slot k holds the item for list position k while that item is detached from the list, and
	/// null while it is in the list or was never created.
	/// </summary>
	GameObject[] menuReserve_;
    /// <summary>
    /// Item Data and GetBirthNum both index this list, so it must not change between building a
    /// Year list and reading its selection.
    /// </summary>
    private List<uint> yearNumList = new List<uint>();
    private uint[] monthNums = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
    private uint currentMonth_;

	/// <summary>
	/// List position of the entry matching the requested current value; if nothing matches, the
	/// value left by the previous build is used.
	/// </summary>
	public int currentIndex_;

	/// <summary>
	/// Creates n+1 inactive items labelled 0..n under this transform, stores them in reserve slots
	/// 0..n, and lets reset add them to the list. n can be at most MaxMenues-1, because slots 0..n
	/// are written.
	/// </summary>
	public void init(int n)
	{
		m_scrollList = GetComponent<UIScrollList>();
		menuReserve_ = new GameObject[MaxMenues];
		for (int i = 0; i <= n; ++i)
		{
			GameObject temp = GameObject.Instantiate(m_bg[i % 2]) as GameObject;
			SpriteText st = temp.GetComponentInChildren<SpriteText>();
			st.Text = i.ToString();
			UIButton button = temp.GetComponentInChildren<UIButton>();
			if (null != button) { button.SetValueChangedDelegate(OnClickMenu); }
			temp.transform.parent = this.transform;
			temp.SetActive(false);
			menuReserve_[i] = temp;
		}
		// Empties the unused slots so reset finds nothing to add beyond n.
		for (int i = n+1; i < MaxMenues; ++i) { menuReserve_[i] = null; }
		this.reset(n);
	}
	
	/// <summary>
	/// Only the parity of index matters: even picks m_bg[0] and odd picks m_bg[1]. The caller sets
	/// Data and adds the item to the list.
	/// </summary>
	GameObject create(string str, int index)
	{
		GameObject menu = GameObject.Instantiate(m_bg[index & 1]) as GameObject;
		SpriteText st = menu.GetComponentInChildren<SpriteText>();
		st.Text = str;
		UIButton button = menu.GetComponentInChildren<UIButton>();
		if (null != button) { button.SetValueChangedDelegate(OnClickMenu); }

		return menu;
	}

	public void initNickName(ushort[] starts, ushort[] ends, ushort current, bool isPrefix)
	{
		m_scrollList = GetComponent<UIScrollList>();

		StartCoroutine(update(starts, ends, current, isPrefix));
	}

	/// <summary>
	/// Each range runs from starts[i] up to but not including ends[i], and bits clear in the
	/// player's nickname flag set are skipped. Data stores the flag index j, which selectedItem
	/// later returns.
	/// </summary>
	IEnumerator update(ushort[] starts, ushort[] ends, ushort current, bool isPrefix)
	{
		GameContext gameCtx = GameContext.instance;
		BitArray flags = new BitArray(gameCtx.mUserData.mPlayData.mNickNameFlag);
		ObjectParam param = gameCtx.mObjectParam;

		int count = 0;
		for ( ushort i = 0; i < starts.Length; ++i )
		{
			for ( ushort j = starts[i]; j < ends[i]; ++j )
			{
				if ( false == flags.Get(j) ) { continue; }

				ushort index = j;
				ushort type = ObjectUtil.getNickNameType(index, isPrefix);

				ObjectParam.ObjectInfo info;
				param.TryGetObjectInfo((_NetTask.OBJECT_TYPE)type, out info);

				// Count is read before AddItem, so it equals the position the new item is about to
				// take.
				if (current == j) { currentIndex_ = m_scrollList.Count; }

				GameObject temp = create(info.mName, count);
				temp.GetComponent<UIListItemContainer>().Data = index;
				m_scrollList.AddItem(temp);

				// Yields after every 20 items to spread the instantiation over frames. Because 20
				// is even, resetting count keeps the background alternation unbroken: item 19 uses
				// count 19 (odd) and item 20 restarts at count 0 (even).
				if (++count >= 20) 
				{ 
					count = 0; 
					yield return 0; 
				}
			}
		}

		SESlider slider = gameObject.GetComponentInChildren<SESlider>();
		if (null != slider) { slider.setTick(m_scrollList.Count); }

		m_scrollList.ScrollToItem(currentIndex_, 0.0f);
		m_scrollList.SetSelectedItem(currentIndex_);
	}

    /// <summary>
    /// Turns an item's Data index back into its value: a year from yearNumList or a month 1..12.
    /// Any other type returns 0.
    /// </summary>
    public uint GetBirthNum(ushort index, SellDialog.SelectBirthType type) {
        uint num = 0;
        switch(type) {
            case SellDialog.SelectBirthType.Year:
                num = yearNumList[index];
                break;
            case SellDialog.SelectBirthType.Month:
            case SellDialog.SelectBirthType.MonthAtCurrentYear:
                num = monthNums[index];
                break;
        }
        return num;
    }

    /// <summary>
    /// Uses the snapped item's Data, which for birth lists is the loop position i set in
    /// UpdateBirth.
    /// </summary>
    public uint GetSelectedBirthNum(SellDialog.SelectBirthType type) {
        return GetBirthNum(selectedItem(), type);
    }

    public string GetBirthDisplay(ushort index, SellDialog.SelectBirthType type) {
        string birthDis = string.Empty;
        switch(type) {
            case SellDialog.SelectBirthType.Year:
                birthDis = "西暦" + yearNumList[index] + "年";
                break;
            case SellDialog.SelectBirthType.Month:
            case SellDialog.SelectBirthType.MonthAtCurrentYear:
                birthDis = monthNums[index] + "月";
                break;
        }
        return birthDis;
    }

    public void initYearList(uint currentYear) {
        yearNumList.Clear();
        // For a current year Y the list holds Y-100 through Y in ascending order, 101 entries.
        for(uint i = currentYear - 100; i <= currentYear; i++) {
            yearNumList.Add(i);
        }
    }

    public void setCurrentMonth(uint currentMonth) {
        currentMonth_ = currentMonth;
    }

    public void initBirth(uint current, SellDialog.SelectBirthType type)
	{
		m_scrollList = GetComponent<UIScrollList>();
		StartCoroutine(UpdateBirth(current, type));
	}

    public void initBirthWithSetCurrentSelectedBirthNum(SellDialog.SelectBirthType type) {
        m_scrollList = GetComponent<UIScrollList>();
        // The selected value is read synchronously, before the coroutine clears or refills the
        // list, so the new list can reselect the same month or year.
        StartCoroutine(UpdateBirth(GetSelectedBirthNum(type), type));
    }

    IEnumerator UpdateBirth(uint current, SellDialog.SelectBirthType type)
    {
        int length = 0;
        int count = 0;
        uint[] selectNums = null;
        switch(type) {
            case SellDialog.SelectBirthType.Year:
                selectNums = yearNumList.ToArray();
                length = yearNumList.Count;
                break;
            case SellDialog.SelectBirthType.Month:
            case SellDialog.SelectBirthType.MonthAtCurrentYear:
                // Only the month paths clear the list first; the Year and default paths append to
                // whatever the list already holds.
                m_scrollList.ClearList(true);
                selectNums = monthNums;
                if(type == SellDialog.SelectBirthType.Month) {
                    length = monthNums.Length;
                } else if(type == SellDialog.SelectBirthType.MonthAtCurrentYear) {
                    // Lists only months 1..currentMonth_ and pulls a later requested month back to
                    // it. With current 11 and currentMonth_ 4, months 1–4 are shown and 4 is
                    // selected.
                    length = (ushort)currentMonth_;
                    if(current > currentMonth_) 
                        current = currentMonth_;
                }
                break;
            default:
                selectNums = yearNumList.ToArray();
                length = yearNumList.Count;
                break;
        }
        for ( ushort i = 0; i < length; ++i )
		{
            ushort index = i;

            if (current == selectNums[i]) { currentIndex_ = m_scrollList.Count; }

			// The label is built from the same arrays with the same index i that is stored in
			// Data, so the label and GetBirthNum stay consistent.
			GameObject temp = create(GetBirthDisplay(i, type), count);
			temp.GetComponent<UIListItemContainer>().Data = index;
			m_scrollList.AddItem(temp);

			if (++count >= 20) 
			{ 
				count = 0; 
				yield return 0; 
			}
		}

		SESlider slider = gameObject.GetComponentInChildren<SESlider>();
		if (null != slider) { slider.setTick(m_scrollList.Count); }

		m_scrollList.ScrollToItem(currentIndex_, 0.05f);
		m_scrollList.SetSelectedItem(currentIndex_);
	}

    /// <summary>
    /// Shrinks or grows the numeric menu to positions 0..n while keeping the snapped position,
    /// clamped into 0..n.
    /// </summary>
    public void reset(int n)
	{
		int index = (null != m_scrollList.SnappedItem) ? m_scrollList.SnappedItem.Index : 0;
		index = Mathf.Clamp(index, 0, n);

		// i keeps the starting Count, so the loop runs Count-(n+1) times, each time detaching the
		// last item and parking it in the reserve slot matching its position. With 8 items and
		// n=4, positions 7, 6 and 5 are parked.
		for (int i = m_scrollList.Count, j = n + 1; j < i; ++j)
		{
			int targIndex = m_scrollList.Count - 1;
			GameObject item = m_scrollList.GetItem(targIndex).gameObject;
			m_scrollList.RemoveItem(targIndex, false);
			item.transform.parent = this.transform;
			item.SetActive(false);
			menuReserve_[targIndex] = item;
		}

		// Re-adds the parked items in position order. Items already in the list have null slots
		// and are skipped. After the example above, reset(6) appends slots 5 and 6.
		for (int i = 0; i <= n; ++i )
		{
			if (null != menuReserve_[i]) 
			{
				m_scrollList.AddItem(menuReserve_[i]);
				menuReserve_[i] = null;
			}
		}
		
		m_scrollList.ScrollToItem(index, 0.0f);
		m_scrollList.SetSelectedItem(index);

		SESlider slider = gameObject.GetComponentInChildren<SESlider>();
		if (null != slider) { slider.setTick(n); }
	}

	public void OnClickMenu(IUIObject obj)
	{
		// The button sits under the list item container, so its parent identifies which item to
		// scroll to.
		Transform container = obj.transform.parent;
		m_scrollList.ScrollToItem(container.GetComponent<UIListItemContainer>(), 0.3f);
	}

	public void addSnappedDelegate(UIScrollList.ItemSnappedDelegate snappedDelegate)
	{
		m_scrollList.AddItemSnappedDelegate(snappedDelegate);
	}

	public void removeSnappedDelegate(UIScrollList.ItemSnappedDelegate snappedDelegate)
	{
		m_scrollList.RemoveItemSnappedDelegate(snappedDelegate);
	}

	/// <summary>
	/// Returns the snapped item's list position, or 0 when nothing is snapped.
	/// </summary>
	public uint selected()
	{
		if (null != m_scrollList.SnappedItem)
		{
			int n = Mathf.Clamp(m_scrollList.SnappedItem.Index, 0, m_scrollList.Count - 1);
			return (uint)n;
		}

		return 0;
	}
	
	
	/// <summary>
	/// Returns the snapped item's Data when it is a ushort. It returns 0 when nothing is snapped or
	/// Data has another type, which cannot be told apart from a real index 0.
	/// </summary>
	public ushort selectedItem()
	{
		IUIListObject obj = m_scrollList.SnappedItem;
		if (null != obj)
		{
			if (obj.Data is ushort) { return (ushort)obj.Data; }
		}
		
		return 0;
	}
}
