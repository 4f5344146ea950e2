/*
 * Assembles a user's full profile record from primitive fields, fixed-length strings and many
 * nested records, and converts it to and from one binary block. ToArray appends each piece's bytes
 * in a fixed sequence, and FromBR reads the same sequence back into the existing nested objects,
 * so both methods must list every member in the same order. The block ends with a run of 4-byte
 * counts for variable-length lists; the lists themselves are neither written nor read here. The
 * constructor must run first, because it creates the entries of the fixed-size arrays that both
 * methods walk.
 */
using ConvUtil;

namespace _NetTask
{
	public class UserData
	{
		/// <summary>
		/// Creates the entries of the four fixed-size arrays. The loop counts 3, 14, 3 and 8 must
		/// match the array sizes below and the loops in ToArray and FromBR.
		/// </summary>
		public UserData()
		{
			for (int i = 0; i < 3; i++)
			{
				this.mDailyLoginData[i] = new DailyLoginData();
			}
			for (int i = 0; i < 14; i++)
			{
				this.mOwnerClassReward[i] = new ObjectData();
			}
			for (int i = 0; i < 3; i++)
			{
				this.mOCMTopUser[i] = new OCMUserData();
			}
			for (int i = 0; i < 8; i++)
			{
				this.mCvCInfo[i] = new CvCInfo();
			}
		}
		public virtual byte[] ToArray()
		{
			// DATA_SIZE only sets the initial capacity; the returned array holds exactly what was
			// written.
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(UserData.DATA_SIZE);
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
			binaryWriter.Write(this.mUserID);
			// Each string is converted with its own Len constant, and FromBR passes the same
			// constant to Conv.GetString; the two must stay equal or every later field shifts.
			binaryWriter.Write(Conv.StringToByte(this.mUserName, UserData.mUserNameLen));
			binaryWriter.Write(Conv.StringToByte(this.mTwitterID, UserData.mTwitterIDLen));
			binaryWriter.Write(Conv.StringToByte(this.mMail, UserData.mMailLen));
			binaryWriter.Write(Conv.StringToByte(this.mInviteCode, UserData.mInviteCodeLen));
			binaryWriter.Write(Conv.StringToByte(this.mUserComment, UserData.mUserCommentLen));
			binaryWriter.Write(this.mTrainingBoost);
			binaryWriter.Write(this.mJockeyLevel);
			// Nested records are written through their own ToArray. BinaryWriter.Write(byte[])
			// adds no length prefix, so the reader relies on each record having a known size.
			binaryWriter.Write(this.mGamePoint.ToArray());
			binaryWriter.Write(this.mPlayData.ToArray());
			binaryWriter.Write(this.mLastRaceResult.ToArray());
			// These loop counts must equal the array sizes: an array shorter than the loop throws,
			// and a null entry throws NullReferenceException.
			for (int i = 0; i < 3; i++)
			{
				binaryWriter.Write(this.mDailyLoginData[i].ToArray());
			}
			binaryWriter.Write(this.mInviteData.ToArray());
			binaryWriter.Write(this.mPresentBoxNum);
			binaryWriter.Write(this.mEventSchedule.ToArray());
			binaryWriter.Write(this.mGrowParam.ToArray());
			binaryWriter.Write(this.mBravoInfo.ToArray());
			binaryWriter.Write(Conv.StringToByte(this.mReviewCode, UserData.mReviewCodeLen));
			for (int i = 0; i < 14; i++)
			{
				binaryWriter.Write(this.mOwnerClassReward[i].ToArray());
			}
			for (int i = 0; i < 3; i++)
			{
				binaryWriter.Write(this.mOCMTopUser[i].ToArray());
			}
			binaryWriter.Write(Conv.StringToByte(this.mAppLinkURL, UserData.mAppLinkURLLen));
			binaryWriter.Write(this.mVsBusInfo.ToArray());
			binaryWriter.Write(this.mVsBonusInfo.ToArray());
			binaryWriter.Write(Conv.StringToByte(this.mNetKeibaURL, UserData.mNetKeibaURLLen));
			binaryWriter.Write(this.mTimeBonusInfo.ToArray());
			binaryWriter.Write(this.mWRInfo.ToArray());
			binaryWriter.Write(this.mWREntry.ToArray());
			binaryWriter.Write(Conv.StringToByte(this.mGuideURL, UserData.mGuideURLLen));
			binaryWriter.Write(this.mMiniGameInfo.ToArray());
			binaryWriter.Write(this.mFoodRelianceBonus);
			binaryWriter.Write(this.mClubInfo.ToArray());
			// The enum is cast to int so it takes four bytes, matching the ReadInt32 in FromBR.
			binaryWriter.Write((int)this.mClubRoll);
			for (int i = 0; i < 8; i++)
			{
				binaryWriter.Write(this.mCvCInfo[i].ToArray());
			}
			binaryWriter.Write(this.mClubLeagueRewardInfo.ToArray());
			binaryWriter.Write(this.mDatamatchAvailable);
			binaryWriter.Write(this.mIsComeback);
			// Only the counts of the variable-length lists are written; none of the list contents,
			// such as mInventories, are serialized by this method.
			binaryWriter.Write(this.mInventoriesLen);
			binaryWriter.Write(this.mFacilitiesLen);
			binaryWriter.Write(this.mHorseDataLen);
			binaryWriter.Write(this.mItemHorseLen);
			binaryWriter.Write(this.mFriendDataLen);
			binaryWriter.Write(this.mMessageHeadersLen);
			binaryWriter.Write(this.mShoppingInfoLen);
			binaryWriter.Write(this.mShoppingMenuLen);
			binaryWriter.Write(this.mGatchaInfoLen);
			binaryWriter.Write(this.mGatchaObjMenuLen);
			binaryWriter.Write(this.mGatchaHorseMenuLen);
			binaryWriter.Write(this.mGatchaOmakeMenuLen);
			binaryWriter.Write(this.mTrainingBoostDataLen);
			binaryWriter.Write(this.mHelpingHandLen);
			binaryWriter.Write(this.mQuestDataLen);
			binaryWriter.Write(this.mRecvBravoDataLen);
			binaryWriter.Write(this.mAdvertiseInfoLen);
			binaryWriter.Write(this.mGrowHorseDataLen);
			binaryWriter.Write(this.mPassportInfoLen);
			binaryWriter.Write(this.mPassportItemLen);
			binaryWriter.Write(this.mPassportScheduleLen);
			binaryWriter.Write(this.mUserPassportInfoLen);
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
		/// Reads into the existing objects and arrays in place, so a reused UserData is overwritten
		/// field by field. If the data runs short, BinaryReader throws EndOfStreamException, and
		/// the fields read before that point keep their new values.
		/// </summary>
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			this.mUserID = br.ReadUInt32();
			this.mUserName = Conv.GetString(br, UserData.mUserNameLen);
			this.mTwitterID = Conv.GetString(br, UserData.mTwitterIDLen);
			this.mMail = Conv.GetString(br, UserData.mMailLen);
			this.mInviteCode = Conv.GetString(br, UserData.mInviteCodeLen);
			this.mUserComment = Conv.GetString(br, UserData.mUserCommentLen);
			this.mTrainingBoost = br.ReadUInt32();
			this.mJockeyLevel = br.ReadUInt32();
			// Each nested object advances the shared reader past its own bytes, so any change to a
			// nested record's size shifts every field after it.
			this.mGamePoint.FromBR(br);
			this.mPlayData.FromBR(br);
			this.mLastRaceResult.FromBR(br);
			for (int i = 0; i < 3; i++)
			{
				this.mDailyLoginData[i].FromBR(br);
			}
			this.mInviteData.FromBR(br);
			this.mPresentBoxNum = br.ReadUInt32();
			this.mEventSchedule.FromBR(br);
			this.mGrowParam.FromBR(br);
			this.mBravoInfo.FromBR(br);
			this.mReviewCode = Conv.GetString(br, UserData.mReviewCodeLen);
			for (int i = 0; i < 14; i++)
			{
				this.mOwnerClassReward[i].FromBR(br);
			}
			for (int i = 0; i < 3; i++)
			{
				this.mOCMTopUser[i].FromBR(br);
			}
			this.mAppLinkURL = Conv.GetString(br, UserData.mAppLinkURLLen);
			this.mVsBusInfo.FromBR(br);
			this.mVsBonusInfo.FromBR(br);
			this.mNetKeibaURL = Conv.GetString(br, UserData.mNetKeibaURLLen);
			this.mTimeBonusInfo.FromBR(br);
			this.mWRInfo.FromBR(br);
			this.mWREntry.FromBR(br);
			this.mGuideURL = Conv.GetString(br, UserData.mGuideURLLen);
			// mMiniGameInfo reads one ObjectData through its own FromBR.
			this.mMiniGameInfo.FromBR(br);
			this.mFoodRelianceBonus = br.ReadUInt32();
			this.mClubInfo.FromBR(br);
			// The cast accepts any 32-bit value, including ones that are not named members of
			// CLUB_ROLL.
			this.mClubRoll = (CLUB_ROLL)br.ReadInt32();
			for (int i = 0; i < 8; i++)
			{
				this.mCvCInfo[i].FromBR(br);
			}
			this.mClubLeagueRewardInfo.FromBR(br);
			// These two fields take one byte each, unlike the 4-byte counts that follow.
			this.mDatamatchAvailable = br.ReadByte();
			this.mIsComeback = br.ReadByte();
			// The counts are stored as read; nothing here resizes or fills the matching arrays,
			// such as mInventories.
			this.mInventoriesLen = br.ReadUInt32();
			this.mFacilitiesLen = br.ReadUInt32();
			this.mHorseDataLen = br.ReadUInt32();
			this.mItemHorseLen = br.ReadUInt32();
			this.mFriendDataLen = br.ReadUInt32();
			this.mMessageHeadersLen = br.ReadUInt32();
			this.mShoppingInfoLen = br.ReadUInt32();
			this.mShoppingMenuLen = br.ReadUInt32();
			this.mGatchaInfoLen = br.ReadUInt32();
			this.mGatchaObjMenuLen = br.ReadUInt32();
			this.mGatchaHorseMenuLen = br.ReadUInt32();
			this.mGatchaOmakeMenuLen = br.ReadUInt32();
			this.mTrainingBoostDataLen = br.ReadUInt32();
			this.mHelpingHandLen = br.ReadUInt32();
			this.mQuestDataLen = br.ReadUInt32();
			this.mRecvBravoDataLen = br.ReadUInt32();
			this.mAdvertiseInfoLen = br.ReadUInt32();
			this.mGrowHorseDataLen = br.ReadUInt32();
			this.mPassportInfoLen = br.ReadUInt32();
			this.mPassportItemLen = br.ReadUInt32();
			this.mPassportScheduleLen = br.ReadUInt32();
			this.mUserPassportInfoLen = br.ReadUInt32();
		}
		/// <summary>
		/// The initial buffer capacity for ToArray; the length actually written comes from the
		/// members themselves.
		/// </summary>
		public const int DATA_SIZE = 15704;
		public uint mUserID;
		public const int mUserNameLen = 32;
		public const int mTwitterIDLen = 32;
		public const int mMailLen = 60;
		public const int mInviteCodeLen = 16;
		public const int mUserCommentLen = 300;
		public uint mTrainingBoost;
		public uint mJockeyLevel;
		public uint mPresentBoxNum;
		public const int mReviewCodeLen = 48;
		public const int mAppLinkURLLen = 128;
		public const int mNetKeibaURLLen = 128;
		public const int mGuideURLLen = 128;
		public uint mFoodRelianceBonus;
		public CLUB_ROLL mClubRoll;
		/// <summary>
		/// Stored as bytes rather than bool, so any value from 0 to 255 round-trips unchanged.
		/// </summary>
		public byte mDatamatchAvailable;
		public byte mIsComeback;
		/// <summary>
		/// Each count in this block pairs with the similarly named array declared below, in the
		/// same order.
		/// </summary>
		public uint mInventoriesLen;
		public uint mFacilitiesLen;
		public uint mHorseDataLen;
		public uint mItemHorseLen;
		public uint mFriendDataLen;
		public uint mMessageHeadersLen;
		public uint mShoppingInfoLen;
		public uint mShoppingMenuLen;
		public uint mGatchaInfoLen;
		public uint mGatchaObjMenuLen;
		public uint mGatchaHorseMenuLen;
		public uint mGatchaOmakeMenuLen;
		public uint mTrainingBoostDataLen;
		public uint mHelpingHandLen;
		public uint mQuestDataLen;
		public uint mRecvBravoDataLen;
		public uint mAdvertiseInfoLen;
		public uint mGrowHorseDataLen;
		public uint mPassportInfoLen;
		public uint mPassportItemLen;
		public uint mPassportScheduleLen;
		public uint mUserPassportInfoLen;
		public string mUserName = string.Empty;
		public string mTwitterID = string.Empty;
		public string mMail = string.Empty;
		public string mInviteCode = string.Empty;
		public string mUserComment = string.Empty;
		public GamePoint mGamePoint = new GamePoint();
		public PlayData mPlayData = new PlayData();
		public LastRaceResult mLastRaceResult = new LastRaceResult();
		/// <summary>
		/// A fixed-size array: its entries are created in the constructor and serialized element by
		/// element.
		/// </summary>
		public DailyLoginData[] mDailyLoginData = new DailyLoginData[3];
		public InviteData mInviteData = new InviteData();
		public EventSchedule mEventSchedule = new EventSchedule();
		public GrowParam mGrowParam = new GrowParam();
		public BravoInfo mBravoInfo = new BravoInfo();
		public string mReviewCode = string.Empty;
		public ObjectData[] mOwnerClassReward = new ObjectData[14];
		public OCMUserData[] mOCMTopUser = new OCMUserData[3];
		public string mAppLinkURL = string.Empty;
		public VsBusInfo mVsBusInfo = new VsBusInfo();
		public VsBonusInfo mVsBonusInfo = new VsBonusInfo();
		public string mNetKeibaURL = string.Empty;
		public TimeBonusInfo mTimeBonusInfo = new TimeBonusInfo();
		public WRInfo mWRInfo = new WRInfo();
		public WREntryData mWREntry = new WREntryData();
		public string mGuideURL = string.Empty;
		public MiniGameInfo mMiniGameInfo = new MiniGameInfo();
		public ClubInfo mClubInfo = new ClubInfo();
		public CvCInfo[] mCvCInfo = new CvCInfo[8];
		public ClubLegueRewardInfo mClubLeagueRewardInfo = new ClubLegueRewardInfo();
		/// <summary>
		/// Placeholder arrays of length ARRAY_LENGTH.VLA (1) for the variable-length lists whose
		/// counts are kept above. The constructor leaves each single slot null, and ToArray and
		/// FromBR never touch these arrays.
		/// </summary>
		public ObjectData[] mInventories = new ObjectData[1];
		public FacilityData[] mFacilities = new FacilityData[1];
		public HorseData[] mHorseData = new HorseData[1];
		public ItemHorseData[] mItemHorse = new ItemHorseData[1];
		public FriendData[] mFriendData = new FriendData[1];
		public MessageHeader[] mMessageHeaders = new MessageHeader[1];
		public ShoppingInfo[] mShoppingInfo = new ShoppingInfo[1];
		public ShoppingMenu[] mShoppingMenu = new ShoppingMenu[1];
		public GatchaInfo[] mGatchaInfo = new GatchaInfo[1];
		public GatchaObjMenu[] mGatchaObjMenu = new GatchaObjMenu[1];
		public GatchaHorseMenu[] mGatchaHorseMenu = new GatchaHorseMenu[1];
		/// <summary>
		/// Declared with the same element type as mGatchaObjMenu.
		/// </summary>
		public GatchaObjMenu[] mGatchaOmakeMenu = new GatchaObjMenu[1];
		public TrainingBoostData[] mTrainingBoostData = new TrainingBoostData[1];
		public HelpingHand[] mHelpingHand = new HelpingHand[1];
		public QuestData[] mQuestData = new QuestData[1];
		public BravoData[] mRecvBravoData = new BravoData[1];
		public AdvertiseInfo[] mAdvertiseInfo = new AdvertiseInfo[1];
		public GrowHorseData[] mGrowHorseData = new GrowHorseData[1];
		public PassportInfo[] mPassportInfo = new PassportInfo[1];
		public PassportItem[] mPassportItem = new PassportItem[1];
		public PassportSchedule[] mPassportSchedule = new PassportSchedule[1];
		public UserPassportInfo[] mUserPassportInfo = new UserPassportInfo[1];
		/// <summary>
		/// VLA has the value 1, the length used for each placeholder array above.
		/// </summary>
		public enum ARRAY_LENGTH
		{
			VLA = 1
		}
	}
}
