/*
 * Runs a one-shot helping-hand reward claim as a small state machine held in Util.Mode, with
 * MODE_x_Init, Proc and Term methods paired to each MODE value. Start moves from WAIT to
 * SEND_PACKET. Its Init builds the request, and its Proc pumps the network task until it ends,
 * then shows either a reward dialog or an error dialog. SUCCESS and CANCEL wait until the dialog
 * is closed through Result_OnClick. Their Term methods set isEnd, after which Update tells the
 * FacilityUI that the script is done.
 */
using UnityEngine;

public class MapUnitWorshipScript : MonoBehaviour {
	private enum MODE {
		MODE_WAIT,
		MODE_SEND_PACKET,
		MODE_SUCCESS,
		MODE_CANCEL,
	};
	private MapManagerScript mMapManagerScript;
	private bool isEnd;
	private FacilityUI mFacilityUI;
	/// <summary>
	/// This field is static, so every instance shares it. The closing callback destroys the dialog
	/// and sets this to null, which the SUCCESS and CANCEL modes wait for.
	/// </summary>
	static GameObject dialog_ = null;
	public _NetTask.TaskBase task;

	Util.Mode<MapUnitWorshipScript,MODE>	m_st_mode;

	void Awake () {
		m_st_mode = new Util.Mode<MapUnitWorshipScript, MODE> (this);
		m_st_mode.Set (MODE.MODE_WAIT);

		// Hides the map cursor and raises map collision while this script is alive; OnDestroy
		// lowers it again.
		mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript>();
		mMapManagerScript.isCursorDisp ( false );
		mMapManagerScript.isMapCollisionUP ( true );

		isEnd = false;
	}

	void OnDestroy() {
		mMapManagerScript.isMapCollisionUP ( false );

		if (task != null) {
			task.Term ();
			task = null;
		}
	}

	void Start() {
		mFacilityUI = GetComponent<FacilityUI> ();

		m_st_mode.Set (MODE.MODE_SEND_PACKET);
	}

	void Update () {
		m_st_mode.Proc();

		if (isEnd) {
			mFacilityUI.scriptEnd ();
		}
	}




	public void	MODE_WAIT_Init()
	{
	}
	public void	MODE_WAIT_Proc()
	{
	}
	public void	MODE_WAIT_Term()
	{
	}

	public void	MODE_SEND_PACKET_Init()
	{
		_NetTask.ReceiveHelpingHandReqPacket	packet = new _NetTask.ReceiveHelpingHandReqPacket ();
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		task = new _NetTask.TaskBase ( packet );
	}

	public void Result_OnClick(GameObject dialog, int buttonNo)
	{
		if ( dialog_ ) {
			GameObject.Destroy ( dialog_ );
			dialog_ = null;
		}
	}

	public void	MODE_SEND_PACKET_Proc()
	{
		// The task is pumped with Proc each frame until End reports that it has finished.
		if (task.End ()) {
			_NetTask.ReceiveHelpingHandRepPacket	packet = (_NetTask.ReceiveHelpingHandRepPacket)task.GetResult();
			if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				ObjectParam.ObjectInfo info;
				if ( ! GameContext.instance.mObjectParam.TryGetObjectInfo( (_NetTask.OBJECT_TYPE)packet.mObject.mObjectType, out info ) ) {
					// An unknown reward object type ends the claim with no dialog shown.
					m_st_mode.Set (MODE.MODE_CANCEL);
					return;
				}
				GameContext.instance.mCommonDialogDB.setString ( CommonDialog.ParamID.ItemName, info.mName );
				GameContext.instance.mCommonDialogDB.setString ( CommonDialog.ParamID.ItemNum, packet.mReceiveCount );

				string str = GameStatic.instance.getTable(GameStatic.TableID.Text).get ("friend_comm_get");
				str = GameContext.instance.mCommonDialogDB.getText ( str );
				dialog_ = ItemGetDialog.createInstance(str, null, packet.mObject, new ItemGetDialog.OnClickButton ( Result_OnClick ), true, false, -22f, true, ItemGetDialog.BackType.Normal );

				_NetTask.ReceiveHelpingHandReqPacket    req  = (_NetTask.ReceiveHelpingHandReqPacket)task.GetRequest();
				// Applies the reply to the local user data, matched against the original request.
				new _NetTask.DataSyncHelper ( GameContext.instance.mUserData ).Update ( req, packet ); 

				m_st_mode.Set (MODE.MODE_SUCCESS);
			} else {
				dialog_ = CommonDialog.createInstance ( CommonDialog.ID.NotEnoughFlower, new CommonDialog.OnClickButton ( Result_OnClick ), true, -13f );
				m_st_mode.Set (MODE.MODE_CANCEL);
			}
		} else {
			task.Proc();
		}
	}

	public void	MODE_SEND_PACKET_Term()
	{
		task.Term ();
		task = null;
	}

	public void	MODE_SUCCESS_Init()
	{
	}
	public void	MODE_SUCCESS_Proc()
	{
		if ( dialog_ == null ) {
			m_st_mode.Set (MODE.MODE_WAIT);
		}

	}
	public void	MODE_SUCCESS_Term()
	{
		isEnd = true;
	}
	public void	MODE_CANCEL_Init()
	{
	}
	public void	MODE_CANCEL_Proc()
	{
		if (dialog_ == null) {
			m_st_mode.Set (MODE.MODE_WAIT);
		}
	}
	public void	MODE_CANCEL_Term()
	{
		isEnd = true;
	}
}
