/*
 * Displays one day of a stamp campaign: its reward icon and count, plus either a stamp already in
 * place or a clickable button. set fills the row from an ObjectData. Item horses get two layered
 * horse textures, other types get the generic icon, and type NONE gets a fixed texture with no
 * count. For a day without a stamp, clicks pass the reward to the parent CampaignStamp.
 * startStampEffect detaches that handler, plays the stamp animation in a coroutine and then runs
 * the given callback.
 */
using UnityEngine;
using System.Collections;

public class CampaignStampOne : MonoBehaviour
{
	public delegate void OnFinishDelegate();

	private const float AnimTime = 0.6f;
	/// <summary>
	/// The reciprocal is precomputed so the animation turns elapsed seconds into a 0 to 1 fraction
	/// by multiplying.
	/// </summary>
	private const float InvAnimTime = 1.0f/AnimTime;

	public SpriteText	day_;
	public SpriteText	name_;
	public SpriteText	num_;
	public SimpleSprite icon_;
	public GameObject	stampPrefab_;
	public UIButton		button_;

	private CampaignStamp			parent_;
	private _NetTask.ObjectData		data_;
	private const string CLOSE_BONUS = "umako_017";
	private static readonly Vector3 StampPos = new Vector3(0, 0, -0.4f);
	private static readonly Vector3 StampAnimStartPos = new Vector3(0, 20, -1);
	private static readonly Vector3 StampAnimStartScale = new Vector3(5, 5, 1);
	private static readonly Color StampAnimStartColor = new Color(1, 1, 1, 0.1f);
	private static readonly Color StampAnimEndColor = Color.white;

	public void set(_NetTask.ObjectData objData, int day, bool stamp, CampaignStamp parent)
	{
		// button_ is looked up here, so startStampEffect relies on set having been called first.
		button_ = GetComponent<UIButton>();
		day_.Text = string.Format("{0}日目", day);
		parent_ = parent;
		data_   = objData;

		if ((_NetTask.OBJECT_TYPE)objData.mObjectType != _NetTask.OBJECT_TYPE.NONE) {
			num_.Text = DOCMStringUtil.getItemNumString(objData.mNum, true);
			if (ObjectUtil.isItemHorse(objData.mObjectType)) {
				// 馬のアイテムだった時の処理
				var horseData = ObjectUtil.getHorseDataFromItemID(objData.mObjectType);

				Texture2D fTexture, bTexture;
				ObjectUtil.getHorseTexture(out fTexture, out bTexture, horseData);
				ObjectUtil.setTextureToSprite(icon_, fTexture);
				if (bTexture) {
					var go = Instantiate(icon_.gameObject) as GameObject;
					go.transform.parent = icon_.transform;
					go.transform.localPosition = new Vector3(0, 0, -0.1f);
					ObjectUtil.setTextureToSprite(go.GetComponent<SimpleSprite>(), bTexture);
				}
			}
			else {
				IconTextureLoader.setIcon(icon_, objData);
			}
		}
		else {
			// クローズボーナス
			IconTextureLoader.setTexture2D(icon_, CLOSE_BONUS);
			num_.Text = string.Empty;
		}

		// Stamped days get a static stamp and no click handler, so only days without a stamp
		// respond to clicks.
		if (stamp) {
			var go = Instantiate(stampPrefab_) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = StampPos;
		}
		else {
			button_.SetValueChangedDelegate(OnClick);
		}
	}

	public void startStampEffect(OnFinishDelegate onFinishDelegate)
	{
		button_.RemoveValueChangedDelegate(OnClick);
		StartCoroutine(procStampEffect(onFinishDelegate));
	}

	private IEnumerator procStampEffect(OnFinishDelegate onFinishDelegate)
	{
		var stamp  = Instantiate(stampPrefab_) as GameObject;
		stamp.transform.parent = transform;

		var sprite = stamp.GetComponent<SimpleSprite>();

		float count = 0;
		float t;
		while (count < AnimTime) {
			t = count * InvAnimTime;
			// Squaring eases in. At 0.3 s of 0.6 s, t is 0.5 squared, which is 0.25, so the stamp
			// has covered a quarter of its fall, shrink and fade.
			t *= t;
			stamp.transform.localPosition = Vector3.Lerp(StampAnimStartPos, StampPos, t);
			stamp.transform.localScale    = Vector3.Lerp(StampAnimStartScale, Vector3.one, t);
			sprite.SetColor(Color.Lerp(StampAnimStartColor, StampAnimEndColor, t));
			count += Time.deltaTime;
			yield return 0;
		}
		// The loop exits before t reaches 1, so the final pose is set explicitly.
		stamp.transform.localScale    = Vector3.one;
		stamp.transform.localPosition = StampPos;
		sprite.SetColor(StampAnimEndColor);

		if (onFinishDelegate != null) {
			onFinishDelegate();
		}
	}

	private void OnClick(IUIObject obj)
	{
		if (data_ != null) {
			parent_.OnClickItem(data_);
		}
	}
}
