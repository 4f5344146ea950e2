/*
 * Spawns a one-off sparkle burst. On its first Update it instantiates 24 children, alternating
 * between the two kirakiraObj prefabs. About 0.4 s later it destroys its own GameObject, which
 * takes the children with it. set restarts the sequence; even without set, the default state is
 * already Effect.
 */
using UnityEngine;

public	class	TrainingLevelUpEffect : MonoBehaviour
{
    private enum State { 
        Effect,
        Show,
        End
    }
	
    public	GameObject[] kirakiraObj;	// 0:RectExpandPanel,1:TextExpandPanel.
    
    private float count_;
    private State state_;

    private const float ShowTime = 0.4f;

	public	void		set()
	{
        count_ = 0.0f;
        state_ = State.Effect;
    }
	
    private	void		Update()
    {
        count_ += Time.deltaTime;

        switch( state_) {
            case State.Effect: {
                kirakiraMake();
                state_ = State.Show;
                break;
            }
            case State.Show: {
                // count_ runs from set or from creation, including the spawn frame.
                if (count_ >= ShowTime) {
                    count_ = 0.0f;
                    state_ = State.End;
                }
                break;
            }
            case State.End: {
                Destroy(gameObject);
                break;
            }
        }
    }

    private void kirakiraMake()
    {

        for (int i = 0; i < 12 * 2; ++i)
        {
            // Even i picks prefab 0 and odd i picks prefab 1, giving 12 of each.
            int objectIndex = i & 1;//0:RectExpandPanel,1:TextExpandPanel.
            GameObject obj = (GameObject)Instantiate(kirakiraObj[objectIndex]);
            obj.transform.parent = transform;
        }
    }
	
}
