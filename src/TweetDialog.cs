using UnityEngine;

public class TweetDialog : MonoBehaviour {
	public UITextField textField_;

	public UIButton	ok_;
	public UIButton	cancel_;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
