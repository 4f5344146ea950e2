/*
 * Encodes the reply to a shop purchase: a result, 16 added objects, 16 item-horse entries, one
 * decreased object, the menu id, user and total stock counts, and 16 horse records. The
 * constructor creates every array element up front because ToArray and FromBR both call straight
 * into each element. FromBR overwrites those instances in place.
 */
using System.IO;
namespace _NetTask
{
	public class ShoppingBuyRepPacket : PacketBase
	{
		public const int DATA_SIZE = 4258;

		public PacketResult mServerResult = new PacketResult();

		public ObjectData[] mAddObject = new ObjectData[16];

		public ItemHorseData[] mItemHorse = new ItemHorseData[16];

		public ObjectData mDecObject = new ObjectData();

		public uint mShoppingMenuID;

		public uint mUserStock;

		public uint mTotalStock;

		public HorseData[] mHorseData = new HorseData[16];

		/// <summary>
		/// The literal 4258 passed here, and used as the stream capacity in ToArray, equals
		/// DATA_SIZE.
		/// </summary>
		public ShoppingBuyRepPacket() : base(PACKET_ID.PACKET_ID_SHOPPING_BUY_REP, 4258)
		{
			for (int i = 0; i < 16; i++)
			{
				this.mAddObject[i] = new ObjectData();
			}
			for (int j = 0; j < 16; j++)
			{
				this.mItemHorse[j] = new ItemHorseData();
			}
			for (int k = 0; k < 16; k++)
			{
				this.mHorseData[k] = new HorseData();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(4258);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mAddObject[i].ToArray());
			}
			for (int j = 0; j < 16; j++)
			{
				binaryWriter.Write(this.mItemHorse[j].ToArray());
			}
			binaryWriter.Write(this.mDecObject.ToArray());
			// Three 4-byte unsigned values sit between mDecObject and the mHorseData array: menu
			// id, user stock and total stock, 12 bytes in that order.
			binaryWriter.Write(this.mShoppingMenuID);
			binaryWriter.Write(this.mUserStock);
			binaryWriter.Write(this.mTotalStock);
			for (int k = 0; k < 16; k++)
			{
				binaryWriter.Write(this.mHorseData[k].ToArray());
			}
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			for (int i = 0; i < 16; i++)
			{
				this.mAddObject[i].FromBR(br);
			}
			for (int j = 0; j < 16; j++)
			{
				this.mItemHorse[j].FromBR(br);
			}
			this.mDecObject.FromBR(br);
			this.mShoppingMenuID = br.ReadUInt32();
			this.mUserStock = br.ReadUInt32();
			this.mTotalStock = br.ReadUInt32();
			for (int k = 0; k < 16; k++)
			{
				this.mHorseData[k].FromBR(br);
			}
		}
	}
}
