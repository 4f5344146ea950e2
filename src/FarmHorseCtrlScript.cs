/*
 * Tracks the horse model's animation each LateUpdate: it reads the current clip's normalized time
 * and stores the position of the child node "model/_0UMA_NULL" in mOldPos.
 */
using UnityEngine;

public class FarmHorseCtrlScript : MonoBehaviour
{
    public Transform m_nullTran;

    public Vector3 mOldPos;

    public float mCount;

    public int mCountOver = 1;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        m_nullTran = transform.FindChild("model/_0UMA_NULL");
        mOldPos = m_nullTran.transform.position;
    }

    // Update is called once per frame
    void Update()
    {

    }
    private void LateUpdate()
    {
        Vector3 pos = m_nullTran.transform.position;
        string name = GetComponent<Animation>().clip.name;
 
        float timer = GetComponent<Animation>()[name].normalizedTime;
        // When normalizedTime reaches mCountOver, the threshold becomes the next whole loop; for
        // example 2.3 gives (int)3.3 = 3.
        if (timer >= mCountOver)
        {
            int v = (int)(timer+1);
            mCountOver = v;
        }
        mOldPos = pos;
    }
}
