/*
 * Holds one parameter change as a parameter type, a change amount and a current amount in a
 * 12-byte layout. ToArray and FromBR use the same field order, and FromArray wraps a byte array
 * for FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class HorseChangeData
	{
		public const int DATA_SIZE =
			4 + // HORSE_PARAMTYPE mParamType;
			4 + // int		mChangeAmount;
			4;	// int		mCurrentAmount;


		public HORSE_PARAMTYPE	mParamType;
		public int				mChangeAmount = 0;
		public int				mCurrentAmount = 0;

		public HorseChangeData()
		{}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream( DATA_SIZE );
			BinaryWriter bw = new BinaryWriter( ms );

			// The enum is cast to int so it is written as four bytes, matching the ReadInt32 in
			// FromBR.
			bw.Write((int)mParamType);
			bw.Write(mChangeAmount);
			bw.Write(mCurrentAmount);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using( BinaryReader br = new BinaryReader( new MemoryStream( data ) ) )
			{
				FromBR( br );
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			mParamType = (HORSE_PARAMTYPE)br.ReadInt32();
			mChangeAmount = br.ReadInt32();
			mCurrentAmount = br.ReadInt32();
		}
	}
}
