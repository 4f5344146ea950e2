// Stands in for DOTween: DG.Tweening.RotateMode, how a rotation tween turns.
// Fast takes the shortest way; FastBeyond360 turns through the given angles; the AxisAdd modes add the
// given angles to the current ones.
namespace DG.Tweening
{
	public enum RotateMode
	{
		Fast,
		FastBeyond360,
		WorldAxisAdd,
		LocalAxisAdd
	}
}
