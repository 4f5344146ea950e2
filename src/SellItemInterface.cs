/*
 * A screen whose DepotItem entries can be sold: the entries report their sell buttons, and SeqSell
 * reports the end of a sale (the item, or null when it was not sold) and of a bulk horse sale with
 * its result code.
 */
public interface SellItemInterface
{
	void onClickSellButton(DepotItem item);
	void onClickHorseSellButton(DepotItem item, int prevIsCheck);
	void onFinishSell(DepotItem item);
	void onFinishSellHorses(DepotItem[] items, int resultCode);
}
