/*
 * Keeps the Twitter access token of the current user in a static field, moving it to and from
 * per-user storage through Binding, and starts a PostTweet object to send a message.
 * loadAccessToken() clears everything when the user has no linked Twitter id, and otherwise fills
 * the token only while it is still null. saveAccessToken() and removeAccessToken() write the pair
 * under the user's id.
 */
using UnityEngine;
using _NetTask;

public class AutoTweet {
  public static TwitterR.AccessTokenResponse accessTokenResponce_ = null;

  /// <summary>
  /// These event IDs are what CreateTweetMessage.get() receives; KeyID separately indexes Key.
  /// </summary>
  public enum ID {
    First     = 0,    // 初回ログイン
    Login     = 1,    // ログイン
    BuyLand   = 2,    // 土地を購入した
    OwnerLevelUp = 3, // オーナーランクアップ
    HorseBorn = 4,    // 出生した
    Regist    = 5,    // 登録した

    G1All     = 6,    // G1を全制覇した
    G2All     = 7,    // G2を全制覇した
    G3All     = 8,    // G3を全制覇した
    OPSPAll   = 9,    // OP/SPレースを全制覇した
  };

  public enum KeyID{
    TwtFirst,           // 初回ログイン
    TwtLogin,           // ログイン
    TwtG1,              // G1全制覇
    TwtG2,              // G2全制覇
    TwtG3,              // G3全制覇
    TwtSP,              // OP/SP全制覇
    TwtOP,

    TwtM4,              // 4歳牡
    TwtF4,              // 4歳牝
    TwtC3,              // 3歳クラシック
    TwtF3,              // 3歳牝
    TwtO3,              // 3歳G1・8/9/10月

    TwtM2,              // 牡 3歳２冠
    TwtF2,              // 牝 3歳２冠


    TwtWin10,
    TwtWin30,
    TwtWin50,
    TwtWin100,
    TwtWin300,
    TwtWin500,
    TwtWin1000,
    Twt1stG1,
    TwtOwnerLevel,

    TwtRegist,
    TwtNone,
  }

  /// <summary>
  /// Holds the text-table key for each KeyID in the same order, with TwtNone as the length and no
  /// entry of its own; a new KeyID needs its string at the matching position.
  /// </summary>
  public static readonly string[] Key = new string[(int)KeyID.TwtNone]{
    "TwtFirst",
    "TwtLogin",
    "TwtG1",
    "TwtG2",
    "TwtG3",
    "TwtSP",
    "TwtOP",
    "TwtM4",
    "TwtF4",
    "TwtC3",
    "TwtF3",
    "TwtO3",
    "TwtM2",
    "TwtF2",
    "TwtWin10",
    "TwtWin30",
    "TwtWin50",
    "TwtWin100",
    "TwtWin300",
    "TwtWin500",
    "TwtWin1000",
    "Twt1stG1",
    "TwtOwnerLevel",
    "TwtRegist",
  };

  public static void initialize(){
    loadAccessToken();
  }

  static void loadAccessToken(){
    var userData = GameContext.instance.mUserData;
    if(string.IsNullOrEmpty(userData.mTwitterID)){
      removeAccessToken();
      return;
    }
    if(accessTokenResponce_ == null){
      var id = userData.mUserID.ToString();
      var token = Binding.GetAccessToken(id);
      var secret = Binding.GetAccessSecret(id);
      // A token is kept only when both the token and the secret are non-empty.
      if(!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(secret)){
        accessTokenResponce_ = new TwitterR.AccessTokenResponse();
        accessTokenResponce_.Token = token;
        accessTokenResponce_.TokenSecret = secret;
      }
    }
  }

  public static void saveAccessToken(){
    if(AutoTweet.accessTokenResponce_ != null){
      var id = GameContext.instance.mUserData.mUserID.ToString();
      if(string.IsNullOrEmpty(id)){
        return;
      }
      Binding.SetAccessToken(AutoTweet.accessTokenResponce_.Token, id);
      Binding.SetAccessSecret(AutoTweet.accessTokenResponce_.TokenSecret, id);
    }
  }

  public static void removeAccessToken(){
    accessTokenResponce_ = null;
    var id = GameContext.instance.mUserData.mUserID.ToString();
    if(string.IsNullOrEmpty(id)){
      return;
    }
    Binding.SetAccessToken(string.Empty, id);
    Binding.SetAccessSecret(string.Empty, id);
  }

  public static void createPostTweet(string msg){
    if( string.IsNullOrEmpty(msg)){
      return;
    }
    // An empty message creates nothing; otherwise a new GameObject named PostTweet gets the
    // component and receives the text.
    var obj = new GameObject("PostTweet");
    var pt = obj.AddComponent<PostTweet>();
    pt.start(msg);
  }
}
