/*
 * Spawns a burst of sparkle children a third of a second after appearing and plays its sound on
 * start. Each frame it eases toward a target set through setAnimationPos, and it destroys itself
 * once a countdown armed by setCount runs out.
 */
using UnityEngine;

public class HeartWakeupScript : MonoBehaviour
{
    public GameObject[] kirakiraObj;
    public float        mCount = 1.0f;                              // 死ぬまでの時間.
    bool                isDead = false;
    float               kirakiraMake = 1.0f / 3.0f;
    
    Vector3             mPos;
    Vector3             mTgtPos;
    
    public Animation    heartAnimation;
    public AudioSource          se_heart_out_;

    //--------------------------------------
    void Start ()
	{
        AudioSource a = se_heart_out_;
        a.Play();
		mPos = mTgtPos = transform.position;
	}
    //--------------------------------------
    public void setCount(int count)
    {
        // Count is in frames at 60 per second, so 90 gives 1.5 seconds; until this is called the
        // object never removes itself.
        mCount = (float)count / 60.0f;
        isDead = true;
    }
    //--------------------------------------
    void kirakidaMake()
    {
        // Makes 24 sparkles, alternating between the first two prefabs, so kirakiraObj needs at
        // least two entries.
        for (int i = 0; i < 24; i++)
        {
            //	交互に立てる.
            int rand = i & 1;
            
            //  インスタンス.
            GameObject obj = (GameObject)GameObject.Instantiate(kirakiraObj[rand]);
            
            // 所有者のトランスフォーム変更.
            obj.transform.parent = base.transform;
        }
    }

	public void	setAnimationPos( Vector3 p )
	{
		mTgtPos.x = p.x;		
		mTgtPos.y = p.y;
	}
	
	void	Update()
	{
        if ( kirakiraMake > 0.0f)
        {
            kirakiraMake -= Time.deltaTime;
            // Only the frame that pushes the timer below zero spawns, after which the outer check
            // stays false.
            if (0.0f > kirakiraMake)
            {
                //	キラキラ生成.
                kirakidaMake();
            }
        }
	
		// Each frame x closes a quarter and y half of the remaining gap to the target; z never
		// changes.
		mPos.x += ( mTgtPos.x - mPos.x) * 0.25f;
		mPos.y += ( mTgtPos.y - mPos.y) * 0.5f;
		
		transform.position = mPos;
		
		//	消滅.
		if (isDead)
		{
			mCount -= Time.deltaTime;
			if (0.0f > mCount)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
	
}
