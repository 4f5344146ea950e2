using UnityEngine;

/// <summary>
/// フリーガチャ結果の表示
/// </summary>
public class LotteryPrefab : MonoBehaviour {
	public SpriteText text;

	// Use this for initialization
	void Start () {
		
	}
	

	public void setText(string text)
	{
		this.text.Text = text;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
