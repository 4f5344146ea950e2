/*
 * Plays a flash effect on the object this script sits on. The object grows with an iTween scale
 * tween while the alpha of its mesh material fades from 1 to 0. The effect runs once through
 * Invoke, or repeats endlessly through InvokeLoop when loop is set at Start. Each fade sends its
 * interpolated values to SetValue or SetValue2, named by string as the iTween onupdate callback.
 */
using UnityEngine;

public class ButtonFlush : MonoBehaviour
{
    public GameObject flashObj;
    public bool loop;
    private float timeLoop;

    void Start()
    {
        // flashObj is replaced with this object before InvokeLoop can run, so every scale tween
        // targets this object whatever was assigned earlier.
        flashObj = gameObject;
        if (loop)
        {
            InvokeLoop();
        }
    }
    public void Invoke()
    {
        // Scale is reset to 1 first so repeated calls start from the same size. The tween then
        // grows x and y to 1.7 over 0.5s after a 0.1s delay.
        flashObj.transform.localScale = new Vector3(1, 1, 1);
        iTween.ScaleTo(flashObj, iTween.Hash("x", 1.7, "y", 1.7, "easetype", "linear", "delay", 0.1f, "time", 0.5f));
        // MonoBehaviour.Invoke, given a method name and a zero delay, schedules FadeOut, which
        // takes alpha from 1 to 0 over 0.5s.
        Invoke("FadeOut", 0);
    }
    private void FadeIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.1f, "onupdate", "SetValue"));
    }

    public void FadeOut()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "SetValue2"));
    }
    public void FadeOut(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "onupdate", "SetValue2"));
    }
    public void FadeIn(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdate", "SetValue"));
    }

    public void InvokeLoop()
    {
        // The looping scale to 1.5 and the looping fade both take 0.6s, so each size cycle matches
        // one fade from opaque to clear.
        iTween.ScaleTo(flashObj, iTween.Hash("x", 1.5, "y", 1.5, "looptype", "loop", "easetype", "linear", "delay", 0f, "time", 0.6f));
        Invoke("FadeOutLoop", 0);
    }
    private void FadeInLoop()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.8f, "time", 0f, "looptype", "loop", "onupdate", "SetValue"));
    }
    private void FadeOutLoop()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.6f, "looptype", "loop", "onupdate", "SetValue2"));
    }

    /// <summary>
    /// Receives each value that ValueTo produces. The color is kept white, so only alpha changes.
    /// </summary>
    private void SetValue(float alpha)
    {
        gameObject.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, alpha);
    }
    private void SetValue2(float alpha)
    {
        gameObject.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, alpha);
    }

    void Update()
    {

    }
}
