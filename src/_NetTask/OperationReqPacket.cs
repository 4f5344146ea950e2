/*
 * Sends a generic operation command made of a user ID, an operation code, one fixed-length string
 * and 128 integers. DATA_SIZE 2592 equals the 32 of the two-field requests, plus 2048 for the
 * string, plus 128 x 4 for the integers.
 */
using System.IO;

using ConvUtil;

namespace _NetTask
{
	public class OperationReqPacket : PacketBase
	{
		public const int	DATA_SIZE	= 2592;

		public uint					mUserID;						// ユーザーID
		public OPERATION_CODE		mOperationCode;					// 操作用の固有配列型
		public const int			mStrValLen	= 2048;
		public string				mStrVal		= string.Empty;
		public int[]				mIntVal		= new int[128];

		public OperationReqPacket() : base(PACKET_ID.PACKET_ID_OPERATION_REQ, DATA_SIZE)
		{
		}

		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(base.ToArray());
				bw.Write(mUserID);
				bw.Write((int)mOperationCode);

				// The string's wire size is fixed by mStrValLen, and GetString below receives the
				// same constant, so writer and reader stay aligned only while they share it.
				bw.Write(Conv.StringToByte(mStrVal, mStrValLen));

				// Always writes 128 values. If mIntVal has been replaced by a shorter array, this
				// throws IndexOutOfRangeException.
				for(int i = 0;i < 128;i++) {
					bw.Write(mIntVal[i]);
				}

				return ms.ToArray();
			}
		}

		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data))) {
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mUserID = br.ReadUInt32();
			mOperationCode = (OPERATION_CODE)br.ReadInt32();

			mStrVal = Conv.GetString(br, mStrValLen);

			for(int i = 0;i < 128;i++) {
				mIntVal[i] = br.ReadInt32();
			}
		}
	}
}
