/// <summary>
/// Contract for one prize draw's info, with refresh methods and accessors for its draw data and
/// payment objects.
/// </summary>
public interface IGatchaInfo {
	void update();
	void updateNumGatchaTicketText();
	void updateKakuhen();
	_NetTask.GatchaInfo getGatchaInfo();
	_NetTask.GatchaInfo getGatchaAddInfo();
	_NetTask.ObjectData getPayObject();
	_NetTask.ObjectData getPrevPayObject();
}
