/*
 * Writes and reads a shop purchase request: the base packet bytes, then mUserID and
 * mShoppingMenuID as two 4-byte unsigned values.
 */
using System.IO;
namespace _NetTask
{
	public class ShoppingBuyReqPacket : PacketBase
	{
		public const int DATA_SIZE = 32;

		public uint mUserID;

		public uint mShoppingMenuID;

		/// <summary>
		/// Passes the literal 32, the same value as DATA_SIZE, which ToArray also uses as the
		/// stream capacity.
		/// </summary>
		public ShoppingBuyReqPacket() : base(PACKET_ID.PACKET_ID_SHOPPING_BUY_REQ, 32)
		{
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(32);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(this.mShoppingMenuID);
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
			this.mUserID = br.ReadUInt32();
			this.mShoppingMenuID = br.ReadUInt32();
		}
	}
}
