/*
 * Values of the horse's byte fields that the screens compare against. HEREDITY_TYPE is
 * HorseData.mHeredityType, which parent a foal takes after: BOTH (0) shows nothing, SIRE the
 * father, DAM the mother.
 */
public class UmaData
{
	public enum HEREDITY_TYPE : byte
	{
		BOTH,
		SIRE,
		DAM,
	}
}
