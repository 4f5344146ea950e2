using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using HTTP;

public class AssetBundleLoader : MonoBehaviour {
  /// <summary>
  /// While a transfer is running, buffered bytes go to disk only once at least this many have
  /// gathered; on completion the rest is written whatever its size.
  /// </summary>
  private const int WriteBlockSize = 8192;
  public const int Status_Error = -1;
  public const int Status_OK = 0;

  int appVersion_;

  Request request_ = null;
  MemoryStream buffer_ = null;
  FileStream file_ = null;

  WWW www_ = null;

  /// <summary>
  /// Reset to Status_OK by download() and load() and set to Status_Error on any failure;
  /// getAssetBundle() returns null unless it is still OK.
  /// </summary>
  int status_;
  /// <summary>
  /// Seconds of frame time gathered by procDownload(), so partial data is drained at most once per
  /// 0.25 s.
  /// </summary>
  float count_ = 0;

  public static string getAdditionalFilePath(int version){
    var sb = GameStatic.getTempStrBuilder();

    sb.AppendFormat("{0}/add/docm_add_and_{1}.obb", Application.temporaryCachePath, version);
    return sb.ToString();
  }

  /// リソース・ダウンロード・オンライン用URL
  public static string getAdditionalResourcesURL(int version){
    var sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("https://downloads.example/doc/additional/docm_add_and_{0}.obb", version);

    // Outside the hard-coded release bundle identifier, a non-empty debug preference URL replaces
    // the download host while keeping the same versioned file name.
    if( Binding.GetBundleIdentifier() != "com.example.DerbyOC" ){
      string url = GameStatic.getPrefString( GameStatic.PrefKey.DebugAdditionalResourcesURL );
      if( url != string.Empty ){
        sb = GameStatic.getTempStrBuilder();
        sb.AppendFormat("{0}/docm_add_and_{1}.obb", url, version);
      }
    }
    return sb.ToString();
  }

  /// リソース・ダウンロード・オフライン用URL
  public static string getAdditionalResourcesFileURL(int version){
    var sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("file://{0}/add/docm_add_and_{1}.obb", Application.temporaryCachePath, version);
    return sb.ToString();
  }

  public void initialize(){
    // Only the first five characters are parsed, e.g. "12345" followed by more text gives 12345; a
    // shorter text is parsed whole, and a failed parse leaves 0.
    var text = (TextAsset)AssetBundleManager.ResourcesLoad("Debug/rev", typeof( TextAsset ) );
    if( text ){
      string infoshort_ = "Version " + Binding.GetBundleVersion().ToString() + ".";
      if( 5 <= text.text.Length ){
        int.TryParse( text.text.Substring(0,5), out appVersion_ );
      }
      else{
        int.TryParse( text.text, out appVersion_ );
      }
    }
    else{
      appVersion_ = 0;
    }
  }

  public bool isVersionCached(int version){
    var filePath = getAdditionalFilePath(version);
    return File.Exists(filePath);
  }

  public void destroy(){
    count_ = 0;
    request_ = null;
    if(www_ != null){
      www_.Dispose();
      www_ = null;
    }
    if( buffer_ != null ){
      buffer_.Dispose();
      buffer_ = null;
    }
    if( file_ != null ){
      file_.Close();
      file_.Dispose();
      file_ = null;
    }
  }

  /// リソースのバージョンを取得
  public int getAppVersion(){
    return appVersion_;
  }

  /// リソースのキャッシュをクリアする
  public void clearCache(){
    var sb = GameStatic.getTempStrBuilder();
    sb.AppendFormat("{0}/add", Application.temporaryCachePath);
    var path = sb.ToString();

    // A missing folder has nothing to delete, so it is only created here, which also lets
    // download() create its file inside it; errors are ignored.
    if( !Directory.Exists(path) ){

      try{
        Directory.CreateDirectory(path);
      }
      catch{
      }
      return;
    }
    try{
      var over = new DirectoryInfo(path);
      var list = over.GetFiles ("docm_add_*.obb");
      if( list != null ){
        foreach(var file in list) {
          file.Delete();
        }
      }
    }
    catch{
    }
  }

  public int getStatus(){
    return status_;
  }

  /// レジューム・ダウンロード
  public bool download(int version){
    // The cache is emptied and the target file created before the request is sent, so a file error
    // returns false without any network traffic.
    destroy();
    // キャッシュを履く
    clearCache();

    HTTP.Request.clearActiveConnections();
    status_ = Status_OK;

    buffer_ = new MemoryStream();
    // ファイルを作る
    try{
      file_ = new FileStream( getAdditionalFilePath(version), FileMode.Create );
    }
    catch{
      status_ = Status_Error;
      GameStatic.debugLog("AssetBundleLoader:download:create file error");
      return false;
    }
    var url = getAdditionalResourcesURL(version);
    request_ = new Request("GET", url );
    request_.Send();
    return true;
  }
  /// レジューム・ダウンロードの進行
  /// true : 終了
  public bool procDownload(){
    if( request_.isDone ){
      if( null != request_.exception ){
        GameStatic.debugLog("AssetBundleLoader:procDownload:" + request_.exception.ToString() );
        status_ = Status_Error;
        return true;
      }
      // On completion the remaining bytes of any size are drained, written and flushed; file_
      // stays open until checkCRC() closes it.
      request_.response.takeBytes(buffer_);
      if( 0 < buffer_.Length ){
        try{
          buffer_.WriteTo( file_ );
          buffer_.SetLength( 0 );
          file_.Flush();
        }
        catch{
          GameStatic.debugLog("AssetBundleLoader:procDownload:Write Error 0");
          status_ = Status_Error;
        }
      }
      return true;
    }
    count_ += Time.deltaTime;
    if( 0.25f <= count_ ){
      // Subtracting keeps the overshoot, e.g. 0.30 becomes 0.05, so drains keep a steady 0.25 s
      // rhythm.
      count_ -= 0.25f;
      if( request_.state != RequestState.Waiting ){
        request_.response.takeBytes(buffer_);
        // Smaller amounts stay in buffer_ for a later drain; a write failure ends the download
        // with Status_Error.
        if( WriteBlockSize <= buffer_.Length ){
          try{
            buffer_.WriteTo( file_ );
            buffer_.SetLength( 0 );
          }
          catch{
            GameStatic.debugLog("AssetBundleLoader:procDownload:Write Error 1");
            status_ = Status_Error;
            return true;
          }
        }
      }
    }
    return false;
  }

  /// キャッシュ読み込み
  public bool load(int version){
    destroy();
    status_ = Status_OK;
    var url = getAdditionalFilePath(version);
    if( ! File.Exists(url) ){
      status_ = Status_Error;
      return false;
    }
    url = getAdditionalResourcesFileURL(version);
    StopAllCoroutines();
    www_ = new WWW( url );
    return true;
  }
  IEnumerator startLoad(string url){
    www_ = new WWW( url );
    yield return www_;
  }
  /// <summary>
  /// Returns true once the WWW has finished; a non-empty error string marks Status_Error, so
  /// callers check getStatus() or getAssetBundle().
  /// </summary>
  public bool procLoad(){
    if( www_.isDone ){
			if( !string.IsNullOrEmpty( www_.error ) ){
        status_ = Status_Error;
      }
      return true;
    }
    return false;
  }
  public AssetBundle getAssetBundle(){
    if(status_ != Status_OK){
      return null;
    }
    return www_ != null ? www_.assetBundle : null;
  }

  public bool checkCRC(out int crc, int version, int desired){
    crc = 0;
    // Any stream still open from the download is flushed and closed first, so the whole file is on
    // disk before it is reopened for reading.
    if( file_ != null ){
      try{
        file_.Flush();
        file_.Close();
      }
      catch{
      }
      file_ = null;
    }
    var path_ = getAdditionalFilePath(version);
    if( !File.Exists(path_) ){
      return false;
    }
    try{
      file_ = new FileStream( path_, FileMode.Open);
      uint[] crcTable = new uint[256];

      uint c;

      // Builds the standard CRC-32 lookup table from the reflected polynomial; the running value
      // starts at all ones, takes in each byte, and is inverted at the end.
      for (uint i = 0; i < 256; i++)
      {
        c = i;
        for (uint j = 0; j < 8; j++)
        {
          if ((c & 1) > 0)
            c = 0xedb88320 ^ (c >> 1);
          else
            c >>= 1;
        }
        crcTable[i] = c;
      }
      uint res = 0xFFFFFFFF;
      int d;
      while( (d = file_.ReadByte() ) != -1 ){
        var bb = (byte)d;
        res = crcTable[(res ^ bb) & 0xff] ^ (res >> 8);
      }

      // 最終的な値を得る
      res = ~res;
      byte xx0 = (byte)((res >>  0) & 0xFF);
      byte xx1 = (byte)((res >>  8) & 0xFF);
      byte xx2 = (byte)((res >> 16) & 0xFF);
      byte xx3 = (byte)((res >> 24) & 0xFF);
      // Reassembling the four bytes gives the same 32 bits as a signed int, e.g. 0xFFFFFFFF
      // becomes -1, so desired must be given in that signed form.
      crc = xx0 | xx1 << 8 | xx2 << 16 | xx3 << 24;

      file_.Close();
      file_.Dispose();
      return crc == desired;
    }
    catch{
    }
    return false;
  }
}
