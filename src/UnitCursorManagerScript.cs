/*
 * Shows a placement cursor by toggling cursor objects already set in the arrays rather than
 * spawning them. Start hides them all, and refresh shows only the one for the current size and
 * colour. Setters raise isRefresh, which Update applies on the next frame while easing the current
 * index's scale toward one.
 */
using UnityEngine;

public class UnitCursorManagerScript : MonoBehaviour {

	// グリーン、レッドカーソルは最大サイズにセットすると、勝手に対応したものを表示する
	public GameObject[] CursorGreen;
	public GameObject[] CursorRed;

	private FacilityDispScript mDispScript;
	private bool mIsDisp = false; // 表示、非表示
	private int mIndex = 0;

	public bool mIsGreen = true; // グリーン表示か否か

	private bool		isRefresh = true;		// 再描画フラグ

	private Vector3		mTgtScale = Vector3.one;
	private Vector3		mScale = Vector3.one;

	void Awake() {
		mDispScript = GetComponent<FacilityDispScript> ();
	}

	void Start () {
		int OVER_SIZE = this.CursorGreen.Length;
		// CursorRed is indexed using CursorGreen's length, so both arrays are expected to be the
		// same size.
		for ( int i = OVER_SIZE ; i > 0 ; i-- ) {
			this.CursorGreen [i-1].SetActive (false);
			this.CursorRed [i-1].SetActive (false);
		}
	}

	void Update () {
		mScale += (mTgtScale - mScale) * 0.5f;
		this.CursorGreen[mIndex].transform.localScale = mScale;
		this.CursorRed [mIndex].transform.localScale = mScale;

		// 変更の再調整
		if ( isRefresh ) {
			refresh();
			isRefresh = false;
		}
	}

	public void isGreen ( bool flag ) {
		mIsGreen = flag;
		isRefresh = true;
	}

	// カーソルを表示するか否か
	public void isDisp ( bool flag ) {

		mTgtScale = mScale = Vector3.one;
		// Only a change from hidden to shown starts the pop-in from scale 2; any other call snaps
		// the scale to 1.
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

		// For example, size 1 by 1 gives index 0, and 4 by 4 gives 15.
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
		int OVER_SIZE = this.CursorGreen.Length;
		for ( int i = OVER_SIZE ; i > 0 ; i-- ) {
			this.CursorGreen [i-1].SetActive (false);
			this.CursorRed [i-1].SetActive (false);
		}
	}

	// 状態の再描画
	private void refresh () {
		allOff ();

		if ( mIsDisp ) {
			if ( mIsGreen ) {
				this.CursorGreen [mIndex].SetActive (true);
			} else {
				this.CursorRed [mIndex].SetActive (true);
			}
		}
	}

	public void setIndex ( int x, int y, float sort ) {
		// カーソルのソートをあげる
		mDispScript.setIndex ( x, y );
	}
}
