using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonVsDataMode_test : MonoBehaviour {

    public UIButton buttonVsDataMode_ = null;

    // Use this for initialization
    void Start()
    {
        buttonVsDataMode_.SetValueChangedDelegate (OnClickVsDataModeButton);
    }
    
    void OnClickVsDataModeButton (IUIObject obj) {
        GameContext.loadSceneAdditive(GameContext.Scene.VsHorseEntry);
    }

    // Update is called once per frame
    void Update () {
    
    }
}
