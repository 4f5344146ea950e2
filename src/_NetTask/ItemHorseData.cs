/*
 * Pairs a horse's unique ID with an item horse ID in a 12-byte layout. ToArray writes and FromBR
 * reads the same field order, and FromArray wraps a byte array for FromBR.
 */
using System.IO;

namespace _NetTask
{
	public class ItemHorseData
	{
		/// <summary>
		/// 8 + 4 = 12. In ToArray it only sizes the stream's initial capacity.
		/// </summary>
		public const int DATA_SIZE =
			8 + // ulong	mUniqueID;
			4; // uint	mItemHorseID;

		public ulong	mUniqueID = 0;
		public uint		mItemHorseID = 0;

		public ItemHorseData()
		{}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream( DATA_SIZE );
			BinaryWriter bw = new BinaryWriter( ms );

			bw.Write( mUniqueID );
			bw.Write( mItemHorseID );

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
			mItemHorseID = br.ReadUInt32();
		}
	}
}
