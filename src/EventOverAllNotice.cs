/*
 * Slides an event progress banner in from the right edge, holds it at the center, then slides it
 * off to the left. Update drives this one frame at a time from the stage counter moveProccesCount,
 * and each stage helper advances the counter itself when its step is done. A full-screen mask
 * button blocks touches behind the banner and also lets the player snap or skip the animation.
 * Callers poll GeIsMoveEnd to learn when End has hidden the object.
 */
using UnityEngine;

public class EventOverAllNotice : MonoBehaviour
{
	public GameObject EventOverAllNoticeBase;

	public SpriteText textEventOverAllPoint;

	public SpriteText textEventOverAllNextRewardPointDiff;

	public SpriteText textEventNextNum;

	public SimpleSprite banner;

	public UIButton btnMask;

	/// <summary>
	/// Screen.width is read when the component is constructed; Start adds it to the base, so the
	/// banner begins one screen width to the right.
	/// </summary>
	private readonly Vector3 initPosition = new Vector3((float)Screen.width, 0f);

	private bool isMoveEnd;

	private bool isSkip;

	private bool isSkipEnable = true;

	private int waitCount;

	private int moveProccesCount;

	private void Start()
	{
		this.EventOverAllNoticeBase.transform.position += this.initPosition;
		this.btnMask.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClickMask));
	}

	private void Update()
	{
		if (this.isSkip)
		{
			this.End();
			return;
		}
		// Stages: 0 shows the mask and locks input, 1 slides to center, 2 holds, 3 slides out
		// left, 4 hides the mask, and any higher value ends.
		switch (this.moveProccesCount)
		{
		case 0:
			this.MaskDisplay(true);
			UIManager.instance.LockInput();
			break;
		case 1:
			this.Move(-25f, 0f, true);
			// This runs on every frame of stages 1 and 2, so the input locked in stage 0 is
			// unlocked once the slide starts.
			this.SkipEnable(true);
			break;
		case 2:
			// Advances after 81 Update calls: 80 calls raise waitCount from 0 to 80, and one more
			// resets it.
			this.Wailt(80);
			this.SkipEnable(true);
			break;
		case 3:
			this.LeftMoveEnd();
			break;
		case 4:
			this.MaskDisplay(false);
			break;
		default:
			this.End();
			break;
		}
	}

	public void SetOverDisplayPoint(ulong overAllPoint, _NetTask.EventOverAllRewardData[] eventOverAllRewardDatas)
	{
		this.textEventOverAllPoint.Text = "次の" + GameContext.instance.mEventOverAllRegionRewardNext.mRegionName + "突破報酬まで";
		this.textEventNextNum.Text = GameContext.instance.mRemainingNum.ToString() + "km";
		ulong pointDiff = 0UL;
		// Takes the first entry in array order whose point exceeds overAllPoint. For example,
		// points {100, 300} with overAllPoint 150 give 150. If no entry qualifies, the difference
		// stays 0.
		for (int i = 0; i < eventOverAllRewardDatas.Length; i++)
		{
			if (eventOverAllRewardDatas[i].mOverAllRewardPoint > overAllPoint)
			{
				ulong mOverAllRewardPoint = eventOverAllRewardDatas[i].mOverAllRewardPoint;
				pointDiff = mOverAllRewardPoint - overAllPoint;
				break;
			}
		}
		this.textEventOverAllNextRewardPointDiff.Text = this.textEventOverAllNextRewardPointDiff.Text + pointDiff + "km";
	}

	/// <summary>
	/// Steps by velx until the next step would reach or pass the target x minus offset, then snaps
	/// onto the target and advances the stage. For example, from 30 toward -10: 30 → 5, then -20
	/// would pass the target, so a -15 step lands on -10.
	/// </summary>
	private void Move(float velx, float x, bool isCenter)
	{
		Vector3 step = new Vector3(velx, 0f);
		float offset = 0f;
		if (isCenter)
		{
			offset = this.banner.width / 2f;
		}
		if ((velx < 0f && (this.EventOverAllNoticeBase.transform.position + step).x > x - offset) || (velx > 0f && (this.EventOverAllNoticeBase.transform.position + step).x < x - offset))
		{
			this.EventOverAllNoticeBase.transform.position += step;
			return;
		}
		step.x = (x - offset) - this.EventOverAllNoticeBase.transform.position.x;
		this.EventOverAllNoticeBase.transform.position += step;
		this.moveProccesCount++;
	}

	private void LeftMoveEnd()
	{
		// For example, banner 400, widest text 500 and Screen.width 1136 give a target of -500 -
		// 568 = -1068, far enough left for the widest element to leave the screen.
		float maxWidth = this.banner.width;
		if (this.textEventOverAllPoint.TotalWidth > maxWidth)
		{
			maxWidth = this.textEventOverAllPoint.TotalWidth;
		}
		if (this.textEventOverAllNextRewardPointDiff.TotalWidth > maxWidth)
		{
			maxWidth = this.textEventOverAllNextRewardPointDiff.TotalWidth;
		}
		this.Move(-25f, -maxWidth - (float)(Screen.width / 2), false);
	}

	private void Wailt(int count)
	{
		if (this.waitCount < count)
		{
			this.waitCount++;
			return;
		}
		this.waitCount = 0;
		this.moveProccesCount++;
	}

	private void MaskDisplay(bool isVisible)
	{
		this.btnMask.gameObject.SetActive(isVisible);
		this.moveProccesCount++;
	}

	private void SkipEnable(bool isEnable)
	{
		if (isEnable)
		{
			this.isSkipEnable = true;
			UIManager.instance.UnlockInput();
		}
		else
		{
			this.isSkipEnable = false;
			UIManager.instance.LockInput();
		}
	}

	private void End()
	{
		this.isMoveEnd = true;
		UIManager.instance.UnlockInput();
		base.gameObject.SetActive(false);
	}

	public bool GeIsMoveEnd()
	{
		return this.isMoveEnd;
	}

	/// <summary>
	/// During the slide-in, a tap only jumps the base to its centered spot; the next Move takes a
	/// zero step and advances. In any other stage, a tap sets isSkip, and the next Update ends the
	/// banner.
	/// </summary>
	private void OnClickMask(IUIObject obj)
	{
		if (this.moveProccesCount == 1)
		{
			float halfWidth = this.banner.width / 2f;
			float centerX = 0f;
			Vector3 position = this.EventOverAllNoticeBase.transform.position;
			position.x = centerX - halfWidth;
			this.EventOverAllNoticeBase.transform.position = position;
			return;
		}
		if (this.isSkipEnable)
		{
			this.isSkip = true;
		}
	}
}
