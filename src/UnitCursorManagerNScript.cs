/*
 * Shows a placement cursor under a unit by cloning one green or red prefab chosen by unit size,
 * and pops it in from double scale when first shown. The setters only change state and raise
 * isRefresh. Update eases the scale and, when flagged, destroys the current clone and spawns the
 * right one, so changes take effect on the next frame.
 */
using UnityEngine;

public class UnitCursorManagerNScript : MonoBehaviour {

	// グリーン、レッドカーソルは最大サイズにセットすると、勝手に対応したものを表示する
	public GameObject[] CursorGreen;
	public GameObject[] CursorRed;

	public GameObject GreenObj;
	public GameObject RedObj;

	private FacilityDispScript mDispScript;
	private bool mIsDisp = false; // 表示、非表示
	private int mIndex = -1;

	public bool mIsGreen = true; // グリーン表示か否か

	private bool		isRefresh = true;		// 再描画フラグ

	private Vector3		mTgtScale = Vector3.one;
	private Vector3		mScale = Vector3.one;

	private readonly Vector3 mPosition = new Vector3 ( 0.0f , -1.0f , 0.0f );

	void Awake() {
		mDispScript = GetComponent<FacilityDispScript> ();
	}

	void Start () {
		mIndex = -1;
	}

	void Update () {
		// Halves the gap to the target each frame; for example, 2 becomes 1.5, then 1.25, moving
		// toward 1.
		mScale += (mTgtScale - mScale) * 0.5f;
		if (GreenObj != null) {
			GreenObj.transform.localScale = mScale;
		}
		if (RedObj != null) {
			RedObj.transform.localScale = mScale;
		}

		// 変更の再調整
		if ( isRefresh ) {
			refresh();
			isRefresh = false;
		}
	}

	public void isGreen ( bool flag ) {
		if ( mIsGreen != flag ) {
			mIsGreen = flag;
			isRefresh = true;
		}
	}

	// カーソルを表示するか否か
	public void isDisp ( bool flag ) {

		mTgtScale = mScale = Vector3.one;
		if ( mIsDisp != flag && flag == true ) {
			mScale = new Vector3 ( 2.0f , 2.0f , 2.0f );
			mTgtScale = Vector3.one;
		}

		mIsDisp = flag;
		isRefresh = true;
	}


	// カーソルのサイズセット
	// size は 1 ~ 4 のサイズ
	public void setSize ( Int2 size ) {

		// Each axis runs from 1 to 4 and maps row by row with a stride of 4; for example, 2 by 3
		// gives (1*4)+2 = 6. Results outside the array fall back to 0.
		int nowIndex = (size.x - 1) * 4 + (size.y - 1);

		int OVER_SIZE = this.CursorGreen.Length - 1;
		if ( nowIndex > OVER_SIZE ) {
			nowIndex = 0;
		}

		if ( nowIndex < 0 ) {
			nowIndex = 0;
		}

		if ( mIndex != nowIndex ) {
			mIndex = nowIndex;
			isRefresh = true;	
		}
	}

	private void allOff () {
		if (GreenObj != null) {
			Destroy (GreenObj);
			GreenObj = null;
		}
		if (RedObj != null) {
			Destroy (RedObj);
			RedObj = null;
		}
	}

	// 状態の再描画
	private void refresh () {
		// Always rebuilds from scratch, so any change of colour, size or visibility replaces the
		// clone.
		allOff ();

		if ( mIsDisp ) {
			if ( mIsGreen ) {
				if (GreenObj == null) {
					GreenObj = Instantiate (CursorGreen [mIndex]) as GameObject;
					GreenObj.transform.parent = transform;
					GreenObj.transform.localPosition = mPosition;
				}
			} else {
				if (RedObj == null) {
					RedObj = Instantiate (CursorRed [mIndex]) as GameObject;
					RedObj.transform.parent = transform;
					RedObj.transform.localPosition = mPosition;
				}
			}
		}
	}

	public void setIndex ( int x, int y, float sort ) {
		// カーソルのソートをあげる
		mDispScript.setIndex ( x, y );
	}
}
