/*
 * Keeps a slide-in panel that collects up to 30 depot horses chosen for bulk sale and shows their
 * combined DP, mileage and count. addHorse and subHorse edit a packed array whose first numItems_
 * entries are the current picks, and each call recomputes the totals from the object table. reset
 * clears the count, and reset(bool) or startAnim also slides the panel in or out.
 */
using UnityEngine;
using System.Collections;


public class SellBulkDialog : MonoBehaviour
{
	private const int MaxItems = 30;
	public UIButton sellButton_;
	public SpriteText sellAmount_;
	public SpriteText sellNum_;
	public SpriteText sellMax_;
	public SpriteText sellMedal_;
	private const float AnimTime = 0.2f;
	private static readonly Vector3 ResetPosition = new Vector3(0f, 126.6451f, 0f);
	private static readonly Vector3 EndPosition = new Vector3(0f, -4.5f, 0f);

	private int numItems_ = 0;
	private DepotItem[] sellItems_ = new DepotItem[MaxItems];	// 最大30体選択

	public int NumItems
	{
		get
		{
			return numItems_;
		}
	}

	public DepotItem[] SellItems
	{
		get
		{
			return sellItems_;
		}
	}

	private void setText(int amount, int medal, int num)
	{
		System.Text.StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		// Values are wrapped in colour tags for the sprite text.
		sb.AppendFormat("[#fbd829]{0}[#d7d8d8]DP", amount);

		sellAmount_.Text = sb.ToString();

		sb.Length = 0;
		sb.AppendFormat("[#fbd829]{0}[#d7d8d8]枚", medal);

		sellMedal_.Text = sb.ToString();

		sb.Length = 0;
		sb.AppendFormat("{0}", num);

		sellNum_.Text = sb.ToString();
	}

	private void Start()
	{
		System.Text.StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		sb.AppendFormat("/{0}", MaxItems);
		sellMax_.Text = sb.ToString();
	}

	public void reset()
	{
		numItems_ = 0;
		setText(0, 0, 0);
	}

	public void reset(bool activate)
	{
		numItems_ = 0;
		setText(0, 0, 0);

		startAnim(activate);
	}

	public void startAnim(bool activate)
	{
		// All coroutines are stopped first, so a new slide replaces one that is still running.
		// Showing starts from the fixed top position, while hiding starts from wherever the panel
		// is now.
		base.StopAllCoroutines();
		if (activate)
		{
			sellButton_.controlIsEnabled = true;
			base.StartCoroutine(this.anim(ResetPosition, EndPosition, activate));
		}
		else
		{
			sellButton_.controlIsEnabled = false;
			base.StartCoroutine(this.anim(base.transform.localPosition, ResetPosition, activate));
		}
	}

	public bool isMax()
	{
		return numItems_ >= MaxItems;
	}

	public void addHorse(DepotItem item)
	{
		if (numItems_ >= MaxItems)
		{
			return;
		}

		_NetTask.HorseData horse = item.HorseData;
		ObjectParam param = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo info;
		// The horse item id is offset by 5000 to form the object type key, and a horse with no
		// table entry is not added.
		if (!param.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(horse.mItemHorseID+5000u), out info))
		{
			return;
		}

		// 使用済みの場合は何もしない.
		ulong uniqueID = item.horseUniqueID_;
		// Duplicates are rejected by horseUniqueID_, so picking the same horse twice keeps only
		// one entry.
		for ( int i=0; i<numItems_; i++ )
		{
			if( uniqueID==sellItems_[i].horseUniqueID_ ) {
				return;
			}
		}


		// 未使用なら
		sellItems_[numItems_] = item;
		++numItems_;

		updateText();
	}

	public void subHorse(DepotItem item)
	{
		ulong uniqueID = item.horseUniqueID_;

		// 使われてたかチェック
		for ( int i=0; i<numItems_; i++ )
		{
			// A match is removed by shifting later entries one slot left, which keeps the array
			// packed; removing index 1 of 3, for example, moves index 2 to 1 and the count becomes
			// 2.
			if( uniqueID==sellItems_[i].horseUniqueID_ ) {
				// 使われてたので
				sellItems_[i] = null;

				// 残りを前に詰める
				for ( int j=i-0; j<numItems_-1; j++ )
				{
					sellItems_[j] = sellItems_[j+1];
				}
				// 数を減らす
				--numItems_;
			}
		}

		updateText();
	}

	public void enableMileage(bool enable)
	{
		sellMedal_.gameObject.SetActive(enable);
	}

	private void updateText()
	{
		ObjectParam tableParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo info;

		int amount = 0;
		int medal = 0;
		for (int i=0; i<numItems_; i++)
		{
			if( tableParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(sellItems_[i].HorseData.mItemHorseID+5000), out info) ) {
				amount += info.mSellDP;
				medal += info.mSellMile;
			}
		}
		setText(amount, medal, numItems_);
	}

	private System.Collections.IEnumerator anim(UnityEngine.Vector3 start, UnityEngine.Vector3 end, bool activate)
	{
		float count = 0f;
		float delta = end.y - start.y;
		UnityEngine.Vector3 pos = start;
		while (count <= 0.2f)
		{
			// y is eased with expOut over 0.2 seconds, and the assignment after the loop puts the
			// panel exactly at end, since the last eased step can stop short.
			pos.y = EZAnimation.expOut(count, start.y, delta, 0.2f);
			base.transform.localPosition = pos;
			yield return 0;
			count += UnityEngine.Time.deltaTime;
		}

		base.transform.localPosition = end;
	}
}
