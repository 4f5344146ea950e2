/*
 * Builds and parses the request and reply for datamatch settings. The request carries a user ID.
 * The reply is a long, flat list of fields: a result block, an ID, four 8-byte date values, limit
 * and ratio values of mixed width, a fixed-length rank string, a 2-byte object ID and two counts.
 * ToArray and FromBR walk this list in the same order. BinaryWriter adds no padding, so each field
 * starts right after the one before it. The group and reward arrays are not written or read here;
 * only their counts are.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
	/// <summary>DataMatch設定情報取得要求</summary>
	public  class  GetDatamatchSettingReqPacket : PacketBase
	{
		public const int    DATA_SIZE       = 28;
		public uint mUserID;

		/// <summary>
		/// The request passes its packet ID and size to the base constructor.
		/// </summary>
		public GetDatamatchSettingReqPacket() : base( (int)PACKET_ID.PACKET_ID_GET_DATAMATCH_SETTING_REQ, DATA_SIZE ) { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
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
			mUserID	            = br.ReadUInt32();
		}
    }

	/// <summary>DataMatch設定情報取得要答</summary>
	public  class  GetDatamatchSettingRepPacket : PacketBase
	{
		/// <summary>
		/// Used only as the initial capacity in ToArray.
		/// </summary>
		public const int    DATA_SIZE               = 297;
        public PacketResult mServerResult           = new PacketResult();
		public uint         mDMatchID;
		public ulong        mDateFrom;
		public ulong        mDateTwrd;
		public ulong        mPublishFrom;	//発表日時始
		public ulong        mPublishTwrd;	//発表日時終
		/// <summary>
		/// One byte, which ends the run of 8-byte date values.
		/// </summary>
		public byte         mHorsePowLowerLimit; //馬力下限値
		/// <summary>
		/// Five bytes, written and read by index from 0 to 4.
		/// </summary>
		public byte[]       mAtNum      = new byte[5];   //作戦
		/// <summary>
		/// The existing comment's 0 and 1 are the values this byte is compared against elsewhere;
		/// nothing here checks the value.
		/// </summary>
		public byte         mBonusPointType;//ボーナスポイント種別		0：一線級影　1：名物影
		public uint         mBonusPointRatio;//ボーナスポイント比率
		public byte         mItemUseLimit;//アイテム使用上限
		public byte         mQualifyingResetLimit;//予選再試行回数
		public byte         mRestorationResetLimit;//復活戦再試行回数
		public byte         mResetCountLimit;//再試行回数の上限値

		/// <summary>
		/// A 4-byte value that comes directly after the four 1-byte limit fields.
		/// </summary>
		public uint         mResetDeckNeedCP;//deckの再試行にかかるCP

		public uint         mYellMedalLimit;//応援上限回数	該当時は0
		public uint         mYellSingleLimit;//1つあたりの応援文字上限数	該当時は0
		public uint         mYellFrameLimit;//枠1つあたりの応援文字上限数		該当時は0
		public uint         mYellSingleRatio;//応援単価倍率
		public uint         mYellFrameRatio;//応援枠倍率
		/// <summary>
		/// Length argument for both the write and the read of mYellTargetRank. Changing it on one
		/// side only shifts every later field.
		/// </summary>
		public const int    mYellTargetRankLen       = 33;
		public string       mYellTargetRank          = string.Empty;	//応援できる順位(始めは1固定)
		public uint         mYellTimeLimit;     //応援できる時間
		/// <summary>
		/// A 2-byte value, the only ushort in the packet, read with ReadUInt16.
		/// </summary>
		public ushort       mYellObjectID;
		public uint         mGroupLen;
		public uint         mRewardLen;
		/// <summary>
		/// One null slot each. These arrays are outside ToArray and FromBR; only mGroupLen and
		/// mRewardLen travel.
		/// </summary>
		public DMatchGroup[] mGroup     = new DMatchGroup[ 1 ];
		public DMatchReward[] mReward   = new DMatchReward[ 1 ];
		
		/// <summary>
		/// Leaves the arrays with null slots, which these methods never read.
		/// </summary>
		public GetDatamatchSettingRepPacket() { }
		
		public override byte[] ToArray()
		{
			System.IO.MemoryStream  _ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter  _bw = new System.IO.BinaryWriter( _ms );
			
			_bw.Write(base.ToArray());
			
			_bw.Write(mServerResult.ToArray());
			_bw.Write(mDMatchID);
			_bw.Write(mDateFrom);
			_bw.Write(mDateTwrd);
			_bw.Write(mPublishFrom);
			_bw.Write(mPublishTwrd);
			// After the four 8-byte dates, a single byte leads into the five strategy bytes.
			_bw.Write(mHorsePowLowerLimit);
			
			for ( int i=0; i<5; i++ )
			{
				_bw.Write(mAtNum[i]);
			}
			
			// The 1-byte type is followed directly by a 4-byte ratio, which therefore starts one
			// byte later with no alignment.
			_bw.Write(mBonusPointType);
			_bw.Write(mBonusPointRatio);
			// Four 1-byte limits in a row: item use, qualifying, restoration and the overall cap.
			_bw.Write(mItemUseLimit);
			_bw.Write(mQualifyingResetLimit);
			_bw.Write(mRestorationResetLimit);
			_bw.Write(mResetCountLimit);
            _bw.Write(mResetDeckNeedCP);
			
			// Five 4-byte yell values: three limits, then two ratios.
			_bw.Write(mYellMedalLimit);
			_bw.Write(mYellSingleLimit);
			_bw.Write(mYellFrameLimit);
			_bw.Write(mYellSingleRatio);
			_bw.Write(mYellFrameRatio);
			// The rank string sits between the yell ratios and the time limit.
			_bw.Write(ConvUtil.Conv.StringToByte(mYellTargetRank, mYellTargetRankLen));
			_bw.Write(mYellTimeLimit);
			_bw.Write(mYellObjectID);
			// The two counts close the body, groups before rewards.
			_bw.Write(mGroupLen);
			_bw.Write(mRewardLen);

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
			mServerResult.FromBR(br);
			mDMatchID	            = br.ReadUInt32();
			mDateFrom               = br.ReadUInt64();
			mDateTwrd               = br.ReadUInt64();
			mPublishFrom            = br.ReadUInt64();
			mPublishTwrd            = br.ReadUInt64();
			mHorsePowLowerLimit     = br.ReadByte();
			
			for ( int i=0; i<5; i++ )
			{
				mAtNum[i]	    = br.ReadByte();
			}
			
			mBonusPointType         = br.ReadByte();
			mBonusPointRatio        = br.ReadUInt32();
			mItemUseLimit           = br.ReadByte();
			mQualifyingResetLimit   = br.ReadByte();
			mRestorationResetLimit  = br.ReadByte();
			mResetCountLimit        = br.ReadByte();
			mResetDeckNeedCP        = br.ReadUInt32();
			// Read in the same order as the writes, from the medal limit to the frame ratio.
			mYellMedalLimit	        = br.ReadUInt32();
			mYellSingleLimit        = br.ReadUInt32();
			mYellFrameLimit         = br.ReadUInt32();
			mYellSingleRatio        = br.ReadUInt32();
			mYellFrameRatio         = br.ReadUInt32();
			// Reads with the same length constant used by the write.
			mYellTargetRank         = ConvUtil.Conv.GetString(br, mYellTargetRankLen);
			mYellTimeLimit          = br.ReadUInt32();
			mYellObjectID           = br.ReadUInt16();
			mGroupLen               = br.ReadUInt32();
			mRewardLen              = br.ReadUInt32();
		}
	}
}
