/*
 * Maps error codes to common dialog IDs and checks owner names and passwords before they are sent.
 * The check methods return an Error value, with Error.None meaning success, which a caller can
 * pass to createDialog() to show the matching dialog.
 */
using UnityEngine;

// サーバーエラー対応
public class CommonError
{
  public enum Error{
    AP,                     // AP不足
    DP,                     // DP不足
    CP,                     // CP不足

    EmptyName,              // 空の名前
    PassLength,             // 短いパスワード
    PassMismatch,           // パスワード確認エラー
    HorseName,              // 馬の名前のエラー
    InviteCode,             // 無効な招待コード

    Connect,                // 通信エラー
    Load,                   // データロード失敗
    InvalidChar,            // 禁則文字
    Login,                  // ログインに失敗

    OwnerNameLen,           // オーナー名 文字数
    EmptyPass,              // パスワード空文字
    UsedOwnerName,          // 使用済みオーナー名

    InputEmpty,             // 入力が空文字
    OldPass,                // 過去使用したパスワード

    CommentLength,          // コメントの長さ
    MailEmpty,              // メールアドレス入力空
    InviteDuplicate,        // 招待が重複
    InvalidMailChar,        // メールアドレスで禁則文字を利用
    Num,
    None,
  }

  /// <summary>
  /// Indexed by the ordinal of Error, so its entries must stay in the same order as the enum up to
  /// Num; both HorseName and InvalidChar show ErrorProhibitChar.
  /// </summary>
  static readonly CommonDialog.ID[] Table = {
    CommonDialog.ID.NotEnoughAT,                // AP不足
    CommonDialog.ID.NotEnoughDP,                // DP不足
    CommonDialog.ID.NotEnoughCP,                // CP不足

    CommonDialog.ID.ErrorEmptyName,             // 空の名前
    CommonDialog.ID.ErrorPassLenOver,           // 短いパスワード
    CommonDialog.ID.ErrorPassMismatch,          // パスワード確認エラー
    CommonDialog.ID.ErrorProhibitChar,          // 馬の名前のエラー
    CommonDialog.ID.ErrorWrongInvite,           // 無効な招待コード

    CommonDialog.ID.ErrorConnection,            // 通信エラー
    CommonDialog.ID.ErrorLoading,               // データロード失敗
    CommonDialog.ID.ErrorProhibitChar,          // 禁則文字
    CommonDialog.ID.ErrorLogin,                 // ログインに失敗

    CommonDialog.ID.ErrorOwnerNameLen,          // オーナー名 文字数
    CommonDialog.ID.ErrorEmptyPass,             // パスワード空文字
    CommonDialog.ID.ErrorAlreadyUsedOwnerName,  // 使用済みオーナー名

    CommonDialog.ID.ErrorInputEmpty,            // 入力が空文字
    CommonDialog.ID.ErrorOldPass,               // 過去使用したパスワード

    CommonDialog.ID.ErrorCommentLength,         // コメントの長さ
    CommonDialog.ID.ErrorMailEmpty,             // メールアドレス入力空
    CommonDialog.ID.ErrorInviteDuplicate,       // 招待が重複
    CommonDialog.ID.ErrorInvalidMailChar,       // メールアドレスで禁則文字を利用
  };

  public static GameObject createDialog(Error error, CommonDialog.OnClickButton onClick){
    // Num and None have no table entry, so they yield null instead of a dialog.
    if( Error.Num <= error ){
      return null;
    }
    CommonDialog.ID id = Table[ (int)error ];

    var db = GameContext.instance.mCommonDialogDB;
    return db.createDialog( id, onClick, true, -22f );
  }

  /// <summary>
  /// オーナー名・チェック
  /// </summary>
  public static Error checkName( string name ){
    if( string.IsNullOrEmpty( name ) ) {
      return Error.EmptyName;
    }
    // Length comes from StringCheck.getLength rather than string.Length; more than 16 fails, so
    // exactly 16 is allowed.
    int length = _NetTask.StringCheck.getLength( name );
    if( length > 16 ){
      return Error.OwnerNameLen;
    }
    return Error.None;
  }

  /// <summary>
  /// パスワード・チェック
  /// </summary>
  public static Error checkPass( string pass ) {
    if( string.IsNullOrEmpty(pass) ){
      return Error.EmptyPass;
    }
    int passLength = pass.Length;
    // Only 6 to 8 characters pass: a 5- or 9-character password gives PassLength, and this is
    // checked before the character check.
    if( (passLength < 6) || ( 8 < passLength ) ){
      return Error.PassLength;
    }
    if( !_NetTask.StringCheck.checkPassString( pass ) ){
      return Error.InvalidChar;
    }
    return Error.None;
  }

  /// <summary>
  /// オーナー名・パスワード・チェック
  /// </summary>
  public static Error checkNamePass( string name, string pass ){
    // Name errors take priority: with both an empty name and an empty password, EmptyName is
    // returned.
    Error error = checkName( name );
    if( error != Error.None ){
      return error;
    }
    error = checkPass( pass );
    if( error != Error.None ){
      return error;
    }
    return Error.None;
  }
}
