/*
 * Defines fixed-layout binary records for user, race, match, bonus and match-deck data, and each
 * one follows the same pattern. ToArray writes every field in a set order through a BinaryWriter
 * into a MemoryStream. FromArray wraps a byte array and passes it to FromBR, which reads the
 * fields back in that same order. Composite records such as RaceEventData, MatchInfo and
 * EventBonusConfig append each child's ToArray bytes in turn, and they read back by calling the
 * child's FromBR on the shared reader, so the position moves from one child to the next. Numbers
 * use BinaryWriter's little-endian encoding, enums travel as 4-byte ints, and strings go through
 * ConvUtil.Conv with a per-field length constant.
 */
using System;
using System.IO;

namespace _NetTask {

//**********************************************************
//  ВВГ══В╖╞└╚╦╩¤╧Е
//**********************************************************
	public class UserWhipData {
		/// <summary>
		/// Fixed 256-byte record: 8 bytes of mHorseID, 4 of mUserID, 2 of mUserType, then 242 raw
		/// bytes of mUserInput, which add up to DATA_SIZE (8 + 4 + 2 + 242 = 256).
		/// </summary>
		public UInt64			mHorseID;          // ║ь╬©ICID
		public UInt32			mUserID;           // ┐═║╗ID
		public UInt16			mUserType;         // ┐═║╗╩ф╤В
		/// <summary>
		/// Allocated at exactly 242 bytes because both loops index 0 to 241. A replacement array
		/// must hold at least 242 entries or the loops throw, and any bytes beyond 242 are neither
		/// written nor read.
		/// </summary>
		public byte[]			mUserInput = new byte[242];
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 256;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			// DATA_SIZE only sets the starting capacity. The stream grows if more is written, and
			// ms.ToArray returns just the bytes actually written, so the result's length comes
			// from the writes below and not from this constant.
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ║ь╬©ICID
			bw.Write( mHorseID );
			
			//бю ┐═║╗ID
			bw.Write( mUserID );
			
			//бю ┐═║╗╩ф╤В
			bw.Write( mUserType );
			
			//бю 242bytes
			for ( int i=0; i<242; ++i ) {
				// Each byte is written singly, so the output holds the first 242 entries of
				// mUserInput with no length prefix in front of them.
				bw.Write( mUserInput[i] );
			}
			
			// MemoryStream.ToArray hands back a new array holding the written bytes, so later
			// changes to the fields do not alter a result already returned.
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			// The using block disposes the reader and the stream it wraps once FromBR returns. A
			// null data argument makes the MemoryStream constructor throw before any field
			// changes.
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				// Fields are overwritten in place as they are read. A data array shorter than 256
				// bytes therefore raises EndOfStreamException part way through and leaves the
				// earlier fields already updated, while extra trailing bytes are ignored.
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ║ь╬©ICID
			mHorseID = br.ReadUInt64();
			
			//бю ┐═║╗ID
			mUserID = br.ReadUInt32();
			
			//бю ┐═║╗╩ф╤В
			mUserType = br.ReadUInt16();
			
			//бю 242bytes
			for ( int i=0; i<242; ++i ) {
				// Refills the existing mUserInput array rather than allocating a new one, so any
				// outside reference to that array sees the new bytes.
				mUserInput[i] = br.ReadByte();
			}
		}
	}
	
//**********************************************************
//  ═╟Лт╧Е
//**********************************************************
	public class RaceEventData {
		/// <summary>
		/// Written as a 4-byte int through an explicit cast and read back by casting the int to
		/// QUEST_ID. The cast accepts any value without checking that it names a defined member.
		/// </summary>
		public QUEST_ID			mQuestID;          // ═╓╬╩╩ь║П(n)
		/// <summary>
		/// Created with the object so FromBR can read into it in place. It is serialized directly
		/// after the quest id.
		/// </summary>
		public CategoryInformation mCategoryInfo = new CategoryInformation();     // ├Ч╡╞╧В╧ó
		/// <summary>
		/// Six slots, each filled by the constructor. ToArray and FromBR walk all six in index
		/// order, so the count of six is part of the layout, not just the array size.
		/// </summary>
		public RaceInformation[] mRacePrograms = new RaceInformation[6];     // ▒╚╙Д╞м╬╩╨┼╧в
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 2508;
		
		/// <summary>
		/// Fills every mRacePrograms slot with a fresh RaceInformation because ToArray and FromBR
		/// call methods on each element and would throw NullReferenceException on an empty slot.
		/// </summary>
		public RaceEventData() {
			for ( int i=0; i<6; ++i ) {
				mRacePrograms[i] = new RaceInformation();
			}
		}
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			// Layout: a 4-byte quest id, then the category block, then the six race blocks back to
			// back. DATA_SIZE 2508 is only the starting capacity, and the true length depends on
			// what the child ToArray calls return.
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ═╓╬╩╩ь║П(0=─ЛИ│╩╜└свс└ёйВ╓А╕у╙ЛИ│╩╜╖фт╤ёОвхф(Ь╥├Ч╨┬╩╬╩╧Щцио(АФий}(kп╟Л╗(╓№
			bw.Write( (int)mQuestID );

			//бю ║╦С╒К╬╧╨╧в
			bw.Write( mCategoryInfo.ToArray() );

			//бю ╞м╬╩╨┼╧в
			for ( int i=0; i<6; ++i ) {
				// BinaryWriter.Write(byte[]) copies the child's bytes with no length prefix. A
				// reader can only find each boundary if the child's FromBR consumes exactly what
				// its ToArray produced.
				bw.Write( mRacePrograms[i].ToArray() );
			}
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ═╓╬╩╩ь║П(0=─ЛИ│╩╜└свс└ёйВ╓А╕у╙ЛИ│╩╜╖фт╤ёОвхф(Ь╥├Ч╨┬╩╬╩╧Щцио(АФий(P╟Л╗(╓№
			mQuestID = (QUEST_ID)br.ReadInt32();

			//бю ║╦С╒К╬╧╨╧в
			mCategoryInfo.FromBR( br );

			//бю ╞м╬╩╨┼╧в
			for ( int i=0; i<6; ++i ) {
				// Each child reads from the shared reader and leaves it at the start of the next
				// race block, so this loop order must match the write loop.
				mRacePrograms[i].FromBR( br );
			}
		}
	}
	
//**********************************************************
//  ═╟┬ьСь©ъ╧Е
//**********************************************************
	public class RaceUserData {
		/// <summary>
		/// User profile record of 552 bytes when each string field fills exactly its length
		/// constant (32, 32 and 300 bytes). The wire order is set by ToArray and FromBR, not by the
		/// order in which the fields are declared.
		/// </summary>
		public UInt32			mUserID;           // ═╟┬ь╩ё╤ЙID
		/// <summary>
		/// Byte length handed to ConvUtil.Conv for mUserName in both directions. Changing it shifts
		/// the position of every field serialized after the name.
		/// </summary>
		public const int		mUserNameLen = 32;     // ═╟┬ь╩ё╤ЙЁ╞╫ж
		public string			mUserName = string.Empty;       // ═╟┬ь╩ё╤Йе╢╟б╙ё((ё╤█╟╞с╓┌л╦г╝)
		public const int		mTwitterIDLen = 32;    // ═╟┬ь╩ё╤ЙSNS(Twitter)ё╤═С╩ь║П Ё╞╫ж
		public string			mTwitterID = string.Empty;      // ═╟┬ь╩ё╤ЙSNS(Twitter)ё╤═С╩ь║П
		public UInt32			mOwnerEXP;         // ═╟┬ь╩ё╤ЙЁ╞╫ж
		public UInt32			mOwnerClass;       // ё╤¤╠┼╟╩╠╬╗
		public UInt32			mMenkoID;          // ├у╚╬конск(ен║П╓╝)
		/// <summary>
		/// Three-element counters written as 12 bytes. The same three-slot shape repeats for
		/// mRaceWinCount and for the Easy and Hard arrays further down.
		/// </summary>
		public UInt32[]			mRaceRunCount = new UInt32[3];    // ║В═о╞м╬╩┤ь╩§(╫в╩ё1)
		public UInt32[]			mRaceWinCount = new UInt32[3];    // ║В═о╞м╬╩╔╧ло┤ь╩§(╫в╩ё2)
		public UInt32			mRaceRunTotal;     // ╞м╬╩┤ь╩§║═(ё╨╨┼╧в═╟┬ь╩ё╤Й(с╭┼╔▓╬╩п╞м╬╩═╝)
		public UInt32			mRaceWinTotal;     // ╞м╬╩╔╧ло┤ь╩§║═(
		/// <summary>
		/// Two 16-bit values, 4 bytes on the wire, read back with ReadUInt16.
		/// </summary>
		public UInt16[]			mNickName = new UInt16[2];    // ═╟┬ь╩ё╤Й├м╘╫
		public byte[]			mMedals = new byte[4];    // ╡Б╙╖мР
		/// <summary>
		/// Raw 32-byte buffer copied byte by byte. Unlike mUserName, it goes through no string
		/// conversion, so unused tail bytes travel exactly as they are.
		/// </summary>
		public byte[]			mRecordHorseName = new byte[32];    // ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭ(Ыч╓░╞с╓┌═╟┬ь╩ё╤Й╤┘VЬ╥╞Ъ╬╩М╨╩ё╤Й╤┘V(╒ы1Г╨
		public UInt64			mRecordHorseID;    // ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙД⌠(Ыч╓░╞с╓┌═╟┬ь╩ё╤Й╤┘VЬ╥╞Ъ╬╩М╨╩ё╤Й╤┘V(╕по╣=1Г╨
		public UInt64			mRecordDate;       // ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэЙ(Ыч╓░╞с╓┌═╟┬ь╩ё╤Й╤┘VЬ╥╞Ъ╬╩М╨╩ё╤Й╤┘V(╕по╣=1Г╨
		public UInt32			mRecordTime;       // ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэлж(Ыч╓░╞с╓┌═╟┬ь╩ё╤Й╤┘VЬ╥╞Ъ╬╩М╨╩ё╤Й╤┘V(╕по╣=1Г╨
		public UInt32			mRecordRank;       // ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэ╨╔(Ыч╓░╞с╓┌═╟┬ь╩ё╤Й╤┘VЬ╥╞Ъ╬╩М╨╩ё╤Й╤┘V(╕по╣=1Г╨
		/// <summary>
		/// Travels as a 4-byte int through a cast, and reading accepts any int without checking
		/// that it is a defined OWNER_GRADE.
		/// </summary>
		public OWNER_GRADE		mOwnerGrade;       // ═╟┬ь╩ё╤Й¤╠═╟┬ь╩ё╤Й¤╠есьц
		/// <summary>
		/// mUserComment is declared here but serialized straight after mMenkoID, ahead of the run
		/// and win counters. Its 300 bytes are the largest block in the record.
		/// </summary>
		public const int		mUserCommentLen = 300;     // ═╟┬ь╩ё╤Й═э╨ё╤═С╩ь║П Ё╞╫ж
		public string			mUserComment = string.Empty;    // ═╟┬ь╩ё╤Й═э╨═С(родел╦г╝
		public UInt32[]			mRaceRunCountEasy = new UInt32[3];    // ║В═о╞м╬╩┤ь╩§(╫в╩ё1)
		public UInt32[]			mRaceWinCountEasy = new UInt32[3];    // ║В═о╞м╬╩╔╧ло┤ь╩§(╫в╩ё2)
		public UInt32[]			mRaceRunCountHard = new UInt32[3];    // ║В═о╞м╬╩┤ь╩§(╫в╩ё3)
		public UInt32[]			mRaceWinCountHard = new UInt32[3];    // ║В═о╞м╬╩╔╧ло┤ь╩§(╫в╩ё4)
		public UInt32			mRaceRunCountNetRank;     // ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(╫в╩ё5)
		public UInt32			mRaceWinCountNetRank;     // ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(╫в╩ё6)
		public UInt32			mRaceRunCountNetGrow;    // ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(╫в╩ё7)
		public UInt32			mRaceWinCountNetGrow;    // ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(╫в╩ё8)
		/// <summary>
		/// mClubID and mNetWinRank are the final 8 bytes of the record, written after all the Net
		/// counters.
		/// </summary>
		public UInt32			mClubID;           // mClubID
		public UInt32			mNetWinRank;       // mNetWinRank
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 552;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			// Worked layout: 4 id + 32 + 32 strings + 12 for EXP, class and menko id + 300 comment
			// + 24 run/win counters + 8 totals + 4 nickname + 4 medals + 32 horse name + 16 for
			// the two 64-bit record fields + 8 time and rank + 4 grade + 48 Easy/Hard counters +
			// 16 Net counters + 8 club and rank = 552.
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ═╟┬ь╩ё╤ЙID
			bw.Write( mUserID );
			
			//бю ═╟┬ь╩ё╤ЙЁ╞╫ж(32bytes)
			bw.Write( ConvUtil.Conv.StringToByte( mUserName, mUserNameLen  ) );
			
			//бю ═╟┬ь╩ё╤ЙSNS(Twitter)ё╤═С╩ь║ПЁ╞╫ж(32bytes)
			bw.Write( ConvUtil.Conv.StringToByte( mTwitterID, mTwitterIDLen  ) );
			
			//бю ═╟┬ь╩ё╤ЙЁ╞╫ж
			bw.Write( mOwnerEXP );
			
			//бю ё╤¤╠┼╟╩╠╬╗
			bw.Write( mOwnerClass );
			
			//бю ├у╚╬конск(ен║П╓╝)
			bw.Write( mMenkoID );
			
			//бю ═╟┬ь╩ё╤Й═э╨ё╤═С╩ь║П Ё╞╫ж(300bytes)
			bw.Write( ConvUtil.Conv.StringToByte( mUserComment, mUserCommentLen ) );
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				// Every counter array is written in full, indices 0 to 2. The arrays must keep at
				// least three entries or the loop throws, and extra entries are skipped.
				bw.Write( mRaceRunCount[i] );
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				bw.Write( mRaceWinCount[i] );
			}
			
			//бю ╞м╬╩┤ь╩§║═(ё╨╨┼╧в═╟┬ь╩ё╤Й(с╭┼╔▓╬╩п╞м╬╩═╝)
			bw.Write( mRaceRunTotal );
			
			//бю ╞м╬╩╔╧ло┤ь╩§║═(
			bw.Write( mRaceWinTotal );
			
			//бю ═╟┬ь╩ё╤Й├м╘╫
			for ( int i=0; i<2; ++i ) {
				bw.Write( mNickName[i] );
			}
			
			//бю ╡Б╙╖мР
			for ( int i=0; i<4; ++i ) {
				bw.Write( mMedals[i] );
			}
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙД(32bytes)
			for ( int i=0; i<32; ++i ) {
				bw.Write( mRecordHorseName[i] );
			}
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙД⌠
			bw.Write( mRecordHorseID );
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэЙ
			bw.Write( mRecordDate );
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэлж
			bw.Write( mRecordTime );
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэ╨╔
			bw.Write( mRecordRank );
			
			//бю ═╟┬ь╩ё╤Й¤╠═╟┬ь╩ё╤Й¤╠есьц
			bw.Write( (int)mOwnerGrade );
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы
			for ( int i=0; i<3; ++i ) {
				bw.Write( mRaceRunCountEasy[i] );
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы
			for ( int i=0; i<3; ++i ) {
				bw.Write( mRaceWinCountEasy[i] );
			}
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы
			for ( int i=0; i<3; ++i ) {
				bw.Write( mRaceRunCountHard[i] );
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы
			for ( int i=0; i<3; ++i ) {
				bw.Write( mRaceWinCountHard[i] );
			}
			
			//бю ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы
			bw.Write( mRaceRunCountNetRank );
			
			//бю ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			bw.Write( mRaceWinCountNetRank );
			
			//бю ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			bw.Write( mRaceRunCountNetGrow );
			
			//бю ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			bw.Write( mRaceWinCountNetGrow );
			
			//бю mClubID
			bw.Write( mClubID );
			
			//бю mNetWinRank
			bw.Write( mNetWinRank );
			
			// The returned array is 552 bytes only if each ConvUtil.Conv string block has its
			// stated length. Otherwise every later field sits at a different offset.
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ═╟┬ь╩ё╤ЙID
			mUserID = br.ReadUInt32();
			
			//бю ═╟┬ь╩ё╤ЙЁ╞╫ж(32bytes)
			mUserName = ConvUtil.Conv.GetString( br, mUserNameLen );
			
			//бю ═╟┬ь╩ё╤ЙSNS(Twitter)ё╤═С╩ь║ПЁ╞╫ж(32bytes)
			mTwitterID = ConvUtil.Conv.GetString( br, mTwitterIDLen );
			
			//бю ═╟┬ь╩ё╤ЙЁ╞╫ж
			mOwnerEXP = br.ReadUInt32();
			
			//бю ё╤¤╠┼╟╩╠╬╗
			mOwnerClass = br.ReadUInt32();
			
			//бю ├у╚╬конск(ен║П╓╝)
			mMenkoID = br.ReadUInt32();
			
			//бю ═╟┬ь╩ё╤Й═э╨ё╤═С╩ь║П Ё╞╫ж(300bytes)
			mUserComment = ConvUtil.Conv.GetString( br, mUserCommentLen );
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				// Reads fill the existing arrays in place, in the same order as ToArray. Adding a
				// field here without the matching write misaligns everything read after it.
				mRaceRunCount[i] = br.ReadUInt32();
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				mRaceWinCount[i] = br.ReadUInt32();
			}
			
			//бю ╞м╬╩┤ь╩§║═(ё╨╨┼╧в═╟┬ь╩ё╤Й(с╭┼╔▓╬╩п╞м╬╩═╝)
			mRaceRunTotal = br.ReadUInt32();
			
			//бю ╞м╬╩╔╧ло┤ь╩§║═(
			mRaceWinTotal = br.ReadUInt32();
			
			//бю ═╟┬ь╩ё╤Й├м╘╫
			for ( int i=0; i<2; ++i ) {
				mNickName[i] = br.ReadUInt16();
			}
			
			//бю ╡Б╙╖мР
			for ( int i=0; i<4; ++i ) {
				mMedals[i] = br.ReadByte();
			}
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙД(32bytes)
			for ( int i=0; i<32; ++i ) {
				// Fills the existing 32-byte buffer in place, and no terminator is looked for: all
				// 32 bytes are always consumed.
				mRecordHorseName[i] = br.ReadByte();
			}
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙД⌠
			mRecordHorseID = br.ReadUInt64();
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэЙ
			mRecordDate = br.ReadUInt64();
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭэлж
			mRecordTime = br.ReadUInt32();
			
			//бю ═╟┬ь╩ё╤ЙД⌠╩ё╤ЙДЭ╨╔
			mRecordRank = br.ReadUInt32();
			
			//бю ═╟┬ь╩ё╤Й¤╠═╟┬ь╩ё╤Й¤╠есьц
			mOwnerGrade = (OWNER_GRADE)br.ReadInt32();
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				mRaceRunCountEasy[i] = br.ReadUInt32();
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				mRaceWinCountEasy[i] = br.ReadUInt32();
			}
			
			//бю ║В═о╞м╬╩┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				mRaceRunCountHard[i] = br.ReadUInt32();
			}
			
			//бю ║В═о╞м╬╩╔╧ло┤ь╩§(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			for ( int i=0; i<3; ++i ) {
				mRaceWinCountHard[i] = br.ReadUInt32();
			}
			
			//бю ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			mRaceRunCountNetRank = br.ReadUInt32();
			
			//бю ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			mRaceWinCountNetRank = br.ReadUInt32();
			
			//бю ═Can╞м╬╩┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			mRaceRunCountNetGrow = br.ReadUInt32();
			
			//бю ═Can╞м╬╩╔╧ло┤ь╩§╙ы╞м╬╩═╝═не╙дЙП(0=╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(x=Ф┘ыл╬Йк╞ы)
			mRaceWinCountNetGrow = br.ReadUInt32();
			
			//бю mClubID
			mClubID = br.ReadUInt32();
			
			//бю mNetWinRank
			mNetWinRank = br.ReadUInt32();
		}
	}

//**********************************************************
//  ┌▀зд╧Е
//**********************************************************
	public class MatchInfo {
		/// <summary>
		/// Composite match record. On the wire it holds the race info, the 8-byte mRaceDataID, the
		/// nested user record, the horse record, mGhostID, and then the 64-bit mOpenFrom and
		/// mOpenTwrd, in that order.
		/// </summary>
		public RaceInformation	mRaceInfo = new RaceInformation();         // ╞м╬╩╧в
		public UInt64			mRaceDataID;       // ┌▀зд ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
		/// <summary>
		/// Contributes 552 bytes when its strings fill their length constants. With the three
		/// 64-bit ids and the two open fields taking 40 bytes, the 1054 in DATA_SIZE leaves 462
		/// bytes for the race and horse blocks.
		/// </summary>
		public RaceUserData		mRaceUser = new RaceUserData();        // ═м┬ьСь©ъ╧в
		public HorseData		mHorseData = new HorseData();      // ║ь╬©╧в
		public UInt64			mGhostID;          // Bе╔Ч ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
		public UInt64			mOpenFrom;         // ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		public UInt64			mOpenTwrd;         // ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 1054;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			// Children are serialized through their own ToArray and appended as raw bytes, so no
			// separators or lengths mark where one ends and the next begins.
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ╞м╬╩╧в
			bw.Write( mRaceInfo.ToArray() );

			//бю ┌▀зд ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
			bw.Write( mRaceDataID );
			
			//бю ═м┬ьСь©ъ╧в
			bw.Write( mRaceUser.ToArray() );

			//бю ║ь╬©╧в
			bw.Write( mHorseData.ToArray() );
			
			//бю Bе╔Ч ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
			bw.Write( mGhostID );
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			bw.Write( mOpenFrom );
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			bw.Write( mOpenTwrd );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				// The nested objects are reused, not replaced. Reading updates the existing
				// mRaceInfo, mRaceUser and mHorseData instances, so references held elsewhere see
				// the new values.
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {

			//бю ╞м╬╩╧в
			mRaceInfo.FromBR( br );

			//бю ┌▀зд ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
			mRaceDataID = br.ReadUInt64();

			//бю ═м┬ьСь©ъ╧в
			mRaceUser.FromBR( br );

			//бю ║ь╬©╧в
			mHorseData.FromBR( br );
			
			//бю Bе╔Ч ID╙ы┬ы┬ы╪Ч(JST)▓╬╩п(с╭┼╔═м┬ьСьЬ╥
			mGhostID = br.ReadUInt64();
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			mOpenFrom = br.ReadUInt64();
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			mOpenTwrd = br.ReadUInt64();
		}
	}

//**********************************************************
//  VsBonusInfo
//**********************************************************
	public class VsBonusInfo {
		/// <summary>
		/// Stored independently of mBonus. All six slots are always written and read whatever this
		/// count holds, and nothing limits it to the range 0 to 6.
		/// </summary>
		public int mBonusCount;
		/// <summary>
		/// Six 4-byte ints. With the count they make DATA_SIZE 28 = 4 + 6 × 4.
		/// </summary>
		public int[] mBonus = new int[6];
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 28;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			bw.Write(mBonusCount);
			for ( int i=0; i<6; ++i ) {
				bw.Write(mBonus[i]);
			}
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			// The count is read first and the six bonus slots after it, matching ToArray, with no
			// check of the count against the slots.
			mBonusCount = br.ReadInt32();
			for ( int i=0; i<6; ++i ) {
				mBonus[i] = br.ReadInt32();
			}
		}
}

//**********************************************************
//  TimeBonusInfo
//**********************************************************
	public class TimeBonusInfo {
		/// <summary>
		/// Three 4-byte ints followed by the ObjectData block. DATA_SIZE 18 counts 12 bytes for the
		/// ints and 6 for the object, the same per-object size that DMatchReward and EventBonusRule
		/// count in their constants.
		/// </summary>
		public int mProb;
		public int mMagRate;
		public int mTimeCount;
		public ObjectData mBonusObj = new ObjectData();
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 18;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			bw.Write(mProb);
			bw.Write(mMagRate);
			bw.Write(mTimeCount);
			// The object's bytes are appended raw after the three ints, so mBonusObj must stay
			// last in both methods.
			bw.Write( mBonusObj.ToArray() );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			mProb = br.ReadInt32();
			mMagRate = br.ReadInt32();
			mTimeCount = br.ReadInt32();
			// Reading the nested object from the shared reader keeps the position in step; on the
			// wire the object comes directly after the three ints.
			mBonusObj.FromBR( br );
		}
}

//**********************************************************
//  DMatchReward
//**********************************************************
	public class DMatchReward {
		/// <summary>
		/// Two single bytes, then two 32-bit ranks: 1 + 1 + 4 + 4 = 10 bytes come before the ten
		/// reward objects.
		/// </summary>
		public byte				mRewardType;
		public byte				mGroup;
		/// <summary>
		/// mRankFrom and mRankTo are copied as given, and nothing checks their order relative to
		/// each other.
		/// </summary>
		public UInt32			mRankFrom;
		public UInt32			mRankTo;
		/// <summary>
		/// Ten slots filled by the constructor and written in index order. At 6 bytes each they
		/// make the 60 in the DATA_SIZE sum.
		/// </summary>
		public ObjectData[]		mRewardObj	= new ObjectData[10];
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 70;	// 1 + 1 + 4 + 4 + 60

		/// <summary>
		/// Populates all ten slots so ToArray and FromBR can call into each element. A slot later
		/// set to null makes both methods throw.
		/// </summary>
		public DMatchReward() {
			for ( int i=0; i<10; ++i ) {
				mRewardObj[i] = new ObjectData();
			}
		}
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			bw.Write(mRewardType);
			bw.Write(mGroup);
			bw.Write(mRankFrom);
			bw.Write(mRankTo);
			for ( int i=0; i<10; ++i ) {
				bw.Write( mRewardObj[i].ToArray() );
			}
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			mRewardType		= br.ReadByte();
			mGroup			= br.ReadByte();
			mRankFrom		= br.ReadUInt32();
			mRankTo			= br.ReadUInt32();
			for ( int i=0; i<10; ++i ) {
				mRewardObj[i].FromBR( br );
			}
		}
	}

//**********************************************************
//  DMatchEntry
//**********************************************************
	public class DMatchEntry {
		/// <summary>
		/// 31-byte entry: 4 + 4 + 8 + 1 + 8 + 1 + 4 + 1. The single-byte fields sit between wider
		/// ones with no padding, because BinaryWriter writes each value back to back.
		/// </summary>
		public UInt32			mDMatchProgramID;  // DM╞м╬╩═╝¤Ф╩╢
		public UInt32			mDMatchDeckID;     // DM╘б©┌¤Ф╩╢
		public UInt64			mHorseID;          // ║ь╬©ICID
		public byte				mStatus;           // ╫┤╠м
		public UInt64			mRaceUnique;       // ▀Дщ╝ UNIQUE╩╢╨Ю
		public byte				mRaceRank;         // ▀Дщ╝║Ь╬©═╝╨Ф
		public UInt32			mPointNum;         // Р╝почжємРжємР
		public byte				mUseItem;          // нр╕гЦ╪╝╦╟р╤э╟ч╨нрогтйуЦ(╟ц╬(╧ией╞(0=Ыч╞с╪Ч└ыгч(0x01:Р╝един╓╝е╧Ыч╞с╪Ч└ыгч─Б┴╦╘(
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 31;
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			bw.Write(mDMatchProgramID);
			bw.Write(mDMatchDeckID);
			bw.Write(mHorseID);
			// mStatus, mRaceRank and mUseItem each take one byte. Widening any of them changes the
			// offsets of every field that follows.
			bw.Write(mStatus);
			bw.Write(mRaceUnique);
			bw.Write(mRaceRank);
			bw.Write(mPointNum);
			bw.Write(mUseItem);
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			mDMatchProgramID	= br.ReadUInt32();
			mDMatchDeckID		= br.ReadUInt32();
			mHorseID			= br.ReadUInt64();
			mStatus				= br.ReadByte();
			mRaceUnique			= br.ReadUInt64();
			mRaceRank			= br.ReadByte();
			mPointNum			= br.ReadUInt32();
			mUseItem			= br.ReadByte();
		}
	}

//**********************************************************
//  DMatchDeck
//**********************************************************
	public class DMatchDeck {
		/// <summary>
		/// Record whose 86 bytes are itemized on DATA_SIZE. The five horse ids are separate fields,
		/// not an array, so adding a sixth id means new code in both methods as well as a new
		/// constant.
		/// </summary>
		public UInt32			mDMatchDeckID;     // DM╘б©┌¤Ф╩╢(╞с┘╗м╚┼╔▓╩╢╨Ю½╝(╲╚0Ы■╔╧4ы|1¤я)
		/// <summary>
		/// mDay is a 64-bit value read and written with no conversion. It is stored exactly as the
		/// caller sets it.
		/// </summary>
		public UInt64			mDay;              // ThisWeek
		public byte				mGroup;            // ═╝╝╢
		public byte				mTeam;             // вЇ╝╝нтбы
		public byte				mBlockType;        // ║Я╙ЛтВ(╟А╝╗Йт╨Ф╗к╢═нп╞м╬╩═╝╝(╟ц╬(╧в(0:╢═нп╞▓╬╩п╞м╬╩═╝Үь╝╝ 1:╢═нп"ДыНэзк╟╕╟р╤обсНэ╬╩═╝Үь╝╝ 2:Йт╨Ф╗к╢═нп╞м╬╩═╝╝ 3:╢═нп╞╫┤╠м ,4:╫┤╠мнтбыЙ╓╨Ф? ╫┤╠м╝тбы█ь╕(
		public UInt64			mHorseID0;         // ║ь╬©ICID1
		public UInt64			mHorseID1;         // ║ь╬©ICID2
		public UInt64			mHorseID2;         // ║ь╬©ICID3
		public UInt64			mHorseID3;         // ║ь╬©ICID4
		public UInt64			mHorseID4;         // ║ь╬©ICID5
		public byte				mSemifinalFLG;     // нтбъ╣╕(╫┤╠м╔РЦ╕(╞с╙Е╨╨║П╪Ч(╙Е╨╨╗╧4╓╨╔ЭвЇ╞§
		/// <summary>
		/// Fixed byte length given to ConvUtil.Conv for mDeckName. The name closes the record and
		/// accounts for its final 30 of the 86 bytes.
		/// </summary>
		public const int		mDeckNameLen = 30;     // ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
		public string			mDeckName = string.Empty;       // ▓╙╞╫\nG╫┤╠мнтбыёЩ═▒╫
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 86; // 4 + 8 + 1 + 1 + 1 + 8 + 8 + 8 + 8 + 8 + 1 + 30

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю DM╘б©┌¤Ф╩╢
			bw.Write( mDMatchDeckID );
			
			//бю ThisWeek
			bw.Write( mDay );
			
			//бю ═╝╝╢
			bw.Write( mGroup );
			
			//бю вЇ╝╝нтбы
			bw.Write( mTeam );
			
			//бю Йт╨Ф╗к╢═нп╞м╬╩═╝╝
			bw.Write( mBlockType );
			
			//бю ║ь╬©ICID1
			bw.Write( mHorseID0 );
			
			//бю ║ь╬©ICID2
			bw.Write( mHorseID1 );
			
			//бю ║ь╬©ICID3
			bw.Write( mHorseID2 );
			
			//бю ║ь╬©ICID4
			bw.Write( mHorseID3 );
			
			//бю ║ь╬©ICID5
			bw.Write( mHorseID4 );
			
			//бю ╫┤╠мнтбы
			bw.Write( mSemifinalFLG );
			
			//бю ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
			bw.Write( ConvUtil.Conv.StringToByte( mDeckName, mDeckNameLen ) );
			
			// The five horse ids fill 40 bytes in index order from mHorseID0 to mHorseID4, between
			// mBlockType and mSemifinalFLG.
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю DM╘б©┌¤Ф╩╢
			mDMatchDeckID = br.ReadUInt32();
			
			//бю ThisWeek
			mDay = br.ReadUInt64();
			
			//бю ═╝╝╢
			mGroup = br.ReadByte();
			
			//бю вЇ╝╝нтбы
			mTeam = br.ReadByte();
			
			//бю Йт╨Ф╗к╢═нп╞м╬╩═╝╝
			mBlockType = br.ReadByte();
			
			//бю ║ь╬©ICID1
			mHorseID0 = br.ReadUInt64();
			
			//бю ║ь╬©ICID2
			mHorseID1 = br.ReadUInt64();
			
			//бю ║ь╬©ICID3
			mHorseID2 = br.ReadUInt64();
			
			//бю ║ь╬©ICID4
			mHorseID3 = br.ReadUInt64();
			
			//бю ║ь╬©ICID5
			mHorseID4 = br.ReadUInt64();
			
			//бю ╫┤╠мнтбы
			mSemifinalFLG = br.ReadByte();
			
			//бю ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
			mDeckName = ConvUtil.Conv.GetString( br, mDeckNameLen );
		}
	}

//**********************************************************
//  DMatchBlock
//**********************************************************
	public class DMatchBlock {
		/// <summary>
		/// 6-byte record: a 32-bit block id followed by two single bytes, in declaration order.
		/// </summary>
		public UInt32			mDMatchBlockID;    // DMатся╙дЙП(╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(╝╖╤Ь1Н2¤¤╤Ь)
		/// <summary>
		/// One byte wide here, the same width as the mBlockType fields in DMatchDeck and
		/// DMatchPointInfo.
		/// </summary>
		public byte				mBlockType;        // ║Я╙ЛтВ(╟А╝╗Йт╨Ф╗к╢═нп╞м╬╩═╝╝(╟ц╬(╧в(0:╢═нп╞▓╬╩п╞м╬╩═╝Үь╝╝ 1:╢═нп"ДыНэзк╟╕╟р╤обсНэ╬╩═╝Үь╝╝ 2:Йт╨Ф╗к╢═нп╞м╬╩═╝╝ 3:╢═нп╞╫┤╠м ,4:╫┤╠мнтбыЙ╓╨Ф? ╫┤╠м╝тбы█ь╕(
		public byte				mEntryPerHorse;    // ║ь╬©ИрэлKеыЙ
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 6;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			bw.Write(mDMatchBlockID);
			bw.Write(mBlockType);
			bw.Write(mEntryPerHorse);
			
			return ms.ToArray();
		}
		
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			mDMatchBlockID = br.ReadUInt32();
			mBlockType = br.ReadByte();
			mEntryPerHorse = br.ReadByte();
		}
	}

//**********************************************************
//  DMatchProgram
//**********************************************************
	public class DMatchProgram {
		/// <summary>
		/// 250-byte program record. In the DATA_SIZE list, each 8*4 is one of the two eight-entry
		/// UInt32 arrays and 16*4 is mPointNum.
		/// </summary>
		public UInt32			mDMatchProgramID;  // DM╞м╬╩═╝¤Ф╩╢
		public byte				mGroup;            // ═╝╝╢
		public UInt32			mDMatchBlockID;    // DMатся╙дЙП(╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(╝╖╤Ь1Н2¤¤╤Ь)
		public UInt64			mEntryFrom;        // ║Ь╬©╟╨
		public UInt64			mEntryTwrd;        // ║Ь╬©(╖
		public UInt64			mRaceTime;         // ╞м╬╩─┌╚╩иж(░┘ёш¤с(╲
		public UInt32			mRaceID;           // ▀Дщ╝ID
		/// <summary>
		/// Fixed 64-byte length used by ConvUtil.Conv for mRaceName in both directions. It sits
		/// between the 32-bit mRaceID and mRaceCategory.
		/// </summary>
		public const int		mRaceNameLen = 64;     // ▀■╛фЁ╞╫ж
		public string			mRaceName = string.Empty;                  // ▀■╛фёЩ═▒╫
		public UInt32			mRaceCategory;     // ▀Дщ╝о╞моЛ╖
		/// <summary>
		/// mRaceRegID and mRegVal are parallel eight-entry arrays. Each is written whole, one after
		/// the other, not as interleaved pairs.
		/// </summary>
		public UInt32[]			mRaceRegID = new UInt32[8];           // ▀Дщ╝√ы╫ичR(SS╝╖╤ьегD
		public UInt32[]			mRegVal = new UInt32[8];           // √ы╫ичR╙Е╨╨║П╪ЧSS╝╖╤ьKеы2¤¤╤ьKеыSS╝╖╤ьегD
		public byte				mCondition;        // нр╕г╞- нр╕г╞-
		public byte				mWeather;          // иўе╧ (Кт╨Ф╗Кт╨Ф╗)
		public byte				mTurf;             // гЯ╞- гЯ╞-
		/// <summary>
		/// Signed 16-bit value, read back with ReadInt16, so it keeps negative numbers and takes 2
		/// bytes.
		/// </summary>
		public short			mRaceRating;       // mRaceRating
		public UInt32			mBonusPointNum;    // ╚юй╥мР(SS╝╖╤ьег";ы|3▓╬╩п╬╩═╝гЛ╝╖╤ьег"гЛ╝"(╕(
		public UInt32			mPointRatio;       // ╓Я╬(╕А╧в1е╫╕ф╨╨(м╫╨╨)
		public UInt32			mPointGroup;       // ╞м╝╢╖(╕╬мРж(╕мРп╞м╬╩═╝(▒(╔Р═╝╝(╢║К╞ы
		/// <summary>
		/// Sixteen 32-bit values ending the record. Every slot is always written, even when zero.
		/// </summary>
		public UInt32[]			mPointNum = new UInt32[16];           // ╠Ґ╝╢╨╞с╪Ч╙Е╨╨║П╪ЧёЬ╤╤ДэмР(╫┤╠махх(╕мР(╕1Тёый╢иж(16мРк╞¤Ф╩╢(╝╖мР(╩╧╝у╟ь╠и(╝╖(╕
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 250; // 4 + 1 + 4 + 8 + 8 + 8 + 4 + 64 + 4 + 8*4 + 8*4 + 1 + 1 + 1 + 2 + 4 + 4 + 4 + 16*4

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			bw.Write(mDMatchProgramID);
			
			//бю ═╝╝╢
			bw.Write(mGroup);
			
			//бю DMатся╙дЙП(╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(╝╖╤Ь1Н2¤¤╤Ь)
			bw.Write(mDMatchBlockID);
			
			//бю ║Ь╬©╟╨
			bw.Write(mEntryFrom);
			
			//бю ║Ь╬©(╖
			bw.Write(mEntryTwrd);
			
			//бю ╞м╬╩─┌╚╩иж(░┘ёш¤с(╲
			bw.Write(mRaceTime);

			//бю ▀Дщ╝ID
			bw.Write(mRaceID);
			
			//бю ▀■╛фЁ╞╫ж
			bw.Write( ConvUtil.Conv.StringToByte( mRaceName, mRaceNameLen ) );
			
			//бю ▀Дщ╝о╞моЛ╖
			bw.Write(mRaceCategory);
			
			//бю ▀Дщ╝√ы╫ичR(SS╝╖╤ьегD
			for ( int i=0; i<8; ++i ) {
				bw.Write(mRaceRegID[i]);
			}
			
			//бю √ы╫ичR╙Е╨╨║П╪ЧSS╝╖╤ьKеыегD
			for ( int i=0; i<8; ++i ) {
				// Runs only after all eight mRaceRegID entries are out, so index i of the two
				// arrays is 32 bytes apart in the output.
				bw.Write(mRegVal[i]);
			}
			
			//бю нр╕г╞-
			bw.Write(mCondition);
			
			//бю иўе╧(Кт╨Ф╗)
			bw.Write(mWeather);
			
			//бю гЯ╞-
			bw.Write(mTurf);

			//бю mRaceRating
			bw.Write(mRaceRating);

			//бю ╚юй╥мР(SS╝╖╤ьег";ы|3▓╬╩п╬╩═╝гЛ╝╖╤ьег"гЛ╝"(╕(
			bw.Write(mBonusPointNum);
			
			//бю ╓Я╬(╕А╧в1е╫╕ф╨╨(м╫╨╨)
			bw.Write(mPointRatio);
			
			//бю ╞м╝╢╖(╕╬мРж(╕мРп╞м╬╩═╝(▒(╔Р═╝╝(╢║К╞ы
			bw.Write(mPointGroup);
			
			//бю ╠Ґ╝╢╨╞с╪Ч╙Е╨╨║П╪ЧёЬ╤╤ДэмР(╫┤╠махх(╕мР(╕1Тёый╢иж(16мРк╞¤Ф╩╢(╝╖мР(╩╧╝у╟ь╠и(╝╖(╕
			for ( int i=0; i<16; ++i ) {
				bw.Write(mPointNum[i]);
			}
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			mDMatchProgramID = br.ReadUInt32();
			
			//бю ═╝╝╢
			mGroup = br.ReadByte();
			
			//бю DMатся╙дЙП(╪Ч╓╨╞с╪Ч╙Е╨╨║П╪Ч(╝╖╤Ь1Н2¤¤╤Ь)
			mDMatchBlockID = br.ReadUInt32();
			
			//бю ║Ь╬©╟╨
			mEntryFrom = br.ReadUInt64();
			
			//бю ║Ь╬©(╖
			mEntryTwrd = br.ReadUInt64();
			
			//бю ╞м╬╩─┌╚╩иж(░┘ёш¤с(╲
			mRaceTime = br.ReadUInt64();
			
			//бю ▀Дщ╝ID
			mRaceID = br.ReadUInt32();
			
			//бю ▀■╛фЁ╞╫ж
			mRaceName = ConvUtil.Conv.GetString(br, mRaceNameLen);
			
			//бю ▀Дщ╝о╞моЛ╖
			mRaceCategory = br.ReadUInt32();
			
			//бю ▀Дщ╝√ы╫ичR(SS╝╖╤ьегD
			for ( int i=0; i<8; ++i ) {
				mRaceRegID[i] = br.ReadUInt32();
			}
			
			//бю √ы╫ичR╙Е╨╨║П╪ЧSS╝╖╤ьKеыегD
			for ( int i=0; i<8; ++i ) {
				mRegVal[i] = br.ReadUInt32();
			}
			
			//бю нр╕г╞-
			mCondition = br.ReadByte();
			
			//бю иўе╧(Кт╨Ф╗)
			mWeather = br.ReadByte();
			
			//бю гЯ╞-
			mTurf = br.ReadByte();
			
			//бю mRaceRating
			mRaceRating = br.ReadInt16();
			
			//бю ╚юй╥мР(SS╝╖╤ьег";ы|3▓╬╩п╬╩═╝гЛ╝╖╤ьег"гЛ╝"(╕(
			mBonusPointNum = br.ReadUInt32();
			
			//бю ╓Я╬(╕А╧в1е╫╕ф╨╨(м╫╨╨)
			mPointRatio = br.ReadUInt32();
			
			//бю ╞м╝╢╖(╕╬мРж(╕мРп╞м╬╩═╝(▒(╔Р═╝╝(╢║К╞ы
			mPointGroup = br.ReadUInt32();
			
			//бю ╠Ґ╝╢╨╞с╪Ч╙Е╨╨║П╪ЧёЬ╤╤ДэмР(╫┤╠махх(╕мР(╕1Тёый╢иж(16мРк╞¤Ф╩╢(╝╖мР(╩╧╝у╟ь╠и(╝╖(╕
			for ( int i=0; i<16; ++i ) {
				mPointNum[i] = br.ReadUInt32();
			}
		}
	}

//**********************************************************
//  DMatchGroup
//**********************************************************
	public class DMatchGroup {
		/// <summary>
		/// 73-byte record: a group byte, a 64-byte title, and two 32-bit bounds (1 + 64 + 4 + 4).
		/// </summary>
		public byte mGroup;            // ═╝╝╢
		public const int mGroupTitleLen = 64;     // ═╝╝╢ёЩ═▒╫Ё╞╫ж
		public string mGroupTitle = string.Empty;                 // ═╝╝╢ёЩ═▒╫
		/// <summary>
		/// mHorsePowFrom and mHorsePowTo are stored as given, with no ordering check between them.
		/// </summary>
		public UInt32 mHorsePowFrom;    // ║ь╬©╔Хсм(
		public UInt32 mHorsePowTo;      // ║ь╬©╔Хсм(╖
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 73; // 1 + 64 + 4 + 4

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ═╝╝╢
			bw.Write( mGroup );
			
			//бю ═╝╝╢ёЩ═▒╫Ё╞╫ж
			bw.Write( ConvUtil.Conv.StringToByte( mGroupTitle, mGroupTitleLen ) );
			
			//бю ║ь╬©╔Хсм(
			bw.Write( mHorsePowFrom );
			
			//бю ║ь╬©╔Хсм(╖
			bw.Write( mHorsePowTo );
			
			return ms.ToArray();
		}

		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ═╝╝╢
			mGroup = br.ReadByte();
			
			//бю ═╝╝╢ёЩ═▒╫Ё╞╫ж
			mGroupTitle = ConvUtil.Conv.GetString( br, mGroupTitleLen );

			//бю ║ь╬©╔Хсм(
			mHorsePowFrom = br.ReadUInt32();
			
			//бю ║ь╬©╔Хсм(╖
			mHorsePowTo = br.ReadUInt32();
		}
	}

//**********************************************************
//  DMatchEntryStatus
//**********************************************************
	public class DMatchEntryStatus {
		/// <summary>
		/// Two 32-bit values, 8 bytes, written and read in declaration order.
		/// </summary>
		public UInt32			mDMatchProgramID;     // DM╞м╬╩═╝¤Ф╩╢
		public UInt32			mEntryNum;            // ║Ь╬©╖результул╝╖╤ьегD
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 8;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			bw.Write( mDMatchProgramID );
			
			//бю ║Ь╬©╖═╝╝╢
			bw.Write( mEntryNum );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) { 
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			mDMatchProgramID = br.ReadUInt32();
			
			//бю ║Ь╬©╖═╝╝╢
			mEntryNum = br.ReadUInt32();
		}
	}

//**********************************************************
//  DMatchPointInfo
//**********************************************************
	public class DMatchPointInfo {
		/// <summary>
		/// 46-byte record (4 + 4 + 4 + 1 + 1 + 1 + 1 + 30). The four single bytes are written
		/// before mDeckName even though mDeckName is declared between mGroup and mTeam, so the
		/// string ends the record.
		/// </summary>
		public UInt32			mRanking;          // ▀Дщ╝ло┤ь
		public UInt32			mTotalPoint;       // мР╨╨
		public UInt32			mDMatchDeckID;     // DM╝п╬ихз✝(╨╔▓╬╩п╞ы╢иж
		public byte				mGroup;            // ═╝╝╢
		public const int		mDeckNameLen = 30;     // ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
		public string			mDeckName = string.Empty;                     // ▓╙╞╫\nG╫┤╠мнтбыёЩ═▒╫
		public byte				mTeam;             // вЇ╝╝нтбы
		public byte				mBlockType;        // ║Я╙ЛтВ(╟А╝╗Йт╨Ф╗к╢═нп╞м╬╩═╝╝(╟ц╬(╧в(0:╢═нп╞▓╬╩п╞м╬╩═╝Үь╝╝ 1:╢═нп"ДыНэзк╟╕╟р╤обсНэ╬╩═╝Үь╝╝ 2:Йт╨Ф╗к╢═нп╞м╬╩═╝╝ 3:╢═нп╞╫┤╠м ,4:╫┤╠мнтбыЙ╓╨Ф? ╫┤╠м╝тбы█ь╕(
		/// <summary>
		/// One byte on the wire. It is written after mBlockType and just before the deck name.
		/// </summary>
		public byte				mRankFixed;        // ло┤ь╟ггд?0=╛ЪЪСщ╝ло┤ь1=ло┤ь╢е╨Д
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 46;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ▀Дщ╝ло┤ь
			bw.Write( mRanking );
			
			//бю мР╨╨
			bw.Write( mTotalPoint );

			//бю DM╝п╬ихз✝(╨╔▓╬╩п╞ы╢иж
			bw.Write( mDMatchDeckID );
			
			//бю ═╝╝╢
			bw.Write( mGroup );
			
			//бю вЇ╝╝нтбы
			bw.Write( mTeam );
			
			//бю Йт╨Ф╗к╢═нп╞м╬╩═╝╝
			bw.Write( mBlockType );
			
			//бю ло┤ь╟ггд?0=╛ЪЪСщ╝ло┤ь1=ло┤ь╢е╨Д
			bw.Write( mRankFixed );
			
			//бю ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
			bw.Write( ConvUtil.Conv.StringToByte( mDeckName, mDeckNameLen ) );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ▀Дщ╝ло┤ь
			mRanking = br.ReadUInt32();
			
			//бю мР╨╨
			mTotalPoint = br.ReadUInt32();
			
			//бю DM╝п╬ихз✝(╨╔▓╬╩п╞ы╢иж
			mDMatchDeckID = br.ReadUInt32();
			
			//бю ═╝╝╢
			mGroup = br.ReadByte();
			
			//бю вЇ╝╝нтбы
			mTeam = br.ReadByte();
			
			//бю Йт╨Ф╗к╢═нп╞м╬╩═╝╝
			mBlockType = br.ReadByte();
			
			//бю ло┤ь╟ггд?0=╛ЪЪСщ╝ло┤ь1=ло┤ь╢е╨Д
			mRankFixed = br.ReadByte();
			
			//бю ▓╙╞╫\nG╫┤╠мнтбыЁ╞╫ж
			mDeckName = ConvUtil.Conv.GetString( br, mDeckNameLen );
		}
	}

//**********************************************************
//  DMatchLockedHorse
//**********************************************************
	public class DMatchLockedHorse {
		/// <summary>
		/// Holds a single 64-bit id, so the record is exactly 8 bytes.
		/// </summary>
		public UInt64			mHorseID;          // ║ь╬©IC┬ы╪Ч(JST)╙дЙП(
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 8;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ║ь╬©IC┬ы╪Ч(JST)╙дЙП(
			bw.Write( mHorseID );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ║ь╬©IC┬ы╪Ч(JST)╙дЙП(
			mHorseID = br.ReadUInt64();
		}
	}

//**********************************************************
//  DMatchProgramStatus
//**********************************************************
	public class DMatchProgramStatus {
		/// <summary>
		/// 5-byte record: a 32-bit program id followed by one status byte.
		/// </summary>
		public UInt32			mDMatchProgramID;  // DM╞м╬╩═╝¤Ф╩╢
		public byte				mRaceStatus;       // нр╕г()еыЙ═о╣(╒0:╥ЇАя╪╘╚╠╝эЙ 1:╫■╨╨╨╪╚╠╝точ 2:╞м╬╩(Ь╥чё
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 5;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			bw.Write( mDMatchProgramID );
			
			//бю нр╕г()еыЙ═о╣(╒0:╥ЇАя╪╘╚╠╝эЙ 1:╫■╨╨╨╪╚╠╝точ 2:╞м╬╩(Ь╥чё
			bw.Write( mRaceStatus );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю DM╞м╬╩═╝¤Ф╩╢
			mDMatchProgramID = br.ReadUInt32();
			
			//бю нр╕г()еыЙ═о╣(╒0:╥ЇАя╪╘╚╠╝эЙ 1:╫■╨╨╨╪╚╠╝точ 2:╞м╬╩(Ь╥чё
			mRaceStatus = br.ReadByte();
		}
	}

//**********************************************************
//  EventBonusTime
//**********************************************************
	public class EventBonusTime {
		/// <summary>
		/// A pair of 64-bit values, 16 bytes. EventBonusConfig embeds eight of these back to back.
		/// </summary>
		public UInt64			mTimeFrom;         // ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		public UInt64			mTimeTwrd;         // ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 16;
		
		/// <summary>
		/// Writes mTimeFrom and then mTimeTwrd, 8 bytes each, and FromBR reads them back in the
		/// same order.
		/// </summary>
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			// ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№
			bw.Write( mTimeFrom );
			
			// ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№
			bw.Write( mTimeTwrd );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			// ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№
			mTimeFrom = br.ReadUInt64();
			
			// ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№
			mTimeTwrd = br.ReadUInt64();
		}
	}

//**********************************************************
//  EventBonusRule
//**********************************************************
	public class EventBonusRule {
		/// <summary>
		/// 20-byte rule: a 2-byte category, two 32-bit values, the 6-byte ObjectData block and a
		/// trailing 32-bit value (2 + 4 + 4 + 6 + 4).
		/// </summary>
		public UInt16			mCategory;         // ▀Дщ╝о╞моЛ╖
		public UInt32			mRegID;            // ▀■╛фj╫ичRj╫ичR(
		public UInt32			mRegVal;           // √ы╫ичR╙Е╨╨║П╪ЧK╝╖мРег
		/// <summary>
		/// Created with the record so FromBR can read into it. On the wire it sits between mRegVal
		/// and mPointRatio.
		/// </summary>
		public ObjectData		mReward = new ObjectData();           // ╙░нС┬ы╪Ч(JST)╙дЙП(
		public UInt32			mPointRatio;       // ╓Я╬(╕
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 20;

		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			// ▀Дщ╝о╞моЛ╖
			bw.Write( mCategory );
			
			// ▀■╛фj╫ичR
			bw.Write( mRegID );
			
			// √ы╫ичR╙Е╨╨║П╪ЧK╝╖мРег
			bw.Write( mRegVal );
			
			// ╙░нС┬ы╪Ч(JST)╙дЙП(
			bw.Write( mReward.ToArray() );
			
			// ╓Я╬(╕
			bw.Write( mPointRatio );
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			// ▀Дщ╝о╞моЛ╖
			mCategory = br.ReadUInt16();
			
			// ▀■╛фj╫ичR
			mRegID = br.ReadUInt32();
			
			// √ы╫ичR╙Е╨╨║П╪ЧK╝╖мРег
			mRegVal = br.ReadUInt32();

			// ╙░нС┬ы╪Ч(JST)╙дЙП(
			mReward.FromBR( br );
			
			// ╓Я╬(╕
			mPointRatio = br.ReadUInt32();
		}
	}

//**********************************************************
//  EventBonusConfig
//**********************************************************
	public class EventBonusConfig {
		/// <summary>
		/// 312-byte config: 24 bytes of ids and dates, then 8 × 16 bytes of time windows and 8 × 20
		/// bytes of rules (24 + 128 + 160 = 312).
		/// </summary>
		public UInt32			mEPBonusID;        // ╚юй╥мРжDе╔Ч8е8едD
		public UInt32			mEventID;          // ║чд╗ID
		public UInt64			mDateFrom;         // ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		public UInt64			mDateTwrd;         // ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
		/// <summary>
		/// All eight time entries are written before any rule, not paired with one, so a reader
		/// takes the eight times as one 128-byte block.
		/// </summary>
		public EventBonusTime[] mTime = new EventBonusTime[8];
		public EventBonusRule[] mRule = new EventBonusRule[8];
		
		// ┼╨│еЖш
		public const int DATA_SIZE = 312;

		/// <summary>
		/// Fills both eight-slot arrays because both methods call into every element. The count of
		/// eight is fixed in the loops, so an array replaced with fewer than eight entries makes
		/// them throw, and entries past eight are ignored.
		/// </summary>
		public EventBonusConfig() {
			for ( int i=0; i<8; ++i ) {
				mTime[i] = new EventBonusTime();
			}
			
			for ( int i=0; i<8; ++i ) {
				mRule[i] = new EventBonusRule();
			}
		}
		
		// ┴ь╨╨
		public virtual byte[] ToArray() {
			var ms	= new MemoryStream(DATA_SIZE);
			var bw	= new BinaryWriter(ms);
			
			//бю ╚юй╥мРжDе╔Ч8е8едD
			bw.Write( mEPBonusID );

			//бю ║чд╗ID
			bw.Write( mEventID );

			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			bw.Write( mDateFrom );
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			bw.Write( mDateTwrd );
			
			//бю ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			for ( int i=0; i<8; ++i ) {
				bw.Write( mTime[i].ToArray() );
			}
			
			//бю ▀■╛фj╫ичR
			for ( int i=0; i<8; ++i ) {
				bw.Write( mRule[i].ToArray() );
			}
			
			return ms.ToArray();
		}
		
		// ╗│я╚
		public virtual void FromArray( byte[] data ) {
			using ( var br = new BinaryReader(new MemoryStream(data)) ) {
				FromBR( br );
			}
		}
		
		// BinaryReader─Б©Ь
		public virtual void FromBR( BinaryReader br ) {
			
			//бю ╚юй╥мРжDе╔Ч8е8едD
			mEPBonusID = br.ReadUInt32();
			
			//бю ║чд╗ID
			mEventID = br.ReadUInt32();
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			mDateFrom = br.ReadUInt64();
			
			//бю ╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			mDateTwrd = br.ReadUInt64();
			
			//бю ═нэв╪Ви%╟╨═┘╧в(нрёь ∙И╪ВУ·▒╫№)
			for ( int i=0; i<8; ++i ) {
				mTime[i].FromBR( br );
			}
			
			//бю ▀■╛фj╫ичR
			for ( int i=0; i<8; ++i ) {
				// Rules are read only after all eight time windows, matching the write order. Each
				// rule takes its 20 bytes from the shared reader.
				mRule[i].FromBR( br );
			}
		}
	}
}
