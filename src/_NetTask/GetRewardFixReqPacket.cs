/*
 * Builds and parses a reward request that carries only a user ID after the base header, written
 * and read as 4 bytes.
 */
using System.IO;

namespace _NetTask
{
	/// <summary>報酬確定要求</summary>
	public class GetRewardFixReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 28;
		public uint         mUserID;

		/// <summary>
		/// Passes its packet ID and size to the base constructor.
		/// </summary>
		public GetRewardFixReqPacket() : base((int)PACKET_ID.PACKET_ID_GET_REWARD_FIX_REQ, DATA_SIZE) { }

		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter(_ms);
			
			_bw.Write(base.ToArray());

			_bw.Write(mUserID);
			
			return _ms.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using(System.IO.BinaryReader _br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(_br);
			}
		}

		public override void FromBR(System.IO.BinaryReader br)
		{
			base.FromBR(br);
			mUserID = br.ReadUInt32();
		}
	}
}
