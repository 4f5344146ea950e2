/*
 * Keeps user icon textures in memory and as PNG files under the temporary cache path, with
 * Last-Modified strings in separate time files so IconCacheUpdater can send conditional requests.
 * One instance is created by initialize and reached through the instance property. Directory and
 * file names use IDs XORed with a constant mask. load reads the PNGs back once, keeping only the
 * player and friends and deleting the rest. One club icon and up to eight club member icons are
 * held in memory only, alongside a flag callers use to know when the member list was cleared.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*****************************************************************************/
//! 共有アイコン用の画像キャッシュを管理するクラス
public class IconCaches {

    // --------------------------------------//
    // staticメンバ
    // --------------------------------------//
    //! インスタンス保持
    static IconCaches instance_ = null;

    //! IDマスク
    private const uint IDMask = 0x597A61B7;

    // --------------------------------------//
    // メンバ変数
    // --------------------------------------//
    //! キャッシュの格納
    Dictionary<uint, Texture2D> idToCache_;

    //! クラブのアイコンは最大１つしか持たないことにする
    uint clubID_;
    /// <summary>
    /// There is only one club slot: addClub overwrites it for any ID and destroys the previous
    /// texture.
    /// </summary>
    Texture2D clubIcon_;
    string clubLastModified_;

    //! クラブメンバのアイコンキャッシュ
    struct ClubMemberIcon {
      public uint userID_;
      public Texture2D icon_;
      public string lastModified_;
    };
    /// <summary>
    /// Number of filled slots in clubMemberIcons_. Slots 0 to count-1 are valid, and
    /// removeClubMemberIcon keeps them packed.
    /// </summary>
    int numClubMemberIcons_;
    ClubMemberIcon[] clubMemberIcons_ = new ClubMemberIcon[8];
    /// <summary>
    /// Starts true and is raised again by clearClubMemberIcons; only resetClearClubMemberIcons
    /// lowers it.
    /// </summary>
    bool clearClubMemberIcons_ = true;

    //! ロード中判定
    bool loaded_;

    // ファイルのPath
    private static string getImageDirectory() {
      // The result is <temporaryCachePath>/<masked own user ID>/img, so each account's cache lives
      // in its own directory. This reads GameContext, which must already be set up.
      string path = Application.temporaryCachePath;
      uint userid = getUserID(GameContext.instance.mUserData.mUserID);
      StringBuilder b = GameStatic.getTempStrBuilder();
      b.Append(path);
      b.AppendFormat("/{0}/img", userid);
      return b.ToString();
    }

    private static string getTimeDirectory() {
      string path = Application.temporaryCachePath;
      uint userid = getUserID(GameContext.instance.mUserData.mUserID);
      StringBuilder b = GameStatic.TempStrBuilder;
      b.Length = 0;
      b.Append(path);
      b.AppendFormat("/{0}/time", userid);
      return b.ToString();
    }

    private static string getImagePath(uint userID) {
      // File names use the masked ID, as <dir>/<masked>.png; load reverses this with the same XOR.
      userID = getUserID(userID);
      // The directory is turned into a string before the builder below is cleared and reused.
      string dir = getImageDirectory();
      StringBuilder b = GameStatic.TempStrBuilder;
      b.Length = 0;
      b.Append(dir);
      b.AppendFormat("/{0}.png", userID);
      return b.ToString();
    }

    private static string getTimePath(uint userID) {
      userID = getUserID(userID);
      string dir = getTimeDirectory();
      StringBuilder b = GameStatic.TempStrBuilder;
      b.Length = 0;
      b.Append(dir);
      b.AppendFormat("/{0}.t", userID);
      return b.ToString();
    }

    // IDマスク対応
    public static uint getUserID(uint userID) {
      // XOR is its own inverse, so getUserID(getUserID(x)) == x; load relies on this to turn file
      // names back into IDs.
      return userID ^ IDMask;
    }

    private IconCaches() {
      loaded_ = false;
      idToCache_ = new Dictionary<uint, Texture2D>();

      string dir = getImageDirectory();
      // Failures to create the directory are swallowed; later writes then fail inside their own
      // try blocks and are dropped too.
      if (!Directory.Exists(dir)) {    
        try {
          Directory.CreateDirectory(dir); // なければ作る
        } catch {
        }
      }

      dir = getTimeDirectory();
      if (!Directory.Exists(dir)) {    
        try {
          Directory.CreateDirectory(dir); // なければ作る
        } catch {
        }
      }
      clearClubMemberIcons();
    }

    //! 初期化する
    public static void initialize() {
      // Repeated calls keep the existing instance. After destroy or forceDeleteAll, the next call
      // builds a new one and recreates the directories.
      if (instance_ == null) {
        instance_ = new IconCaches();
      }
    }

    //destroy 
    public static void destroy(){
      instance_ = null;
    }

    /***********************************/
    //! インスタンスを取得する
    public static IconCaches instance {
      get {
        return instance_;
      }
    }

    /***********************************/
    //! 検索する
    public Texture2D find(uint userID) {
      Texture2D tex = null;
      if (idToCache_.TryGetValue(userID, out tex)) {
        return tex;
      } else {
        // サーバー側がおかしい時
        if( 1001 <= userID && 1010 >= userID ){ // 1_001 ～ 1_010
          tex = AssetBundleManager.ResourcesLoad("umako_ownericon") as Texture2D;
        }
        return tex;
      }
    }
    /***********************************/
    //! クラブアイコンの取得
    public Texture2D findClub(uint clubID) {
      return (clubID_ == clubID) ? clubIcon_ : null;
    }

    /***********************************/
    //! クラブアイコンの最終更新日の取得
    public string findClubLastModified(uint clubID) {
      return (clubID_ == clubID) ? clubLastModified_ : null;
    }

    /***********************************/
    //! 追加する
    public void add(uint userID, Texture2D texture, byte[] bytes) {
      if (idToCache_.ContainsKey(userID)) {
        Texture2D old = idToCache_[userID];
        // Destroying only when the texture differs avoids freeing the very texture being stored
        // when the same object is added again.
        if (old != texture) {
          destroyTexture(ref old);
        }
        idToCache_[userID] = texture;
      } else {
        idToCache_.Add(userID, texture);
      }

      // The PNG is written for both new and replaced entries; the caller saves the Last-Modified
      // time file separately.
      saveFile(userID, bytes);
    }

    public void addClub(uint clubID, Texture2D texture, string lastModified) {
      clubID_ = clubID;
      // The old texture is destroyed even when the club ID changes, because the slot holds only
      // one club.
      destroyTexture(ref clubIcon_);

      clubIcon_ = texture;
      clubLastModified_ = lastModified;
    }

    /// <summary>
    /// Three-way comparer for Search.binarySearch in load; comparing with &lt; and &gt; instead of
    /// subtracting avoids uint wraparound.
    /// </summary>
    int CompUserIDInt(uint v0, uint v1){
      if (v0 < v1) {
        return -1;
      } else if (v0 > v1) {
        return 1;
      } else {
        return 0;
      }
    }
    /// <summary>
    /// Less-than predicate used by Sort.introsort in load.
    /// </summary>
    bool CompUserID(uint v0, uint v1){
      return v0 < v1;
    }

    int CompFileDate(FileInfo v0, FileInfo v1){
      if (v0.CreationTimeUtc < v1.CreationTimeUtc) {
        return -1;
      } else if (v0.CreationTimeUtc > v1.CreationTimeUtc) {
        return 1;
      } else {
        return 0;
      }
    }

    bool find(uint id, uint[] ids){
      foreach (uint v in ids) {
        if (v == id) {
          return true;
        }
      }
      return false;
    }

    /***********************************/
    //! ロードする
    public IEnumerator load() {
      // Runs once per instance. A failed directory listing returns before loaded_ is set, so a
      // later call tries again.
      if (loaded_) {
        yield break;
      }

      DirectoryInfo dirInfo = null;
      FileInfo[] files = null;
      try {
        dirInfo = new DirectoryInfo(getImageDirectory());
        files = dirInfo.GetFiles();
      } catch  {
      }
      if (files == null) {
        yield break;
      }

      // 自分と、フレンドのID抽出
      _NetTask.UserData userData = GameContext.instance.mUserData;
      // The array has room for the player plus every friend. count tracks how many slots are
      // filled, so skipped friends leave unused slots at the tail, which the sort and search
      // ignore.
      uint numCurrent = userData.mFriendDataLen + 1;
      uint[] currentUserIDs = new uint[numCurrent];
      int count = 1;
      currentUserIDs[0] = userData.mUserID;

      for (uint i = 0; i < userData.mFriendDataLen; ++i) {
        if (  string.IsNullOrEmpty(userData.mFriendData[i].mUserName) 
           || userData.mFriendData[i].mUserID == 0) {
          continue;
        }
        currentUserIDs[count] = userData.mFriendData[i].mUserID;
        ++count;
      }
      // Sorted so that each file's ID can be found by binary search over the first count slots.
      Sort.introsort(currentUserIDs, count, CompUserID);

      // Yields a frame between building the ID list and the file loop; the loop also yields after
      // each loaded icon, spreading decoding across frames.
      yield return 0;

      uint userID = 0;
      uint transedID = 0;
      Texture2D texture = null;

      foreach (FileInfo file in files) {
        if (file.Extension != ".png") {
          continue;
        }
        // Strips the extension, e.g. "12345.png" becomes "12345"; names that don't parse as a
        // number are skipped.
        string trueName = file.Name.Remove(file.Name.Length - file.Extension.Length, file.Extension.Length);
        if (!uint.TryParse(trueName, out transedID)) {
          continue;
        }
        userID = getUserID(transedID);

        // PNGs of users who are neither the player nor a current friend are deleted along with
        // their time files, which keeps the disk cache limited to that set.
        if (!Search.binarySearch(count, currentUserIDs, userID, CompUserIDInt)) {
          try {
            File.Delete(file.FullName); // キャッシュに関係ないので消す
          } catch {
          }
          deleteTimeFile(userID); // 日付も消す
          continue;
        }
        byte[] bytes = null;
        try {
          bytes = File.ReadAllBytes(file.FullName);
        } catch {
        }
        if (bytes == null) {
          continue;
        }
        // byte配列の画像情報からtexture2Dを生成する
        texture = ObjectUtil.createIconTexture(bytes);

        if (null == texture) {
          continue;  
        }
        // An icon already in memory, for example one added before load ran, is kept in place of
        // the disk copy.
        if (!idToCache_.ContainsKey(userID)) {
          idToCache_.Add(userID, texture);
        }
        yield return 0;
      }

      loaded_ = true;
    }

    //! ログアウト時に使用するキャッシュ配下を削除
    public void forceDeleteAll(){
      // 画像本体を削除
      try {
        // Both directories are deleted recursively and errors are ignored. Dropping instance_
        // means the next initialize builds a fresh cache.
        Directory.Delete(getImageDirectory(), true);
      } catch {
      }
      // キャッシュ時間を削除
      try {
        Directory.Delete(getTimeDirectory(), true);
      } catch {
      }
      instance_ = null;
    }

    //! delete
    public void delete(uint userID) {
      Texture2D tex = null;
      // Only IDs present in memory are removed; files for an ID that was never loaded stay on
      // disk.
      if (idToCache_.TryGetValue(userID, out tex)) {
        idToCache_.Remove(userID);
        UnityEngine.Object.Destroy(tex);
        deleteFile(userID);
        deleteTimeFile(userID);
      }

    }

    //! delete club (現状一カ所でしか使用しないので引数付きだが気をつけて使うこと)
    public void deleteClub(uint clubID) {
      // IDs other than the current club are ignored, so a 404 for an older club cannot clear the
      // one now stored.
      if( clubID_ == clubID ){
        destroyTexture(ref clubIcon_);
        clubID_ = 0;
        clubLastModified_ = null;
      }
    }

    //! クラブアイコンのクリア
    public void clearClub() {
        clubID_ = 0;
        destroyTexture(ref clubIcon_);
        clubLastModified_ = null;

        clearClubMemberIcons();
    }

    /***********************************/
    //! ファイルに保存する
    void saveFile(uint userID, byte[] bytes) {
      string path = getImagePath(userID);

      int count = 0;
      // At most two write attempts. After a failure the existing file is deleted and the write is
      // retried once; a second failure is dropped silently.
      while (++count <= 2) {
        try {
          File.WriteAllBytes(path, bytes);
          return;
        } catch  {
          if (File.Exists(path)) {
            try {
              File.Delete(path); // ファイルは一回削除してから再試行。 
            } catch  {
            }
          }
        }
      }
    }

    //! ファイル削除
    void deleteFile(uint userID) {
      string path = getImagePath(userID);
      try {
        File.Delete(path);
      } catch  {
      }
    }

    //! ファイル削除
    void deleteTimeFile(uint userID) {
      string path = getTimePath(userID);
      try {
        File.Delete(path);
      } catch  {
      }
    }

    /***********************************/
    //! 最終更新日を保存する
    public void saveLastModified(uint userID, string content) {
      string path = getTimePath(userID);

      try {
        File.WriteAllText(path, content);
      } catch  {
      }
    }

    /***********************************/
    //! 最終更新日を読み込む
    public string loadLastModified(uint userID) {
      string path = getTimePath(userID);

      // Null means no stored date, so updateOne sends a plain GET.
      if (!File.Exists(path)) {
        return null;
      }
      try {
        return File.ReadAllText(path);
      } catch  {
      }
      return null;
    }

    // クラブメンバのアイコンを取得する
    public int getNumClubMemberIcons()
    {
      return numClubMemberIcons_;
    }
    /// <summary>
    /// Valid indexes run from 0 to getNumClubMemberIcons()-1.
    /// </summary>
    public void getClubMemberIcon(int index, out uint userID, out Texture2D icon)
    {
      userID = clubMemberIcons_[index].userID_;
      icon = clubMemberIcons_[index].icon_;
    }

    // ユーザIDからアイコンを探す(自身のIDはこの中を探す）
    public Texture2D findIcon(uint userID) {
        // Club member records are searched first; if none matches, find is used, which covers the
        // player and friends.
        for (int i = 0; i < numClubMemberIcons_; ++i) {
          if (clubMemberIcons_[i].userID_ == userID ){
            return clubMemberIcons_[i].icon_;
          }
        }
        return find(userID); // 自身やフレンドのIDの場合
    }
    // ユーザIDからアイコンを探す(あくまでクラブメンバのみ）
    public Texture2D findClubMemberIcon(uint userID) {
        for (int i = 0; i < numClubMemberIcons_; ++i) {
          if (clubMemberIcons_[i].userID_ == userID ){
            return clubMemberIcons_[i].icon_;
          }
        }
        return null;
    }

    // ユーザIDから最終更新日を探す
    public string findClubMemberLastModified(uint userID) {
        for (int i = 0; i < numClubMemberIcons_; ++i) {
          if (clubMemberIcons_[i].userID_ == userID ){
            return clubMemberIcons_[i].lastModified_;
          }
        }
        return null;
    }

    // テクスチャを破棄
    static void destroyTexture(ref Texture2D tex){
      // Takes the field by ref so the caller's reference is nulled along with the destroyed
      // texture; a null reference does nothing.
      if( null != tex ){
        UnityEngine.Object.Destroy(tex);
        tex = null;
      }
    }

    // クラブメンバのアイコンを追加
    public void addClubMemberIcon(uint userID, Texture2D icon, string lastModified) {
      // Capacity is 8 and further adds are ignored. Any texture left in the next slot is destroyed
      // before the slot is overwritten.
      if(8 <= numClubMemberIcons_){
        return;
      }
      destroyTexture(ref clubMemberIcons_[numClubMemberIcons_].icon_);

      clubMemberIcons_[numClubMemberIcons_].userID_ = userID;
      clubMemberIcons_[numClubMemberIcons_].icon_ = icon;
      clubMemberIcons_[numClubMemberIcons_].lastModified_ = lastModified;
      numClubMemberIcons_++;
    }
    public bool isClearClubMemberIcons()
    {
      return clearClubMemberIcons_;
    }
    public void resetClearClubMemberIcons()
    {
      clearClubMemberIcons_ = false;
    }
    public void clearClubMemberIcons()
    {
      clearClubMemberIcons_ = true;
    }
    public void removeClubMemberIcon(uint userID) {
      for( int i=0; i<numClubMemberIcons_; i++ ){
        if( clubMemberIcons_[i].userID_ == userID ){
          removeClubMemberIcon(i);
          break;
        }
      }
    }
    void removeClubMemberIcon(int index) {
      destroyTexture(ref clubMemberIcons_[index].icon_);

      // Shifts later records down one to keep the slots packed, then blanks the now-unused last
      // slot. Example: with 3 records, removing index 0 moves records 1 and 2 to 0 and 1 and
      // clears slot 2.
      for( int i=index; i<numClubMemberIcons_-1; i++ ){
        clubMemberIcons_[i] = clubMemberIcons_[i+1];
      }
      numClubMemberIcons_--;
      clubMemberIcons_[numClubMemberIcons_].userID_ = 0;
      clubMemberIcons_[numClubMemberIcons_].icon_ = null;
      clubMemberIcons_[numClubMemberIcons_].lastModified_ = null;
    }

    // 指定されたメンバのアイコンレコードを削除する
    public void checkClubMemberIcon(_NetTask.ClubMember[] clubMembers) {
        int i = 0;
        // Removes each record whose user ID appears in clubMembers and keeps the rest. i advances
        // only when nothing was removed, because a removal shifts the next record into slot i.
        while (i < numClubMemberIcons_) {
          bool found = false;
          for( int j=0; j<clubMembers.Length; j++ ){
            if( clubMemberIcons_[i].userID_ == clubMembers[j].mUserID ){
              found = true;
              break;
            }
          }
          if( found ){
            removeClubMemberIcon(i);
          } else {
            i++;
          }
        }
    }
};
