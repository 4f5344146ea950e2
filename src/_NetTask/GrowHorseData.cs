/*
 * Holds a grow record made of unique ID, completion date and grow point in a fixed 20-byte layout.
 * ToArray writes and FromBR reads the fields in the same order, and FromArray wraps a byte array
 * for FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class GrowHorseData
	{
		/// <summary>
		/// 8 + 8 + 4 = 20. In ToArray this value only sets the stream's initial capacity.
		/// </summary>
		public const int DATA_SIZE =
			8 + // ulong	mUniqueID;
			8 + // ulong	mCompleteDate;
			4; // uint	mGrowPoint;

		public ulong	mUniqueID = 0;
		public ulong	mCompleteDate = 0;
		public uint		mGrowPoint = 0;

		public GrowHorseData()
		{}

		public virtual byte[] ToArray()
		{
			MemoryStream	ms = new MemoryStream( DATA_SIZE );
			BinaryWriter	bw = new BinaryWriter( ms );

			bw.Write( mUniqueID );
			bw.Write( mCompleteDate );
			bw.Write( mGrowPoint );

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
			mUniqueID = br.ReadUInt64();
			mCompleteDate = br.ReadUInt64();
			mGrowPoint = br.ReadUInt32();
		}
	}
}
