/*
 * Rarity of an item horse, as HorseData.mItemRarity holds it: 0 for the player's own horses,
 * then from common up to SLE+. The order is the rank, so rarities compare with < and >.
 */
public enum Rarity
{
	None,
	C,
	UC,
	R,
	SR,
	LE,
	LEplus,
	SLE,
	SLEplus,
}
