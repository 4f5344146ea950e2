using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// Serializes one comeback setting to a fixed 2195-byte record and back. ToArray and FromBR
	/// walk the same sequence of numbers and fixed-length strings, so the two must change together;
	/// the field declarations below are grouped differently from that wire order. FromArray wraps a
	/// byte array in a reader and hands it to FromBR, which other parsers can also call directly on
	/// a shared reader.
	/// </summary>
	public class ComebackSetting
	{
		public ComebackSetting()
		{
		}
		public virtual byte[] ToArray()
		{
			// The capacity is only a hint: the stream grows if more is written, and ToArray
			// returns just the bytes written.
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(ComebackSetting.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mComebackID);
			binaryWriter.Write(Conv.StringToByte(this.mComebackTitle, ComebackSetting.mComebackTitleLen));
			binaryWriter.Write(this.mDateFrom);
			binaryWriter.Write(this.mDateTwrd);
			binaryWriter.Write(this.mNoLoginDays);
			binaryWriter.Write(Conv.StringToByte(this.mMessageSubject, ComebackSetting.mMessageSubjectLen));
			binaryWriter.Write(Conv.StringToByte(this.mMessageBody, ComebackSetting.mMessageBodyLen));
			binaryWriter.Write(Conv.StringToByte(this.mBoxText, ComebackSetting.mBoxTextLen));
			binaryWriter.Write(this.mMatchRewardLimit);
			binaryWriter.Write(Conv.StringToByte(this.mMatchRewardText, ComebackSetting.mMatchRewardTextLen));
			binaryWriter.Write(Conv.StringToByte(this.mMatchSpecialRewardText, ComebackSetting.mMatchSpecialRewardTextLen));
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
		/// Consumes bytes in place from the caller's reader, so when this returns the reader sits
		/// on the first byte after this record.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mComebackID = br.ReadUInt32();
			this.mComebackTitle = Conv.GetString(br, ComebackSetting.mComebackTitleLen);
			this.mDateFrom = br.ReadUInt64();
			this.mDateTwrd = br.ReadUInt64();
			this.mNoLoginDays = br.ReadUInt32();
			this.mMessageSubject = Conv.GetString(br, ComebackSetting.mMessageSubjectLen);
			this.mMessageBody = Conv.GetString(br, ComebackSetting.mMessageBodyLen);
			this.mBoxText = Conv.GetString(br, ComebackSetting.mBoxTextLen);
			this.mMatchRewardLimit = br.ReadUInt32();
			this.mMatchRewardText = Conv.GetString(br, ComebackSetting.mMatchRewardTextLen);
			this.mMatchSpecialRewardText = Conv.GetString(br, ComebackSetting.mMatchSpecialRewardTextLen);
		}
		/// <summary>
		/// 2195 = 4 + 65 + 8 + 8 + 4 + 65 + 501 + 512 + 4 + 512 + 512, taking each string at its
		/// declared length.
		/// </summary>
		public const int DATA_SIZE = 2195;
		public uint mComebackID;
		public const int mComebackTitleLen = 65;
		public ulong mDateFrom;
		public ulong mDateTwrd;
		public uint mNoLoginDays;
		public const int mMessageSubjectLen = 65;
		public const int mMessageBodyLen = 501;
		public const int mBoxTextLen = 512;
		public uint mMatchRewardLimit;
		public const int mMatchRewardTextLen = 512;
		public const int mMatchSpecialRewardTextLen = 512;
		public string mComebackTitle = string.Empty;
		public string mMessageSubject = string.Empty;
		public string mMessageBody = string.Empty;
		public string mBoxText = string.Empty;
		public string mMatchRewardText = string.Empty;
		public string mMatchSpecialRewardText = string.Empty;
	}
}
