/*
 * Defines fixed-layout binary records that are turned into byte arrays and back: club data, CvC
 * results, master league matches and tables, bravo messages, play statistics, visiting data, daily
 * login, invite, present box, advertisement and event schedule records. Every class has the same
 * three serialization members. ToArray writes the fields in a fixed order through a BinaryWriter
 * over a MemoryStream. FromArray wraps a byte array in a BinaryReader and passes it to FromBR,
 * which reads the same fields in the same order. Nested records are written through their own
 * ToArray and read through their own FromBR on the shared reader, so one reader walks the whole
 * nested layout from front to back. Strings use a per-field length constant through ConvUtil.Conv,
 * and arrays are walked with literal counts, so writing and reading stay in step only while the
 * two sequences match exactly.
 */
#pragma warning disable 0060

namespace _NetTask
{
	/// <summary>
	/// Club record whose byte order is set by ToArray and FromBR, not by the order the fields are
	/// declared in. For example, mCvCWinNum is declared last but written and read first.
	/// </summary>
	public class ClubData
	{
		//------------------------------------------------------
		public ClubInfo				mClubInfo = new ClubInfo();
		/// <summary>
		/// The same constant is passed to StringToByte when writing and to GetString when reading,
		/// so both sides agree on the comment's slot. Changing it moves every field that follows in
		/// the layout.
		/// </summary>
		public const int			mClubCommentLen = 512;
		public string				mClubComment = string.Empty;
		/// <summary>
		/// The constructor fills this array and mMember with new instances. The loops use the
		/// literal counts 2 and 8 rather than Length, so a replacement array needs at least that
		/// many non-null elements or ToArray and FromBR throw. Any extra elements are ignored.
		/// </summary>
		public LeagueInfo[]			mLeagueInfo = new LeagueInfo[2];
		public ClubMember[]			mMember = new ClubMember[8];
		/// <summary>
		/// Written first as 4 little-endian bytes, which is how BinaryWriter always encodes a uint.
		/// </summary>
		public uint					mCvCWinNum;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			// DATA_SIZE only sets the stream's starting capacity. The stream grows if more is
			// written, and the returned array holds exactly the bytes written, however many that
			// is.
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mCvCWinNum);
			// The comment goes before the nested ClubInfo bytes, so any change to its length
			// constant shifts every nested record after it.
			bw.Write(ConvUtil.Conv.StringToByte(mClubComment,mClubCommentLen));
			bw.Write(mClubInfo.ToArray());
			// Each nested record appends its own byte array in turn: both league entries, then all
			// eight members.
			for(int i=0;i<2;++i)
			{
				bw.Write(mLeagueInfo[i].ToArray());
			}
			for(int i=0;i<8;++i)
			{
				bw.Write(mMember[i].ToArray());
			}
			// MemoryStream.ToArray copies every byte written, whatever the current stream
			// position.
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			// The using block disposes the reader and the MemoryStream it owns. A null array
			// throws in the MemoryStream constructor. An array shorter than the layout makes
			// FromBR throw EndOfStreamException partway through, after earlier fields are already
			// overwritten. Bytes past the end of the layout are ignored.
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// Reads in exactly the order ToArray writes. Each nested FromBR consumes its own bytes
			// from the shared reader and leaves the position at the next field.
			mCvCWinNum = br.ReadUInt32();
			mClubComment = ConvUtil.Conv.GetString(br, mClubCommentLen);
			mClubInfo.FromBR(br);
			for(int i=0;i<2;++i)
			{
				mLeagueInfo[i].FromBR(br);
			}
			for(int i=0;i<8;++i)
			{
				mMember[i].FromBR(br);
			}
		}

		//=================================================
		public const int DATA_SIZE = 1308;

        /// <summary>
        /// Allocates every league and member slot, so ToArray and FromBR can call into each element
        /// without null checks. mClubInfo is already created by its field initializer.
        /// </summary>
        public ClubData()
        {
            for (int i = 0; i < 2; ++i)
            {
                mLeagueInfo[i] = new LeagueInfo();
            }

            for (int i = 0; i < 8; ++i)
            {
                mMember[i] = new ClubMember();
            }
        }
	}
}

namespace _NetTask
{
	/// <summary>
	/// Result record made of one CvCInfo, then both ClubInfo entries, then both points values, then
	/// both user counts, then a ulong. Each pair is written as a separate run rather than grouped
	/// by index.
	/// </summary>
	public class CvCResult
	{
		//------------------------------------------------------
		public CvCInfo				mCvcInfo = new CvCInfo();
		public ClubInfo[]			mClubInfo = new ClubInfo[2];
		/// <summary>
		/// Four bytes per element; with the two ushort counts and the 8-byte mRaceDataID, the
		/// fields declared directly here take 8 + 4 + 8 = 20 bytes of the layout.
		/// </summary>
		public uint[]				mPoints = new uint[2];
		public ushort[]				mUserNum = new ushort[2];
		public ulong				mRaceDataID;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mCvcInfo.ToArray());
			for(int i=0;i<2;++i)
			{
				bw.Write(mClubInfo[i].ToArray());
			}
			for(int i=0;i<2;++i)
			{
				// Points are written only after both ClubInfo records, and FromBR keeps that
				// order.
				bw.Write(mPoints[i]);
			}
			for(int i=0;i<2;++i)
			{
				bw.Write(mUserNum[i]);
			}
			bw.Write(mRaceDataID);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// The nested CvCInfo is read first, matching its position at the front of ToArray's
			// output.
			mCvcInfo.FromBR(br);
			for(int i=0;i<2;++i)
			{
				mClubInfo[i].FromBR(br);
			}
			for(int i=0;i<2;++i)
			{
				mPoints[i] = br.ReadUInt32();
			}
			for(int i=0;i<2;++i)
			{
				mUserNum[i] = br.ReadUInt16();
			}
			mRaceDataID = br.ReadUInt64();
		}

		//=================================================
		public const int DATA_SIZE = 300;

		/// <summary>
		/// Only mClubInfo needs filling. mPoints and mUserNum are value-type arrays that start at
		/// zero, and mCvcInfo comes from its initializer.
		/// </summary>
		public CvCResult()
		{
			for(int i=0;i<2;++i)
			{
				mClubInfo[i] = new ClubInfo();
			}
		}
	}
}

namespace _NetTask
{
	/// <summary>
	/// Purely numeric match record whose size follows entirely from this code: 2×4 club IDs + 2×4
	/// points + 2×2 user counts + 8 + 8 = 36, which equals DATA_SIZE.
	/// </summary>
	public class MasterLeagueMatch
	{
		//------------------------------------------------------
		public uint[]				mClubID = new uint[2];
		public uint[]				mPoints = new uint[2];
		public ushort[]				mUserNum = new ushort[2];
		/// <summary>
		/// The ulong values are written after all three pairs, date before ID, and FromBR reads
		/// them in that same order.
		/// </summary>
		public ulong				mRaceDate;
		public ulong				mRaceDataID;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			// All club IDs come first, then all points, then all user counts; each array's
			// elements are contiguous rather than interleaved.
			for(int i=0;i<2;++i)
			{
				bw.Write(mClubID[i]);
			}
			for(int i=0;i<2;++i)
			{
				bw.Write(mPoints[i]);
			}
			for(int i=0;i<2;++i)
			{
				bw.Write(mUserNum[i]);
			}
			bw.Write(mRaceDate);
			bw.Write(mRaceDataID);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// Reads with the same element widths used when writing (uint, uint, ushort), so a
			// change to one array's type must be made in both methods.
			for(int i=0;i<2;++i)
			{
				mClubID[i] = br.ReadUInt32();
			}
			for(int i=0;i<2;++i)
			{
				mPoints[i] = br.ReadUInt32();
			}
			for(int i=0;i<2;++i)
			{
				mUserNum[i] = br.ReadUInt16();
			}
			mRaceDate = br.ReadUInt64();
			mRaceDataID = br.ReadUInt64();
		}

		//=================================================
		public const int DATA_SIZE = 36;
	}
}

namespace _NetTask
{
	/// <summary>
	/// Table of 8 ClubInfo entries followed by 56 MasterLeagueMatch entries. The matches alone take
	/// 56 × 36 = 2016 of the 3040 bytes in DATA_SIZE.
	/// </summary>
	public class MasterLeagueInfo
	{
		//------------------------------------------------------
		public ClubInfo[]			mClubInfo = new ClubInfo[8];
		public MasterLeagueMatch[]	mMatchInfo = new MasterLeagueMatch[56];
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			for(int i=0;i<8;++i)
			{
				bw.Write(mClubInfo[i].ToArray());
			}
			// Each match appends its own 36-byte array, so the match section starts right after
			// the last ClubInfo.
			for(int i=0;i<56;++i)
			{
				bw.Write(mMatchInfo[i].ToArray());
			}
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			for(int i=0;i<8;++i)
			{
				mClubInfo[i].FromBR(br);
			}
			for(int i=0;i<56;++i)
			{
				mMatchInfo[i].FromBR(br);
			}
		}

		//=================================================
		public const int DATA_SIZE = 3040;

		/// <summary>
		/// Both arrays start full of nulls, so this fill must run before ToArray or FromBR, which
		/// call into every element.
		/// </summary>
		public MasterLeagueInfo()
		{
			for(int i=0;i<8;++i)
			{
				mClubInfo[i] = new ClubInfo();
			}
			for(int i=0;i<56;++i)
			{
				mMatchInfo[i] = new MasterLeagueMatch();
			}
		}
	}
}

namespace _NetTask
{
	/// <summary>
	/// Message record whose byte order differs from its declaration order. The numeric fields
	/// mSendID, mRecvID, mDayCount, mCommentFlag, mPoints and mDate come first and take 4×5 + 8 =
	/// 28 bytes, then the comment and the sender name follow. 28 + 128 + 32 equals DATA_SIZE.
	/// </summary>
	public class BravoData
	{
		//------------------------------------------------------
		public uint					mSendID;
		public uint					mRecvID;
		/// <summary>
		/// Signed int, written with Write(int) and read back with ReadInt32, so negative values
		/// round-trip.
		/// </summary>
		public int					mDayCount;
		public int					mCommentFlag;
		public const int			mCommentLen = 128;
		public string				mComment = string.Empty;
		public int					mPoints;
		public ulong				mDate;
		public const int			mSenderNameLen = 32;
		public string				mSenderName = string.Empty;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mSendID);
			bw.Write(mRecvID);
			bw.Write(mDayCount);
			bw.Write(mCommentFlag);
			bw.Write(mPoints);
			bw.Write(mDate);
			// Strings are written last, comment before sender name, each with its own length
			// constant; FromBR reads them in that order.
			bw.Write(ConvUtil.Conv.StringToByte(mComment,mCommentLen));
			bw.Write(ConvUtil.Conv.StringToByte(mSenderName,mSenderNameLen));
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			mSendID = br.ReadUInt32();
			mRecvID = br.ReadUInt32();
			mDayCount = br.ReadInt32();
			mCommentFlag = br.ReadInt32();
			mPoints = br.ReadInt32();
			mDate = br.ReadUInt64();
			mComment = ConvUtil.Conv.GetString(br, mCommentLen);
			mSenderName = ConvUtil.Conv.GetString(br, mSenderNameLen);
		}

		//=================================================
		public const int DATA_SIZE = 188;
	}
}

namespace _NetTask
{
	/// <summary>
	/// Statistics record built from fixed-count arrays and scalars. The primitive fields declared
	/// here take 2665 bytes in total. The rest of the 7957 in DATA_SIZE is taken by the three
	/// LastRaceResult entries, mOwnerClassRewardReceived and mOwnerGrade.
	/// </summary>
	public class PlayData
	{
		//------------------------------------------------------
		public uint[]				mRaceRunCount = new uint[7];
		public uint[]				mRaceWinCount = new uint[7];
		public uint					mRaceEarnings;
		public uint					mBreedingCount;
		public uint					mRetireCount;
		public uint[]				mTermEarnings = new uint[4];
		public uint[]				mTermEarningsRanking = new uint[4];
		public uint[]				mTermRankingUserNum = new uint[4];
		public uint					mDPThrough;
		/// <summary>
		/// Sixteen 4-byte ints each. Run, win and use flags are written as three consecutive
		/// blocks, 192 bytes together.
		/// </summary>
		public int[]				mRaceRunFlag = new int[16];
		public int[]				mRaceWinFlag = new int[16];
		public int[]				mRaceUseFlag = new int[16];
		/// <summary>
		/// 156 ints each. The get block is written before the put block, 1248 bytes for the pair.
		/// </summary>
		public int[]				mGatchaHorseGetFlag = new int[156];
		public int[]				mGatchaHorsePutFlag = new int[156];
		public int[]				mAchievementFlag = new int[34];
		public uint[]				mOwnerClass = new uint[4];
		public uint					mHorseMaskID;
		public uint					mLastLoginRound;
		public uint					mCurrentRound;
		public uint					mCurrentRetireCount;
		/// <summary>
		/// The only array with class-typed elements. The constructor fills it, while the other
		/// arrays hold value types that start at zero.
		/// </summary>
		public LastRaceResult[]		mLastRaceResult = new LastRaceResult[3];
		public int[]				mNickNameFlag = new int[125];
		/// <summary>
		/// Two ushorts, 2 bytes each, so this field takes 4 bytes, unlike the 4-byte-per-element
		/// arrays around it.
		/// </summary>
		public ushort[]				mNickName = new ushort[2];
		public uint[]				mRaceRunCountEasy = new uint[7];
		public uint[]				mRaceWinCountEasy = new uint[7];
		public uint[]				mRaceRunCountHard = new uint[7];
		public uint[]				mRaceWinCountHard = new uint[7];
		public int[]				mRaceRunFlagEasy = new int[16];
		public int[]				mRaceWinFlagEasy = new int[16];
		public int[]				mRaceRunFlagHard = new int[16];
		public int[]				mRaceWinFlagHard = new int[16];
		public uint[]				mCategoryRunCount = new uint[6];
		public uint[]				mCategoryWinCount = new uint[6];
		/// <summary>
		/// Takes exactly one byte. BinaryWriter adds no alignment padding, so the nested ObjectData
		/// starts immediately after it.
		/// </summary>
		public byte					mOwnerClassRewardFlag;
		public ObjectData			mOwnerClassRewardReceived = new ObjectData();
		public OwnerGradeInfo		mOwnerGrade = new OwnerGradeInfo();
		public uint					mRaceRunCountNetRank;
		public uint					mRaceWinCountNetRank;
		public uint					mRaceRunCountNetGrow;
		public uint					mRaceWinCountNetGrow;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			// The loop counts must match both the array sizes declared above and the counts in
			// FromBR. A larger count here throws IndexOutOfRangeException, and a mismatch with
			// FromBR shifts every later field.
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceRunCount[i]);
			}
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceWinCount[i]);
			}
			bw.Write(mRaceEarnings);
			bw.Write(mBreedingCount);
			bw.Write(mRetireCount);
			for(int i=0;i<4;++i)
			{
				bw.Write(mTermEarnings[i]);
			}
			for(int i=0;i<4;++i)
			{
				bw.Write(mTermEarningsRanking[i]);
			}
			for(int i=0;i<4;++i)
			{
				bw.Write(mTermRankingUserNum[i]);
			}
			bw.Write(mDPThrough);
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceRunFlag[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceWinFlag[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceUseFlag[i]);
			}
			for(int i=0;i<156;++i)
			{
				bw.Write(mGatchaHorseGetFlag[i]);
			}
			for(int i=0;i<156;++i)
			{
				bw.Write(mGatchaHorsePutFlag[i]);
			}
			for(int i=0;i<34;++i)
			{
				bw.Write(mAchievementFlag[i]);
			}
			for(int i=0;i<4;++i)
			{
				bw.Write(mOwnerClass[i]);
			}
			bw.Write(mHorseMaskID);
			bw.Write(mLastLoginRound);
			bw.Write(mCurrentRound);
			bw.Write(mCurrentRetireCount);
			// The three nested results are written in the middle of the record, between
			// mCurrentRetireCount and the nickname flags, so their size affects the offset of
			// everything after them.
			for(int i=0;i<3;++i)
			{
				bw.Write(mLastRaceResult[i].ToArray());
			}
			for(int i=0;i<125;++i)
			{
				bw.Write(mNickNameFlag[i]);
			}
			for(int i=0;i<2;++i)
			{
				bw.Write(mNickName[i]);
			}
			// The easy and hard blocks are written run-count, win-count, run-count, win-count,
			// then the four flag blocks in the same easy-then-hard pattern.
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceRunCountEasy[i]);
			}
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceWinCountEasy[i]);
			}
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceRunCountHard[i]);
			}
			for(int i=0;i<7;++i)
			{
				bw.Write(mRaceWinCountHard[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceRunFlagEasy[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceWinFlagEasy[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceRunFlagHard[i]);
			}
			for(int i=0;i<16;++i)
			{
				bw.Write(mRaceWinFlagHard[i]);
			}
			for(int i=0;i<6;++i)
			{
				bw.Write(mCategoryRunCount[i]);
			}
			for(int i=0;i<6;++i)
			{
				bw.Write(mCategoryWinCount[i]);
			}
			bw.Write(mOwnerClassRewardFlag);
			// The two nested records are followed by four uint counters, the last 16 bytes of the
			// layout.
			bw.Write(mOwnerClassRewardReceived.ToArray());
			bw.Write(mOwnerGrade.ToArray());
			bw.Write(mRaceRunCountNetRank);
			bw.Write(mRaceWinCountNetRank);
			bw.Write(mRaceRunCountNetGrow);
			bw.Write(mRaceWinCountNetGrow);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// Mirrors ToArray field by field, with ReadUInt32 for uint arrays and ReadInt32 for
			// int flag arrays, so each element consumes 4 bytes just as it was written.
			for(int i=0;i<7;++i)
			{
				mRaceRunCount[i] = br.ReadUInt32();
			}
			for(int i=0;i<7;++i)
			{
				mRaceWinCount[i] = br.ReadUInt32();
			}
			mRaceEarnings = br.ReadUInt32();
			mBreedingCount = br.ReadUInt32();
			mRetireCount = br.ReadUInt32();
			for(int i=0;i<4;++i)
			{
				mTermEarnings[i] = br.ReadUInt32();
			}
			for(int i=0;i<4;++i)
			{
				mTermEarningsRanking[i] = br.ReadUInt32();
			}
			for(int i=0;i<4;++i)
			{
				mTermRankingUserNum[i] = br.ReadUInt32();
			}
			mDPThrough = br.ReadUInt32();
			for(int i=0;i<16;++i)
			{
				mRaceRunFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceWinFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceUseFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<156;++i)
			{
				mGatchaHorseGetFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<156;++i)
			{
				mGatchaHorsePutFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<34;++i)
			{
				mAchievementFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<4;++i)
			{
				mOwnerClass[i] = br.ReadUInt32();
			}
			mHorseMaskID = br.ReadUInt32();
			mLastLoginRound = br.ReadUInt32();
			mCurrentRound = br.ReadUInt32();
			mCurrentRetireCount = br.ReadUInt32();
			for(int i=0;i<3;++i)
			{
				mLastRaceResult[i].FromBR(br);
			}
			for(int i=0;i<125;++i)
			{
				mNickNameFlag[i] = br.ReadInt32();
			}
			for(int i=0;i<2;++i)
			{
				mNickName[i] = br.ReadUInt16();
			}
			for(int i=0;i<7;++i)
			{
				mRaceRunCountEasy[i] = br.ReadUInt32();
			}
			for(int i=0;i<7;++i)
			{
				mRaceWinCountEasy[i] = br.ReadUInt32();
			}
			for(int i=0;i<7;++i)
			{
				mRaceRunCountHard[i] = br.ReadUInt32();
			}
			for(int i=0;i<7;++i)
			{
				mRaceWinCountHard[i] = br.ReadUInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceRunFlagEasy[i] = br.ReadInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceWinFlagEasy[i] = br.ReadInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceRunFlagHard[i] = br.ReadInt32();
			}
			for(int i=0;i<16;++i)
			{
				mRaceWinFlagHard[i] = br.ReadInt32();
			}
			for(int i=0;i<6;++i)
			{
				mCategoryRunCount[i] = br.ReadUInt32();
			}
			for(int i=0;i<6;++i)
			{
				mCategoryWinCount[i] = br.ReadUInt32();
			}
			// ReadByte consumes the single byte written for this flag, keeping the nested
			// ObjectData aligned with what ToArray produced.
			mOwnerClassRewardFlag = br.ReadByte();
			mOwnerClassRewardReceived.FromBR(br);
			mOwnerGrade.FromBR(br);
			mRaceRunCountNetRank = br.ReadUInt32();
			mRaceWinCountNetRank = br.ReadUInt32();
			mRaceRunCountNetGrow = br.ReadUInt32();
			mRaceWinCountNetGrow = br.ReadUInt32();
		}
		//=================================================
		public const int DATA_SIZE = 7957;

		/// <summary>
		/// Only mLastRaceResult needs filling. Every other array holds value types, and the two
		/// class-typed fields come from their initializers.
		/// </summary>
		public PlayData()
		{
			for(int i=0;i<3;++i)
			{
				mLastRaceResult[i] = new LastRaceResult();
			}
		}
	}
}

namespace _NetTask
{
	/// <summary>
	/// Record of strings and uint counters that embeds a full PlayData, a BravoData and a ClubInfo,
	/// followed by a CLUB_ROLL value and three length counts.
	/// </summary>
	public class VisitingData
	{
		//------------------------------------------------------
		public uint					mFriendID;
		public const int			mFriendNameLen = 32;
		public string				mFriendName = string.Empty;
		/// <summary>
		/// Each string field is paired with its own length constant, and the same constant is used
		/// when writing and when reading.
		/// </summary>
		public const int			mTwitterIDLen = 32;
		public string				mTwitterID = string.Empty;
		public uint					mHelpMaxCount;
		/// <summary>
		/// The only ulong among the leading scalars. It takes 8 bytes between mHelpMaxCount and the
		/// user comment.
		/// </summary>
		public ulong				mRecoverTime;
		public const int			mUserCommentLen = 300;
		public string				mUserComment = string.Empty;
		public uint					mOwnerClass;
		public uint					mMenkoID;
		public uint					mEXP;
		public uint					mDpThrough;
		public uint					mFriendNum;
		public uint					mFriendNumMax;
		public PlayData				mPlayData = new PlayData();
		public BravoData			mSendBravoData = new BravoData();
		public ClubInfo				mClubInfo = new ClubInfo();
		/// <summary>
		/// Written as a 4-byte int and read back by casting ReadInt32. The cast does not check the
		/// value, so any int, including one with no named member, round-trips unchanged.
		/// </summary>
		public CLUB_ROLL			mClubRoll;
		/// <summary>
		/// ToArray and FromBR write and read only the three Len counts. The one-element arrays
		/// mFacilities, mHelpingHand and mHorseData are never touched by either method, so their
		/// contents are not part of this record's bytes.
		/// </summary>
		public uint					mFacilitiesLen;
		/// <summary>
		/// The length 1 here and in the two arrays below equals ARRAY_LENGTH.VLA. The array
		/// elements are not created by any code in this class.
		/// </summary>
		public FacilityData[]		mFacilities = new FacilityData[1];
		public uint					mHelpingHandLen;
		public HelpingHand[]		mHelpingHand = new HelpingHand[1];
		public uint					mHorseDataLen;
		public HorseData[]			mHorseData = new HorseData[1];
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mFriendID);
			bw.Write(ConvUtil.Conv.StringToByte(mFriendName,mFriendNameLen));
			bw.Write(ConvUtil.Conv.StringToByte(mTwitterID,mTwitterIDLen));
			bw.Write(mHelpMaxCount);
			bw.Write(mRecoverTime);
			bw.Write(ConvUtil.Conv.StringToByte(mUserComment,mUserCommentLen));
			bw.Write(mOwnerClass);
			bw.Write(mMenkoID);
			bw.Write(mEXP);
			bw.Write(mDpThrough);
			bw.Write(mFriendNum);
			bw.Write(mFriendNumMax);
			// The full PlayData layout is embedded here, so any change to PlayData's fields also
			// moves mSendBravoData, mClubInfo and the counts that follow.
			bw.Write(mPlayData.ToArray());
			bw.Write(mSendBravoData.ToArray());
			bw.Write(mClubInfo.ToArray());
			bw.Write((int)mClubRoll);
			// The counts are written in the order facilities, helping hand, horse data, and FromBR
			// reads them in that order.
			bw.Write(mFacilitiesLen);
			bw.Write(mHelpingHandLen);
			bw.Write(mHorseDataLen);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			mFriendID = br.ReadUInt32();
			mFriendName = ConvUtil.Conv.GetString(br, mFriendNameLen);
			mTwitterID = ConvUtil.Conv.GetString(br, mTwitterIDLen);
			mHelpMaxCount = br.ReadUInt32();
			mRecoverTime = br.ReadUInt64();
			mUserComment = ConvUtil.Conv.GetString(br, mUserCommentLen);
			mOwnerClass = br.ReadUInt32();
			mMenkoID = br.ReadUInt32();
			mEXP = br.ReadUInt32();
			mDpThrough = br.ReadUInt32();
			mFriendNum = br.ReadUInt32();
			mFriendNumMax = br.ReadUInt32();
			// Nested records share this reader in the same sequence ToArray wrote them: play data,
			// bravo data, then club info.
			mPlayData.FromBR(br);
			mSendBravoData.FromBR(br);
			mClubInfo.FromBR(br);
			mClubRoll = (CLUB_ROLL)br.ReadInt32();
			mFacilitiesLen = br.ReadUInt32();
			mHelpingHandLen = br.ReadUInt32();
			mHorseDataLen = br.ReadUInt32();
		}

		//=================================================
		public const int DATA_SIZE = 8955;

		/// <summary>
		/// Its single member VLA has the value 1, the same as the lengths of the three one-element
		/// arrays.
		/// </summary>
		public enum ARRAY_LENGTH : int
		{
			VLA = 1,
		};
	}
}

namespace _NetTask
{
	/// <summary>
	/// Record of three int counters, eight ObjectData rewards, a bonus ID, two ulong dates, a
	/// fixed-length title and a trailing type byte, written in the same order the fields are
	/// declared.
	/// </summary>
	public class DailyLoginData
	{
		//------------------------------------------------------
		public int					mReceiveReward;
		public int					mLastDayCount;
		public int					mContinuousNum;
		/// <summary>
		/// The constructor fills all eight slots. The loops use the literal count 8, so a
		/// replacement array needs at least eight non-null elements.
		/// </summary>
		public ObjectData[]			mReward = new ObjectData[8];
		public uint					mBonusID;
		public ulong				mDateFrom;
		public ulong				mDateTwrd;
		/// <summary>
		/// The same constant sizes the title when writing and when reading, and the type byte is
		/// placed right after it.
		/// </summary>
		public const int			mTitleLen = 256;
		public string				mTitle = string.Empty;
		/// <summary>
		/// The last byte of the layout, written and read as a single byte.
		/// </summary>
		public byte					mBonusType;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mReceiveReward);
			bw.Write(mLastDayCount);
			bw.Write(mContinuousNum);
			for(int i=0;i<8;++i)
			{
				bw.Write(mReward[i].ToArray());
			}
			bw.Write(mBonusID);
			bw.Write(mDateFrom);
			bw.Write(mDateTwrd);
			bw.Write(ConvUtil.Conv.StringToByte(mTitle,mTitleLen));
			bw.Write(mBonusType);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			mReceiveReward = br.ReadInt32();
			mLastDayCount = br.ReadInt32();
			mContinuousNum = br.ReadInt32();
			for(int i=0;i<8;++i)
			{
				mReward[i].FromBR(br);
			}
			mBonusID = br.ReadUInt32();
			mDateFrom = br.ReadUInt64();
			mDateTwrd = br.ReadUInt64();
			mTitle = ConvUtil.Conv.GetString(br, mTitleLen);
			mBonusType = br.ReadByte();
		}

		//=================================================
		public const int DATA_SIZE = 337;

		/// <summary>
		/// Without this fill the array holds nulls, and the ToArray and FromBR loops would throw on
		/// the first element.
		/// </summary>
		public DailyLoginData()
		{
			for(int i=0;i<8;++i)
			{
				mReward[i] = new ObjectData();
			}
		}
	}
}

namespace _NetTask
{
	/// <summary>
	/// mNumInvite is declared first but sits after mSendObject in the byte layout. mNumReward and
	/// mReward are written as two separate runs of five rather than paired by index.
	/// </summary>
	public class InviteData
	{
		//------------------------------------------------------
		public int					mNumInvite;
		public int[]				mNumReward = new int[5];
		public ObjectData[]			mReward = new ObjectData[5];
		public ObjectData			mSendObject = new ObjectData();
		public const int			mCampaignCodeLen = 48;
		public string				mCampaignCode = string.Empty;
		public const int			mInvitePageURLLen = 72;
		public string				mInvitePageURL = string.Empty;
		/// <summary>
		/// The final byte of the layout, after the two fixed-length strings.
		/// </summary>
		public byte					mIsInvited;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			for(int i=0;i<5;++i)
			{
				bw.Write(mNumReward[i]);
			}
			for(int i=0;i<5;++i)
			{
				bw.Write(mReward[i].ToArray());
			}
			bw.Write(mSendObject.ToArray());
			// Placed after the nested mSendObject. FromBR reads it at the same point, so both
			// methods must be changed together to move it.
			bw.Write(mNumInvite);
			bw.Write(ConvUtil.Conv.StringToByte(mCampaignCode,mCampaignCodeLen));
			bw.Write(ConvUtil.Conv.StringToByte(mInvitePageURL,mInvitePageURLLen));
			bw.Write(mIsInvited);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			for(int i=0;i<5;++i)
			{
				mNumReward[i] = br.ReadInt32();
			}
			for(int i=0;i<5;++i)
			{
				mReward[i].FromBR(br);
			}
			mSendObject.FromBR(br);
			mNumInvite = br.ReadInt32();
			mCampaignCode = ConvUtil.Conv.GetString(br, mCampaignCodeLen);
			mInvitePageURL = ConvUtil.Conv.GetString(br, mInvitePageURLLen);
			mIsInvited = br.ReadByte();
		}

		//=================================================
		public const int DATA_SIZE = 181;

		/// <summary>
		/// Fills mReward so its loops can call into each element. mSendObject is created by its
		/// initializer.
		/// </summary>
		public InviteData()
		{
			for(int i=0;i<5;++i)
			{
				mReward[i] = new ObjectData();
			}
		}
	}
}

namespace _NetTask
{
	/// <summary>
	/// Present entry written in declaration order: box ID, nested ObjectData, sender name, message,
	/// date, one flag byte and two uint sale amounts.
	/// </summary>
	public class PresentBox
	{
		//------------------------------------------------------
		public ulong				mBoxID;
		public ObjectData			mObject = new ObjectData();
		public const int			mSenderNameLen = 32;
		public string				mSenderName = string.Empty;
		public const int			mMessageLen = 512;
		public string				mMessage = string.Empty;
		public ulong				mDate;
		/// <summary>
		/// One byte with no padding, sitting between the 8-byte date and the two 4-byte sale
		/// values.
		/// </summary>
		public byte					mRaceHorseFlag;
		public uint					mSellDP;
		public uint					mSellMileage;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mBoxID);
			bw.Write(mObject.ToArray());
			bw.Write(ConvUtil.Conv.StringToByte(mSenderName,mSenderNameLen));
			bw.Write(ConvUtil.Conv.StringToByte(mMessage,mMessageLen));
			bw.Write(mDate);
			bw.Write(mRaceHorseFlag);
			bw.Write(mSellDP);
			bw.Write(mSellMileage);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// The nested ObjectData is read right after the 8-byte box ID, matching the write
			// order.
			mBoxID = br.ReadUInt64();
			mObject.FromBR(br);
			mSenderName = ConvUtil.Conv.GetString(br, mSenderNameLen);
			mMessage = ConvUtil.Conv.GetString(br, mMessageLen);
			mDate = br.ReadUInt64();
			mRaceHorseFlag = br.ReadByte();
			mSellDP = br.ReadUInt32();
			mSellMileage = br.ReadUInt32();
		}

		//=================================================
		public const int DATA_SIZE = 575;
	}
}

namespace _NetTask
{
	/// <summary>
	/// Advertisement record whose numeric fields take 4 + 8 + 8 = 20 bytes, followed by the icon
	/// name and the message. 20 + 64 + 256 equals DATA_SIZE.
	/// </summary>
	public class AdvertiseInfo
	{
		//------------------------------------------------------
		public ADVERTISE_TYPE		mAdvType;
		public ulong				mInfoStart;
		public ulong				mInfoEnd;
		public const int			mIconNameLen = 64;
		public string				mIconName = string.Empty;
		public const int			mMessageLen = 256;
		public string				mMessage = string.Empty;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			// The enum is stored as a 4-byte int; FromBR casts ReadInt32 back without range
			// checks.
			bw.Write((int)mAdvType);
			bw.Write(mInfoStart);
			bw.Write(mInfoEnd);
			bw.Write(ConvUtil.Conv.StringToByte(mIconName,mIconNameLen));
			bw.Write(ConvUtil.Conv.StringToByte(mMessage,mMessageLen));
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			// Start and end times are read as raw ulongs, and no check relates mInfoStart to
			// mInfoEnd.
			mAdvType = (ADVERTISE_TYPE)br.ReadInt32();
			mInfoStart = br.ReadUInt64();
			mInfoEnd = br.ReadUInt64();
			mIconName = ConvUtil.Conv.GetString(br, mIconNameLen);
			mMessage = ConvUtil.Conv.GetString(br, mMessageLen);
		}

		//=================================================
		public const int DATA_SIZE = 340;
	}
}

namespace _NetTask
{
	/// <summary>
	/// Fully numeric schedule record: 4 bytes of ID + 4×8 bytes of times + 4 bytes of event type =
	/// 40, which equals DATA_SIZE.
	/// </summary>
	public class EventSchedule
	{
		//------------------------------------------------------
		public uint					mEventID;
		/// <summary>
		/// The four ulong times are written in declaration order: event start, play start, play
		/// end, event end. No code here checks their relative order.
		/// </summary>
		public ulong				mEventStart;
		public ulong				mPlayStart;
		public ulong				mPlayEnd;
		public ulong				mEventEnd;
		public DOCM_GAMEEVENT_TYPE	mEventType;
		
		//--------------------------------------------------------------------------------
		public virtual byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

			bw.Write(mEventID);
			bw.Write(mEventStart);
			bw.Write(mPlayStart);
			bw.Write(mPlayEnd);
			bw.Write(mEventEnd);
			// The enum goes last as a 4-byte int, after the four times.
			bw.Write((int)mEventType);
			return ms.ToArray();
		}
		//--------------------------------------------------------------------------------
		public virtual void FromArray(byte[] data)
		{
			using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
			{
				FromBR(br);
			}
		}
		//--------------------------------------------------------------------------------
		public virtual void FromBR(System.IO.BinaryReader br)
		{
			mEventID = br.ReadUInt32();
			mEventStart = br.ReadUInt64();
			mPlayStart = br.ReadUInt64();
			mPlayEnd = br.ReadUInt64();
			mEventEnd = br.ReadUInt64();
			// Cast directly from ReadInt32, so a value with no named DOCM_GAMEEVENT_TYPE member is
			// kept as-is instead of being rejected.
			mEventType = (DOCM_GAMEEVENT_TYPE)br.ReadInt32();
		}

		//=================================================
		public const int DATA_SIZE = 40;
	}
}
