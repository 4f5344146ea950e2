/*
 * Builds the text of automatic posts from format strings in the CommonText table, filled with the
 * owner's name and other values. The check methods compare previous and new win records. They
 * detect a newly won race that completes all races of its grade, a horse completing a set of race
 * bits, a win total hitting a milestone, or a horse's first win in its first flag word. Each
 * returns an empty string when nothing qualifies. All of them share GameStatic.TempStrBuilder,
 * clearing it before formatting and copying it out with ToString().
 */
using UnityEngine;
using System.Collections;
using _NetTask;

public class CreateTweetMessage
{
  public static int todayBorn_ = 0;
  enum Status{
    OK      = 0,
    ErrorParse,
  }
  //-----------------------------------------------------------
  public static string get(AutoTweet.ID id){
    switch( id ){
      case AutoTweet.ID.G1All:
      return msgWinAll(AutoTweet.KeyID.TwtG1);

      case AutoTweet.ID.G2All:
      return msgWinAll(AutoTweet.KeyID.TwtG2);

      case AutoTweet.ID.G3All:
      return msgWinAll(AutoTweet.KeyID.TwtG3);

      case AutoTweet.ID.OPSPAll:
      return msgWinAll(AutoTweet.KeyID.TwtSP);

    }
    return string.Empty;
  }

  static string msgOwnerLevelUp(){
    var userData = GameContext.instance.mUserData;
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
    // The rank is derived from the user's experience points and passed after the name.
    uint rank = OwnerRankExpTable.GetRank( userData.mGamePoint.mEXP );

    var form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtOwnerLevel] );

    GameStatic.TempStrBuilder.Length = 0;
    GameStatic.TempStrBuilder.AppendFormat( form, userData.mUserName, rank );

    return GameStatic.TempStrBuilder.ToString();
  }
  static string msgRegist(){
    var userData = GameContext.instance.mUserData;
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);

    var form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtRegist] );

    GameStatic.TempStrBuilder.Length = 0;
    GameStatic.TempStrBuilder.AppendFormat( form, userData.mUserName );

    return GameStatic.TempStrBuilder.ToString();
  }

  static string msgWinAll(AutoTweet.KeyID id){
    var userData = GameContext.instance.mUserData;
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);

    var form = table.get( AutoTweet.Key[(int)id] );

    GameStatic.TempStrBuilder.Length = 0;
    GameStatic.TempStrBuilder.AppendFormat( form, userData.mUserName );
    return GameStatic.TempStrBuilder.ToString();
  }
  /// <summary>
  /// Fills the template with the owner name and the horse name, in that order.
  /// </summary>
  static string create(AutoTweet.KeyID id, HorseData horse){
    var userData = GameContext.instance.mUserData;
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
    var form = table.get( AutoTweet.Key[(int)id] );
    GameStatic.TempStrBuilder.Length = 0;
    GameStatic.TempStrBuilder.AppendFormat( form, userData.mUserName, horse.mName );
    return GameStatic.TempStrBuilder.ToString();
  }

  public static string checkOwnerWinAndPost( int[] prevRaceWinFlag, int[] nextRaceWinFlag ){
    var race = GameContext.instance.mRaceParam;
    DOCMParam.RaceProgram program;


    // BitArray packs each int's 32 bits in turn, so race index i maps to bit i % 32 of element i /
    // 32, e.g. index 35 is bit 3 of element 1.
    var prev = new System.Collections.BitArray( prevRaceWinFlag );
    var next = new System.Collections.BitArray( nextRaceWinFlag );

    // RACE_GRADE_MAX marks that no newly won race with a known program has been found.
    DOCMParam.GRADE gradeTweet = DOCMParam.GRADE.RACE_GRADE_MAX;
    AutoTweet.ID tweet = AutoTweet.ID.G1All;
    for( int i = 0; i < next.Count; ++i ){
      // The first race whose bit turned from 0 to 1 and has a program decides the grade; a grade
      // outside the four handled ones ends with no message, and the break after the switch stops
      // the scan.
      if( !prev.Get(i) && next.Get(i) ){
        if( race.TryGetRaceProgram( (uint)i, out program ) ){
          gradeTweet = program.mRaceGrade;
          switch( program.mRaceGrade ){
            case DOCMParam.GRADE.RACE_GRADE_G1:
            tweet = AutoTweet.ID.G1All;
            break;
            case DOCMParam.GRADE.RACE_GRADE_G2:
            tweet = AutoTweet.ID.G2All;
            break;
            case DOCMParam.GRADE.RACE_GRADE_G3:
            tweet = AutoTweet.ID.G3All;
            break;
            case DOCMParam.GRADE.RACE_GRADE_OPEN_SP:
            tweet = AutoTweet.ID.OPSPAll;
            break;
            default:
            return string.Empty;
          }
          break;
        }
      }
    }
    if( gradeTweet == DOCMParam.GRADE.RACE_GRADE_MAX ){
      return string.Empty;
    }
    // Every race index with a program of that grade must now be set; one missing win cancels the
    // message.
    for( int i = 0; i < next.Count; ++i ){
      if( race.TryGetRaceProgram( (uint)i, out program ) ){
        if( program.mRaceGrade != gradeTweet ){
          continue;
        }
        if( !next.Get(i) ){
          return string.Empty;
        }
      }
    }
    return get( tweet );
  }
  static bool winMale4( ulong winFlag ){
    if( ( winFlag & ((ulong)1 <<  4) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 10) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 17) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 18) ) == 0UL ) return false;
    return true;
  }

  static bool winFemale4( ulong winFlag ){
    if( ( winFlag & ((ulong)1 <<  3) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 <<  9) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 16) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 19) ) == 0UL ) return false;
    return true;
  }

  static bool winClassic3( ulong winFlag ){
    if( ( winFlag & ((ulong)1 <<  4) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 10) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 17) ) == 0UL ) return false;
    return true;
  }

  static bool winFemale3( ulong winFlag ){
    if( ( winFlag & ((ulong)1 <<  3) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 <<  9) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 16) ) == 0UL ) return false;
    return true;
  }

  static bool winAutumn3( ulong winFlag ){
    if( ( winFlag & ((ulong)1 << 18) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 22) ) == 0UL ) return false;
    if( ( winFlag & ((ulong)1 << 25) ) == 0UL ) return false;
    return true;
  }

  /// <summary>
  /// Exactly two of the three bits must be set; all three set returns false.
  /// </summary>
  static bool winMale2( ulong winFlag ){
    int count = 0;
    if( ( winFlag & ((ulong)1 <<  4) ) != 0UL ) ++count;
    if( ( winFlag & ((ulong)1 << 10) ) != 0UL ) ++count;
    if( ( winFlag & ((ulong)1 << 17) ) != 0UL ) ++count;
    return count == 2;
  }

  static bool winFemale2( ulong winFlag ){
    int count = 0;
    if( ( winFlag & ((ulong)1 <<  3) ) != 0UL ) ++count;
    if( ( winFlag & ((ulong)1 <<  9) ) != 0UL ) ++count;
    if( ( winFlag & ((ulong)1 << 16) ) != 0UL ) ++count;
    return count == 2;
  }

  public static string checkHorseWinAndPost( HorseData horse, ulong[] prevG1WinFlag, ulong[] nextG1WinFlag ){
    // XOR leaves exactly the bits that changed between the two records; only the first word is
    // examined.
    var bitFlag = prevG1WinFlag[0] ^ nextG1WinFlag[0] ;
    for( int i = 0; i < 64; ++i ){
      if( (bitFlag & ((ulong)1<<i)) != 0UL ) {
        switch( i ) {
          // For each changed bit, the four-race sets are tried first, then the three-race sets,
          // then the two-of-three sets, and the first complete set returns its message. E.g. bits
          // 4 and 10 set, with 10 new: the four- and three-race checks fail without bit 17, while
          // winMale2 counts two and yields TwtM2.
          case 17: case 18: case 4: case 10:
            if( winMale4( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtM4, horse);
            }
          break;
          case 16: case 19: case 3: case 9:
            if( winFemale4( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtF4, horse);
            }
          break;
        }

        switch( i ) {
          case 17: case 4: case 10:
            if( winClassic3( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtC3, horse);
            }
          break;
          case 16: case 3: case 9:
            if( winFemale3( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtF3, horse);
            }
          break;
          case 18: case 22: case 25:
            if( winAutumn3( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtO3, horse);
            }
          break;
        }

        switch( i ) {
          case 4: case 10: case 17:
            if( winMale2( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtM2, horse);
            }
          break;
          case 3: case 9: case 16:
            if( winFemale2( nextG1WinFlag[0] ) ) {
              return create(AutoTweet.KeyID.TwtF2, horse);
            }
          break;
        }
      }
    }
    return string.Empty;
  }

  public static string checkUserTotalWin(uint prevWin, UserData next){
    uint total = 0;
    string form = string.Empty;
    // The total adds the counts from all three win-count collections.
    foreach( var win in next.mPlayData.mRaceWinCount ) {
      total += win;
    }
    foreach( var win in next.mPlayData.mRaceWinCountEasy ) {
      total += win;
    }
    foreach( var win in next.mPlayData.mRaceWinCountHard ) {
      total += win;
    }
    // An unchanged total posts nothing; a changed total posts only when it lands exactly on 10,
    // 30, 50, 100, 300, 500 or 1000, e.g. going from 99 to 101 skips the 100 message.
    if( total == prevWin ){
      return string.Empty;
    }
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
    GameStatic.TempStrBuilder.Length = 0;
    if( total == 1000 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin1000] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 500 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin500] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 300 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin300] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 100 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin100] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 50 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin50] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 30 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin30] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    else if( total == 10 ) {
      form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.TwtWin10] );
      GameStatic.TempStrBuilder.AppendFormat( form, next.mUserName );
    }
    // With no milestone matched, nothing was appended after clearing, so the result is empty.
    return GameStatic.TempStrBuilder.ToString();
  }
  public static string checkHorse1stWin(string ownerName, string raceName, HorseData horse, ulong[] prevG1WinFlag, ulong[] nextG1WinFlag ){
    // Only a horse whose first flag word was zero and is now non-zero counts, so the message comes
    // once, when that word gets its first bit.
    if( prevG1WinFlag[0] != 0 || nextG1WinFlag[0] == 0 ){
      return string.Empty;
    }
    var table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
    var form = table.get( AutoTweet.Key[(int)AutoTweet.KeyID.Twt1stG1] );
    GameStatic.TempStrBuilder.Length = 0;
    // The template receives the owner name, horse name and race name, in that order.
    GameStatic.TempStrBuilder.AppendFormat( form, ownerName, horse.mName, raceName );

    return GameStatic.TempStrBuilder.ToString();
  }
}
