using System;
using System.IO;

namespace _NetTask
{
	[System.Serializable]
	public class HorseData
	{
		public const int DATA_SIZE =
			8 + // ulong mUniqueID; [245バイト]
			mNameLen * 1 + // string mName; 
			1 + // byte mFarmID;
			1 + // byte mSexType;
			1 + // byte mFurColor;
			1 + // byte mFrontHair;
			1 + // byte mFaceMarking;
			4 * 1 + // byte[] mLegMarking;
			1 + // byte mCharacter;
			4 + // uint mEarnings;
			1 + // byte mRaceGrade;
			1 + // byte mWinCount;
			1 + // byte mTurfWinCount;
			1 + // byte mDirtWinCount;
			1 + // byte mShortWinCount;
			1 + // byte mMiddleWinCount;
			1 + // byte mLongWinCount;
			1 + // byte mRaceCount;
			1 + // byte mTrainingCount;
			1 + // byte mFeedCount;
			1 + // byte mRaceReviewCount;
			1 + // byte mHorseLevel;
			1 + // byte mGroundType;
			1 + // byte mLegType;
			1 + // byte mSpeed;
			1 + // byte mStamina;
			1 + // byte mSharpness;
			1 + // byte mGut;
			1 + // byte mStart;
			1 + // byte mCorner;
			1 + // byte mBox;
			1 + // byte mCompe;
			1 + // byte mTenac;
			1 + // byte mAgility;
			1 + // byte mStartImp;
			1 + // byte mCornerImp;
			1 + // byte mBoxImp;
			1 + // byte mCompeImp;
			1 + // byte mTenacImp;
			1 + // byte mAgilityImp;
			1 + // byte mReliance;
			1 + // byte mRetired;
			4 + // uint mItemHorseID;
			4 + // uint mTrainingEffTime;
			2 + // ushort mTrainingEffPoint;
			1 + // byte mItemRarity;
			1 + // byte mBreedCount;
			1 + // byte mBreedCharm;
			2 + // ushort mBreedPoint;
			mSireNameLen * 1 + // string mSireName;
			8 + // ulong mSireID;
			mDamNameLen * 1 + // string mDamName;
			8 + // ulong mDamID;
			mG1WinFlagLen * 8 + // ulong[] mG1WinFlag;
			2 + // ushort mHorseMaskID;
			2 + // ushort mBaseSum;
			4 + // uint mBreedingItemID;
			8 + // ulong mRetireDateTime;
			1 + // byte mLegDominance;
			1 + // byte mGrowType;
			mMutationCount * 1 + // byte[] mMutation;
		mCondAptitudeCount * 1 + // byte[] mCondAptitudeTurf;
		mCondAptitudeCount * 1 + // byte[] mCondAptitudeDirt;
		1 + // byte mMemoFlag;
		1 + // byte mHeredityType;
		2 + // ushort mHorseBandage;
		2 + // ushort mHorseShadowRoll;
		1 + // byte mGrowLock;
		1 + // byte mSpRaceCount;	
		1 + // byte mPotentialBoostFlags;
		1 + // byte mEvoFuncFlag;
		1 + // byte mEvoHeredityFlag;
		1 + // byte mEvoBreedingLimit;
		1 + // byte mEvoBonusBomb;
		1 + // byte mEvoBonusAt;
		1 + // byte mEvoBonusCp;
		1 + // byte mEvoBonusMedal;
			1 + // byte mEvoBonusNiboshi;
		1;	// byte mLimitLv;

		// 気をつけたいのは、mName[mNameLen], mSireName[mSireNameLen], mDamName[mDamNameLen]は固定バイトとする

		public ulong		mUniqueID		= 0;
		public string		mName			= string.Empty;			// 名前.
		public const int	mNameLen		= 32;					// 名前の固定バイト.
		public byte			mFarmID			= 0;
		public byte			mSexType		= 0;					// 性別種類. 

		public byte			mFurColor		= 0;					// 毛色.
		public byte			mFrontHair		= 0;					// 前髪.
		public byte			mFaceMarking	= 0;					// 顔の模様.
		public byte[]		mLegMarking		= new byte[4];			// 足の模様.
		public byte			mCharacter		= 0;					// 性格.

		public uint			mEarnings		= 0;					// 総獲得賞金. 

		public byte			mRaceGrade		= 0;					// 級.
		public byte			mWinCount		= 0;					// 1着.

		public byte			mTurfWinCount	= 0;					// 芝.
		public byte			mDirtWinCount	= 0;					// ダート.

		public byte			mShortWinCount	= 0;					// 短距離.
		public byte			mMiddleWinCount	= 0;					// 中距離.
		public byte			mLongWinCount	= 0;					// 長距離.

		public byte			mRaceCount		= 0;					// レース出走数.

		public byte			mTrainingCount	= 0;					// トレーニング回数.
		public byte			mFeedCount		= 0;					// 最後にレースをしてから与えた餌の数.
		public byte			mRaceReviewCount = 0;					// 直前調教の回数.

		public byte			mHorseLevel		= 0;					// ウマのレベル.
		public byte			mGroundType		= 0;					// 対地適正.
		public byte			mLegType		= 0;					// 脚質.

		// 育成.
		// 能力値.
		public byte		mSpeed			= 0;	// 速さ.
		public byte		mStamina		= 0;	// スタミナ.
		public byte		mSharpness		= 0;	// 瞬発力.
		public byte		mGut			= 0;	// 根性.
		public byte		mStart			= 0;	// スタートセンス.
		public byte		mCorner			= 0;	// コーナーセンス.
		public byte		mBox			= 0;	// 包まれても大丈夫.
		public byte		mCompe			= 0;	// 闘志.
		public byte		mTenac			= 0;	// しぶとさ.
		public byte		mAgility		= 0;	// 敏捷性.

		// 重要度.
		public byte		mStartImp		= 0;	// スタートセンス重要度. 
		public byte		mCornerImp		= 0;	// コーナーセンス重要度. 
		public byte		mBoxImp			= 0;	// 包まれても大丈夫重要度.
		public byte		mCompeImp		= 0;	// 闘志重要度. 
		public byte		mTenacImp		= 0;	// しぶとさ重要度. 
		public byte		mAgilityImp		= 0;	// 敏捷性重要度. 

		public byte		mReliance		= 0;	// 信頼度.
		public byte		mRetired		= 0;	// 引退フラグ.

		public uint		mItemHorseID	= 0;	// アイテムウマID
		public uint		mTrainingEffTime	= 0;	// トレーニング効果終了時間(unix time)
		public ushort	mTrainingEffPoint	= 0;	// トレーニングでに上昇する育成P
		public byte		mItemRarity		= 0;	// レア度
		public byte		mBreedCount		= 0;	// 配合回数
		public byte		mBreedCharm		= 0;	// 配合の魅力
		public ushort	mBreedPoint		= 0;	// 配合ポイント

		// 血統.
		public const int	mSireNameLen		= 32;	// 血統名前の固定バイト.
		public string	mSireName		= string.Empty;	// 父馬の名前.
		public ulong	mSireID			= 0;			// 父馬のID.
		public const int	mDamNameLen		= 32;	// 血統名前の固定バイト.
		public string	mDamName		= string.Empty;	// 母馬の名前.
		public ulong	mDamID			= 0;			// 母馬のID.

		// G1の勝利フラグ.
		public const int	mG1WinFlagLen		= 2;		// G1の勝利フラグ配列の固定バイト.
		public ulong[]	mG1WinFlag		= new ulong[mG1WinFlagLen];

		public ushort	mHorseMaskID	= 0;	// 口輪の状態
		public ushort	mBaseSum		= 0;	// 騎手差し引き前ステ値
		public uint		mBreedingItemID	= 0;
		public ulong	mRetireDateTime	= 0;	// 引退時刻.

		// 赤玉.
		public byte		mLegDominance	= 0;	// 速度の優位性.
		public byte		mGrowType		= 0;	// 成長タイプ.

		public const int	mMutationCount		= 4;		// 変異の固定バイト.
		public byte[]	mMutation		= new byte[mMutationCount];		// 変異.

		public const int	mCondAptitudeCount	= 4;		// 距離指針の固定バイト.
		public byte[]	mCondAptitudeTurf	= new byte[mCondAptitudeCount];	// 距離指針（芝）.
		public byte[]	mCondAptitudeDirt	= new byte[mCondAptitudeCount];	// 距離指針（ダート）.

		public byte		mMemoFlag		= 0;	// 育成メモのフラグ（T_T）

		public byte		mHeredityType	= 0;	// 遺伝タイプ。

		public ushort	mHorseBandage		= 0;	// ウマに巻く包帯 
		public ushort	mHorseShadowRoll	= 0;	// ウマにかぶせる馬影帯 

		public byte		mGrowLock		= 0;	// 育成ロック 

		public byte		mSpRaceCount = 0;		// スプリントレース出走回数

		public byte		mPotentialBoostFlags = 0;	// 潜在能力強化フラグ

		public byte		mEvoFuncFlag = 0;	// 進化実装フラグ
		public byte		mEvoHeredityFlag = 0;	// 進化遺伝フラグ
		
		public byte		mEvoBreedingLimit = 0;	// 進化配合制限
		public byte		mEvoBonusBomb = 0;
		public byte		mEvoBonusAt = 0;
		public byte		mEvoBonusCp = 0;		// 爆弾/AT値/固有値ボーナス
		public byte		mEvoBonusMedal = 0;
		public byte		mEvoBonusNiboshi = 0;	// 進化メダル/ニボシボーナス
		
		public byte		mLimitLv = 0;	// 限界突破レベル

		public HorseData clone()
		{
			return this.MemberwiseClone() as HorseData;
		}

		public HorseData cloneWithID(ulong horseID)
		{
			HorseData clone = this.MemberwiseClone() as HorseData;
			clone.mLegMarking = (byte[])mLegMarking.Clone();
			clone.mG1WinFlag = (ulong[])mG1WinFlag.Clone();
			clone.mMutation = (byte[])mMutation.Clone();
			clone.mCondAptitudeTurf = (byte[])mCondAptitudeTurf.Clone();
			clone.mCondAptitudeDirt = (byte[])mCondAptitudeDirt.Clone();
			clone.mUniqueID = horseID;
			return clone;
		}

		public bool IsUserHorse() {
			return 0 == mItemRarity;
		}

		public bool IsGatchaRaceHorse() {
			return 0 == mItemRarity && 0 != mItemHorseID;
		}

		// 思い出育成厩舎に入っているウマで配合可能.
		public bool IsMemorialBreedingHorse() {
			return 0 == mItemRarity && 0 != mItemHorseID && 0 != mRetired;
		}

		// 思い出育成厩舎に入っているウマ && 配合回数無制限.
		public bool CanUseBreedingRights() {
			return 0 == mItemRarity && 0 != mItemHorseID && 0 != mRetired && 0 == mBreedPoint;
		}

		// 配合ポイント >= 100.
		public bool CanBreeding() {
			return 0 == mItemRarity && 0 != mItemHorseID && 0 != mRetired && 100 <= mBreedPoint && 0 == mBreedCount;
		}

		public bool G1WinFlag(int raceID)
		{
			if (64 > raceID)
				return (0 != (((long)mG1WinFlag[0]) & (1L << raceID)));
			else
				return (0 != (((long)mG1WinFlag[1]) & (1L << (raceID - 64))));
		}

		public int GetImpSum()
		{
			return ( mStartImp + mCornerImp + mBoxImp + mCompeImp + mTenacImp + mAgilityImp );
		}
		
		public byte GetmEvoBonusBomb() {
			return mEvoBonusBomb;
		}

		public virtual byte[] ToArray()
		{
			MemoryStream ms = new MemoryStream(DATA_SIZE);
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(mUniqueID);
			bw.Write(ConvUtil.Conv.StringToByte(mName, mNameLen));
			bw.Write(mFarmID);
			bw.Write(mSexType);

			bw.Write(mFurColor);
			bw.Write(mFrontHair);
			bw.Write(mFaceMarking);
			for(int i = 0;i < 4;i++)
			{
				bw.Write(mLegMarking[i]);
			}
			bw.Write(mCharacter);

			bw.Write(mEarnings);
			bw.Write(mRaceGrade);
			bw.Write(mWinCount);

			bw.Write(mTurfWinCount);
			bw.Write(mDirtWinCount);

			bw.Write(mShortWinCount);
			bw.Write(mMiddleWinCount);
			bw.Write(mLongWinCount);

			bw.Write(mRaceCount);

			bw.Write(mTrainingCount);
			bw.Write(mFeedCount);
			bw.Write(mRaceReviewCount);

			bw.Write(mHorseLevel);
			bw.Write(mGroundType);
			bw.Write(mLegType);

			// 育成.
			// 能力値.
			bw.Write(mSpeed);
			bw.Write(mStamina);
			bw.Write(mSharpness);
			bw.Write(mGut);
			bw.Write(mStart);
			bw.Write(mCorner);
			bw.Write(mBox);
			bw.Write(mCompe);
			bw.Write(mTenac);
			bw.Write(mAgility);

			// 重要度.
			bw.Write(mStartImp);
			bw.Write(mCornerImp);
			bw.Write(mBoxImp);
			bw.Write(mCompeImp);
			bw.Write(mTenacImp);
			bw.Write(mAgilityImp);

			bw.Write(mReliance);
			bw.Write(mRetired);

			bw.Write(mItemHorseID);
			bw.Write(mTrainingEffTime);
			bw.Write(mTrainingEffPoint);
			bw.Write(mItemRarity);
			bw.Write(mBreedCount);
			bw.Write(mBreedCharm);
			bw.Write(mBreedPoint);

			// 血統.
			bw.Write(ConvUtil.Conv.StringToByte(mSireName, mSireNameLen));
			bw.Write(mSireID);
			bw.Write(ConvUtil.Conv.StringToByte(mDamName, mDamNameLen));
			bw.Write(mDamID);

			// G1の勝利フラグ.
			for (int i = 0; i < mG1WinFlagLen; i++)
				bw.Write(mG1WinFlag[i]);

			bw.Write(mHorseMaskID);
			bw.Write(mBaseSum);
			bw.Write(mBreedingItemID);
			bw.Write(mRetireDateTime);

			bw.Write(mLegDominance);
			bw.Write(mGrowType);

			// 変異.
			for (int i = 0; i < mMutationCount; i++)
			{
				bw.Write(mMutation[i]);
			}

			// 距離指針（芝）.
			for (int i = 0; i < mCondAptitudeCount; i++)
				bw.Write(mCondAptitudeTurf[i]);

			// 距離指針（ダート）.
			for (int i = 0; i < mCondAptitudeCount; i++)
				bw.Write(mCondAptitudeDirt[i]);

			bw.Write( mMemoFlag );

			bw.Write( mHeredityType );
			bw.Write( mHorseBandage );
			bw.Write( mHorseShadowRoll );
			bw.Write( mGrowLock );

			bw.Write( mSpRaceCount );

			bw.Write( mPotentialBoostFlags );

			bw.Write(mEvoFuncFlag);
			bw.Write(mEvoHeredityFlag);
			bw.Write(mEvoBreedingLimit);
			bw.Write(mEvoBonusBomb);
			bw.Write(mEvoBonusAt);
			bw.Write(mEvoBonusCp);
			bw.Write(mEvoBonusMedal);
			bw.Write(mEvoBonusNiboshi);
			bw.Write(mLimitLv);

			return ms.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			mUniqueID = br.ReadUInt64();
			mName = ConvUtil.Conv.GetString(br, mNameLen);
			mFarmID = br.ReadByte();
			mSexType = br.ReadByte();

			mFurColor = br.ReadByte();
			mFrontHair = br.ReadByte();
			mFaceMarking = br.ReadByte();
			for(int i = 0; i < 4; i++)
			{
				mLegMarking[i] = br.ReadByte();
			}
			mCharacter = br.ReadByte();

			mEarnings = br.ReadUInt32();
			mRaceGrade = br.ReadByte();
			mWinCount = br.ReadByte();

			mTurfWinCount = br.ReadByte();
			mDirtWinCount = br.ReadByte();

			mShortWinCount = br.ReadByte();
			mMiddleWinCount = br.ReadByte();
			mLongWinCount = br.ReadByte();

			mRaceCount = br.ReadByte();

			mTrainingCount = br.ReadByte();
			mFeedCount = br.ReadByte();
			mRaceReviewCount = br.ReadByte();

			mHorseLevel = br.ReadByte();
			mGroundType = br.ReadByte();
			mLegType = br.ReadByte();

			// 育成.
			// 能力値.
			mSpeed = br.ReadByte();
			mStamina = br.ReadByte();
			mSharpness = br.ReadByte();
			mGut = br.ReadByte();
			mStart = br.ReadByte();
			mCorner = br.ReadByte();
			mBox = br.ReadByte();
			mCompe = br.ReadByte();
			mTenac = br.ReadByte();
			mAgility = br.ReadByte();

			// 重要度.
			mStartImp = br.ReadByte();
			mCornerImp = br.ReadByte();
			mBoxImp = br.ReadByte();
			mCompeImp = br.ReadByte();
			mTenacImp = br.ReadByte();
			mAgilityImp = br.ReadByte();

			mReliance = br.ReadByte();
			mRetired = br.ReadByte();

			mItemHorseID = br.ReadUInt32();
			mTrainingEffTime = br.ReadUInt32();
			mTrainingEffPoint = br.ReadUInt16();
			mItemRarity = br.ReadByte();
			mBreedCount = br.ReadByte();
			mBreedCharm = br.ReadByte();
			mBreedPoint = br.ReadUInt16();

			// 血統.
			mSireName = ConvUtil.Conv.GetString(br, mSireNameLen);
			mSireID = br.ReadUInt64();
			mDamName = ConvUtil.Conv.GetString(br, mDamNameLen);
			mDamID = br.ReadUInt64();

			// G1の勝利フラグ.
			for (int i = 0; i < mG1WinFlagLen; i++)
				mG1WinFlag[i] = br.ReadUInt64();

			mHorseMaskID = br.ReadUInt16();
			mBaseSum = br.ReadUInt16();
			mBreedingItemID = br.ReadUInt32();
			mRetireDateTime = br.ReadUInt64();

			mLegDominance = br.ReadByte();
			mGrowType = br.ReadByte();

			// 変異.
			for (int i = 0; i < mMutationCount; i++)
			{
				mMutation[i] = br.ReadByte();
			}

			// 距離指針（芝）.
			for (int i = 0; i < mCondAptitudeCount; i++)
				mCondAptitudeTurf[i] = br.ReadByte();

			// 距離指針（ダート）.
			for (int i = 0; i < mCondAptitudeCount; i++)
				mCondAptitudeDirt[i] = br.ReadByte();

			mMemoFlag = br.ReadByte();

			mHeredityType = br.ReadByte();

			mHorseBandage = br.ReadUInt16();
			mHorseShadowRoll = br.ReadUInt16();
		
			mGrowLock = br.ReadByte();

			mSpRaceCount = br.ReadByte();

			mPotentialBoostFlags = br.ReadByte();

			mEvoFuncFlag = br.ReadByte();
			mEvoHeredityFlag = br.ReadByte();

			mEvoBreedingLimit = br.ReadByte();
			mEvoBonusBomb = br.ReadByte();
			mEvoBonusAt = br.ReadByte();
			mEvoBonusCp = br.ReadByte();
			mEvoBonusMedal = br.ReadByte();
			mEvoBonusNiboshi = br.ReadByte();
			mLimitLv = br.ReadByte();
		}
	}
}
