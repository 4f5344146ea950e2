/*
 * Base behaviour for full-screen info lists. Start hides the 3D view and the common menu and locks
 * the camera. OnClose reverses those steps and releases the dialog and network task that
 * subclasses may hold. A subclass that overrides Start must call the base version so dialog_ and
 * task_ start cleared and the close sound is assigned.
 */
using UnityEngine;



public class InfoListBase : MonoBehaviour
{
	public UIButton closeButton_;
	public UIScrollList scroll_;
	protected GameObject dialog_;
	protected _NetTask.TaskBase task_;

	////////////////////////////////////////////////////////////////////////////
    //==========================================================================
    //== Unity ==
    //==========================================================================
    public virtual void Start()
    {
        //	3Dモデル消す
		MainMenuCamera.Visible3D(false);
		MainMenuCamera.LockCamera(true);
		Scene_CommonMenu.SetVisible(false);
        
		this.dialog_ = null;
        this.task_ = null;

		// SE
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource audioForClose = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		this.closeButton_.soundOnClick = audioForClose;
    }
    //==========================================================================
    //== protected Method ==
	protected void OnClose()
	{
		// Reverses each step of Start, so every list that opened must reach OnClose to restore the
		// main menu.
		MainMenuCamera.Visible3D(true);
		MainMenuCamera.LockCamera(false);
		Scene_CommonMenu.SetVisible(true);

		ObjectUtil.destroyGameObject(ref this.dialog_);

		if (this.task_ != null)
		{
			// The task is terminated and then cleared, so a second OnClose does not terminate it
			// again.
			this.task_.Term();
			this.task_ = null;
		}
	}
	
	////////////////////////////////////////////////////////////////////////////
	
	public virtual void OnDropEntry()
	{
	}
}
