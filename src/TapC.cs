using UnityEngine;

public class TapC : MonoBehaviour
{
    Transform mNormalMdl;
    Transform mActiveMdl;

    bool tapped;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTapped()
    {
        print("tapped!");
        tapped = !tapped;
    }
}
