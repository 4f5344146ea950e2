/*
 * Holds one owner grade rule row and converts it to and from a fixed 36-byte binary record.
 * ToArray writes the fields in declaration order, and FromBR reads them back in exactly that
 * order, so the two must change together. FromArray only wraps a byte array in a reader and hands
 * it to FromBR.
 */
namespace _NetTask
{
	using UnityEngine;
	using System.Net.Sockets;
	using System.IO;
	
	public class OwnerGradeInfo
	{
		public OwnerGradeInfo ()
		{
		}
		
		/// <summary>
		/// MemberwiseClone makes a shallow copy. Every field here is a number or an enum, so the
		/// copy shares nothing with the original.
		/// </summary>
		public OwnerGradeInfo clone () {
			return this.MemberwiseClone () as OwnerGradeInfo;
		}
		
		/// <summary>
		/// Four 4-byte values plus ten 2-byte values give 16 + 12 + 8 = 36 bytes, which matches
		/// what ToArray writes.
		/// </summary>
		public const int DATA_SIZE = 4 + 4 + 4 + 4 +       // mJockeyPoint, mOwnerGrade, mFloorPoint, mCeilPoint
		2 + 2 + 2 + 2 + 2 + 2 +                     // mWinPointUpper, mLosePointUpper, mWinPointSame, mLosePointSame, mWinPointLower, mLosePointLower
		2 + 2 + 2 + 2;                              // mUpBonus, mLosePena, mAboveHorseLevel, mBelowHorseLevel


		public uint             mJockeyPoint;               // 達成が必要な騎手ポイント
		public OWNER_GRADE      mOwnerGrade;                // 住人評価 
		public int              mFloorPoint;                // 住人評価ポイント下限
		public int              mCeilPoint;                 // 住人評価ポイント上限
		
		public short            mWinPointUpper;             // レース開催場勝利ポイント(上級)
		public short            mLosePointUpper;            // レース開催場敗北ポイント(上級)
		public short            mWinPointSame;              // レース開催場勝利ポイント(標準)
		public short            mLosePointSame;             // レース開催場敗北ポイント(標準)
		public short            mWinPointLower;             // レース開催場勝利ポイント(下級)
		public short            mLosePointLower;            // レース開催場敗北ポイント(下級)
		
		public short            mUpBonus;                   // 同じ騎乗馬を使うことで獲得するボーナス値
		public short            mLosePena;                  // ペナルティ（5回に一度）
		public short            mAboveHorseLevel;           // ボーナスの上限となる騎乗馬のレベル
		public short            mBelowHorseLevel;           // ペナルティを与える下限となる騎乗馬のレベル


		// 汎用関数
		public virtual byte[] ToArray () {
			MemoryStream ms = new MemoryStream (DATA_SIZE);
			BinaryWriter w = new BinaryWriter (ms);
			
			w.Write (mJockeyPoint);
			// The grade enum is sent as a 4-byte int. FromBR casts it back, so a number with no
			// named enum member still loads without error.
			w.Write ((int) mOwnerGrade);
			w.Write (mFloorPoint);
			w.Write (mCeilPoint);
			
			w.Write (mWinPointUpper);
			w.Write (mLosePointUpper);
			w.Write (mWinPointSame);
			w.Write (mLosePointSame);
			w.Write (mWinPointLower);
			w.Write (mLosePointLower);
			
			w.Write (mUpBonus);
			w.Write (mLosePena);
			w.Write (mAboveHorseLevel);
			w.Write (mBelowHorseLevel);
			
			// The constructor argument is only the stream's starting capacity; ToArray returns
			// just the bytes actually written.
			return ms.ToArray ();
		}
		
		public virtual void FromArray (byte[] data) {
			using(BinaryReader r = new BinaryReader (new MemoryStream (data))){			
				FromBR (r);
			}
		}		
	
		/// <summary>
		/// Reads from the reader's current position and moves it forward by 36 bytes, so a caller
		/// can also use it while parsing inside a larger message.
		/// </summary>
		public virtual void FromBR (BinaryReader br) {
			mJockeyPoint = br.ReadUInt32 ();
			mOwnerGrade = (OWNER_GRADE) br.ReadInt32 ();
			mFloorPoint = br.ReadInt32 ();
			mCeilPoint = br.ReadInt32 ();
			
			mWinPointUpper = br.ReadInt16 ();
			mLosePointUpper = br.ReadInt16 ();
			mWinPointSame = br.ReadInt16 ();
			mLosePointSame = br.ReadInt16 ();
			mWinPointLower = br.ReadInt16 ();
			mLosePointLower = br.ReadInt16 ();	
			
			mUpBonus = br.ReadInt16 ();
			mLosePena = br.ReadInt16 ();
			mAboveHorseLevel = br.ReadInt16 ();
			mBelowHorseLevel = br.ReadInt16 ();	
		}
	} // OwnerGradeInfo
} // _NetTask
