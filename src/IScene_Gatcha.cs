/// <summary>
/// Hooks a prize-draw screen offers: button handlers taking an IGatchaInfo, end-of-sequence
/// callbacks, point and medal refreshes, ticket counts by type, and moves to the depot, horse
/// selling and the medal shop.
/// </summary>
public interface IScene_Gatcha {
	void OnClickGatchaListButton(IGatchaInfo info);
	void OnClickGatchaAddedButton(IGatchaInfo info);
	void OnClickGatchaButton(IGatchaInfo info);
	void endSeqGatcha(IGatchaInfo info, _NetTask.DrawGatchaRepPacket result);
	void endSeqList();
	void scrollToPointMenu();
	void updateGathaPoint();
	int NumSRAHorses { get; set; }
	uint getNumGatchaTicket(ushort type);
	bool canMoveToDepot();
	void toDepot();
	void updateNumMedals();
	void moveToSellHorse();
	void moveToMedalShop();
}
