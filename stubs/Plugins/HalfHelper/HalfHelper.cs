// Stands in for the half-precision helper library: System.HalfHelper, floats packed into the 16 bits of an
// IEEE half for sending, and back.
namespace System
{
	public static class HalfHelper
	{
		public static short SingleToShort(float value)
		{
			return BitConverter.HalfToInt16Bits((Half)value);
		}

		public static float ShortToSingle(short value)
		{
			return (float)BitConverter.Int16BitsToHalf(value);
		}
	}
}
