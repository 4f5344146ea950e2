/*
 * Shows one child renderer at a time as a frame of a flip-book jockey animation, placing the
 * visible frame at a given position and rotation. Child order sets frame order.
 */
using UnityEngine;

[AddComponentMenu ("DOCM/Jocky Pattern Animation")]
public class JockyPatternAnim : MonoBehaviour
{
    /// <summary>
    /// Index of the frame shown last, starting at 0, so it can be hidden when the frame changes.
    /// </summary>
    int before_crnt_i;
	Renderer[] m_renderers;
	int m_renderers_num = 0;
    
    /**
     * ジョッキーのテクスチャ
     * 勝負服情報から読み込む
     * NetHorseModel::applyJockyMages を参照.
     */
    public struct JockyTextures {
        public Texture cap;
        public Texture wearPattern;
        public Texture sleevePattern;
    }

	// Use this for initialization
	void Start ()
	{
		//シーンの動く馬の前から登場させるとき用
		//シーンの演出の時に、動いている馬を置く位置を、テスト実行中だけシーンの動く馬の前にしているので、それを非表示にするため

		foreach (Transform child in transform) {
			child.GetComponent<Renderer> ().enabled = false;
		}
	}
	
    /// <summary>
    /// Must run before callUpdate; it sets the material colour and fills m_renderers in child
    /// order, all hidden.
    /// </summary>
    public void callStart(JockyTextures textures)
    {
		int on = 0;
		foreach (Transform child in transform) {
			Renderer mRender = child.GetComponent<Renderer> ();
			mRender.materials [1].SetColor ("_Color", Color.green);
		}

		m_renderers_num = transform.childCount;
		m_renderers = new Renderer[m_renderers_num];
		on = 0;
		foreach (Transform child in transform) {
			m_renderers [on] = child.GetComponent<Renderer> ();
			m_renderers [on].enabled = false;
			on++;
		}
    }

	public int getFrameMax(){
		return m_renderers_num;
	}
    
    public Renderer callUpdate(Vector3 pos, Quaternion quat, int frame)
    {
		//現在のフレームを算出
		int now_frame = frame;
		// Frame numbers wrap around the child count, e.g. with 10 children frame 23 shows child 3.
		if(now_frame >= getFrameMax())
		{
			now_frame %= getFrameMax();
		}

		//現在のジョッキーアニメーション番号に表示、位置、回転を指定し、処理が重くならないように他の番号のものを非表示にする
		m_renderers [now_frame].enabled = true;
		m_renderers [now_frame].transform.position = pos;
		m_renderers [now_frame].transform.rotation = quat;

		// Hiding only the previous frame keeps at most one frame visible, as long as frames are
		// shown only through this method.
		if (now_frame != before_crnt_i) {
			m_renderers [before_crnt_i].enabled = false;
		}
		
		before_crnt_i = now_frame;

		return m_renderers[now_frame];
	}
}
