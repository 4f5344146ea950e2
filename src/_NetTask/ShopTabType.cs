namespace _NetTask {
	// ショップを開くときのパネル (GameContext.MessageID.Param0 で渡す番号)。
	// メインメニューの AT ショップボタンと同じ番号
	public enum ShopTabType
	{
		PRESENT_ITEM_ACTION_POINT = 2,	// AT 回復アイテム
	}
}
