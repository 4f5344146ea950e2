/*
 * Sends a purchase-verification request carrying a user ID, a signature string and a JSON string,
 * each in a fixed-length slot. Both strings are read back using the same length constants used to
 * write them.
 */
using System.IO;

using ConvUtil;

namespace _NetTask
{
	public class VerifyIABReqPacket : PacketBase
	{
		/// <summary>
		/// 2048 and 512 are the JSON and signature slot lengths declared below, and 28 matches the
		/// single-uint requests such as HeartBeatReqPacket.
		/// </summary>
		public const int	DATA_SIZE	= 2048+512+28;
		
		public uint			mUserID;									// ユーザーID
		public const int	mSignatureLen		= 512;
		public const int	mJsonLen			= 2048;
		public string		mSignature		= string.Empty;				// Signature(Google Play用)
		public string		mJson			= string.Empty;				// JSON(Google Play用)
		
		public VerifyIABReqPacket() : base(PACKET_ID.PACKET_ID_VERIFY_IAB_REQ, DATA_SIZE)
		{
		}
		
		public override byte[] ToArray()
		{
			using(MemoryStream ms = new MemoryStream(DATA_SIZE)) {
				BinaryWriter bw = new BinaryWriter(ms);
				
				bw.Write(base.ToArray());
				bw.Write(mUserID);
				
				bw.Write(Conv.StringToByte(mSignature, mSignatureLen));
				// The signature comes before the JSON on the wire, and FromBR keeps that order.
				// Swapping one side alone would read each string from the other's bytes.
				bw.Write(Conv.StringToByte(mJson, mJsonLen));
				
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
			
			mSignature = Conv.GetString(br, mSignatureLen);
			mJson = Conv.GetString(br, mJsonLen);
		}
	}
}
