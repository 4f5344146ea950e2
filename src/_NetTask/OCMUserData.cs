/*
 * Holds one user entry for a round: round ID, user ID, a 32-byte name, and win and run counts,
 * packed into 48 bytes (4 + 4 + 32 + 4 + 4).
 */
using ConvUtil;

namespace _NetTask
{
	public class OCMUserData
	{
		public OCMUserData()
		{
		}
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(OCMUserData.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mRoundID);
			binaryWriter.Write(this.mUserID);
			binaryWriter.Write(Conv.StringToByte(this.mUserName, OCMUserData.mUserNameLen));
			binaryWriter.Write(this.mWinCount);
			binaryWriter.Write(this.mRunCount);
			return memoryStream.ToArray();
		}
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}
		/// <summary>
		/// Reads in the same order that ToArray writes. On the wire the name sits between the user
		/// ID and the counts, even though it is declared last.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mRoundID = br.ReadUInt32();
			this.mUserID = br.ReadUInt32();
			this.mUserName = Conv.GetString(br, OCMUserData.mUserNameLen);
			this.mWinCount = br.ReadUInt32();
			this.mRunCount = br.ReadUInt32();
		}
		public const int DATA_SIZE = 48;
		public uint mRoundID;
		public uint mUserID;
		public const int mUserNameLen = 32;
		public uint mWinCount;
		public uint mRunCount;
		public string mUserName = string.Empty;
	}
}
