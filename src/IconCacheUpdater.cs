/*
 * Fetches user icons from the icon server and refreshes the shared IconCaches store, running as
 * one persistent MonoBehaviour. Callers queue (id, name) pairs with add or getIcon. startUpdate or
 * startOne then launches a coroutine that drains the queue through updateOne, which sends a GET
 * and adds, keeps or deletes the cached icon depending on the status code. updateCache also loads
 * the disk cache first, then refreshes the player's own icon, a rotating batch of friends and the
 * club icon. Both coroutines end by calling the finish delegate, destroying the GameObject and
 * clearing the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*****************************************************************************/
//! アイコンのキャッシュを更新する。
public class IconCacheUpdater : MonoBehaviour {

  /// <summary>
  /// Called once when a coroutine has drained its work, just before the updater destroys itself.
  /// </summary>
  public delegate void OnFinishDelegate();

  //! リクエスト格納
  class Entry {
    /// <summary>
    /// Queued request: the cache key, and the user name that goes into the targetName query
    /// parameter.
    /// </summary>
    public uint id_;
    public string name_;

    public Entry(uint id, string name)
    {
      id_ = id; name_ = name;
    }
  };

  //------------------------------------//
  // static members
  // ------------------------------------//
  //! インスタンス
  static IconCacheUpdater instance_ = null;

  //! リクエストの書式
  private const string RequestFormatString = "/icon/get.php?userName={0}&accessToken={1}&targetName={2}";
  /// <summary>
  /// The club variant takes a numeric club ID instead of an escaped name; the multi variant carries
  /// its ID list in a header rather than in the query.
  /// </summary>
  private const string RequestClubFormatString = "/icon/club_get.php?userName={0}&accessToken={1}&targetID={2}";
  private const string RequestClubMultiFormatString = "/icon/club_get_multi.php?userName={0}&accessToken={1}";

  //------------------------------------//
  // member variables
  //------------------------------------//
  //! エントリー
  List<Entry> entries_;

  //! 実行中
  bool run_;

  //! ビルダー
  StringBuilder builder_;

  /// <summary>
  /// Awake resets this to null, so it has to be set after the component has been created.
  /// </summary>
  OnFinishDelegate onFinishDelegate_;
  // ------------------------------------//
  // methods
  // ------------------------------------//
  //! Constructor
  IconCacheUpdater() {
    // The queue is first-in first-out: each coroutine takes index 0 and removes it before
    // processing it.
    entries_ = new List<Entry>();
    // Reused by updateOne for every URL and cleared before each use.
    builder_ = new StringBuilder();
  }

  //! インスタンスを探す
  public static IconCacheUpdater getInstance() {
    return instance_;
  }

  //! インスタンスを生成する
  public static IconCacheUpdater createInstance() {
    if (null == instance_) {
      // A component already in the scene is reused before a new GameObject is created, so this
      // path yields a single updater.
      instance_ = FindObjectOfType(typeof(IconCacheUpdater)) as IconCacheUpdater;
      if (null == instance_) {
        GameObject o = new GameObject("IconCacheUpdater");
        instance_ = o.AddComponent<IconCacheUpdater>();
      }
    }
    return instance_;
  }

  //! インスタンスが存在するか確認する
  public static bool exist() {
    return instance_ != null;
  }

  //! 終了したら呼ぶ
  public void setOnFinishDelegate(OnFinishDelegate onFinishDelegate) {
    onFinishDelegate_ = onFinishDelegate;

  }

  //! Awake
  void Awake() {
    run_ = false;
    onFinishDelegate_ = null;
  }

  //! Start
  void Start() {
    // Don't destroy on load
    DontDestroyOnLoad(gameObject);
  }

  private void OnDestroy() {
    // Lets createInstance build a fresh updater after the object is destroyed, including by the
    // coroutines' own Destroy call.
    instance_ = null;
  }

  //! update開始
  public void startUpdate() {
    // run_ is set by the coroutine itself and never cleared in this class, so each instance starts
    // at most one update; a new pass needs a new instance.
    if (!run_) {
      StartCoroutine(updateCache());
    }
  }

  //! update開始
  public void startOne() {
    if (!run_) {
      StartCoroutine(updateCacheOne());
    }
  }

  //! リクエストを作成する
  public static HTTP.Request createGetRequest(string name) {
    // Builds the same URL as updateOne, but with the shared temporary builder and without
    // If-Modified-Since. The user name and target name are URL-escaped; the access token is
    // inserted as is.
    GameContext context = GameContext.instance;

    StringBuilder b = GameStatic.getTempStrBuilder();
    b.Append(context.mIconServerURL);
    b.AppendFormat(RequestFormatString, Uri.EscapeDataString(context.mUserData.mUserName),
        _NetTask.TaskBase.AccessToken, Uri.EscapeDataString(name));
    string path = b.ToString();

    return new HTTP.Request("GET", path);
  }

  // クラブアイコン取得
  public static HTTP.Request createClubGetRequest(uint clubID) {
    GameContext context = GameContext.instance;

    StringBuilder b = GameStatic.getTempStrBuilder();
    b.Append(context.mIconServerURL);
    b.AppendFormat(RequestClubFormatString, Uri.EscapeDataString(context.mUserData.mUserName),
        _NetTask.TaskBase.AccessToken, clubID.ToString());
    string path = b.ToString();

    return new HTTP.Request("GET", path);
  }

  // クラブメンバアイコン取得(multipart)
  public static HTTP.Request createClubGetMultiRequest(string ids) {
    GameContext context = GameContext.instance;

    StringBuilder b = GameStatic.getTempStrBuilder();
    b.Append(context.mIconServerURL);
    b.AppendFormat(RequestClubMultiFormatString, Uri.EscapeDataString(context.mUserData.mUserName),
        _NetTask.TaskBase.AccessToken);
    string path = b.ToString();

    HTTP.Request request = new HTTP.Request("GET", path);
    // The header value is the '&'-joined club ID list built by IconMultiGet.procGet, e.g. "12&34".
    request.AddHeader("DOCM_IDS", ids);

    return request;
  }

  //! 更新する
  public IEnumerator updateOne(uint id, string name) {
    GameContext context = GameContext.instance;
    IconCaches caches = IconCaches.instance;

    // Clearing first matters because builder_ is shared across calls and would otherwise still
    // hold the previous URL.
    builder_.Length = 0;
    builder_.Append(context.mIconServerURL);
    builder_.AppendFormat(RequestFormatString, 
                          Uri.EscapeDataString(context.mUserData.mUserName),
                          _NetTask.TaskBase.AccessToken,
                          Uri.EscapeDataString(name));
    string path = builder_.ToString();

    Texture2D icon = caches.find(id);
    string lastModified = caches.loadLastModified(id);

    HTTP.Request request 
      = new HTTP.Request("GET", path);

    // 最終更新日があればヘッダに入れる
    if (   !string.IsNullOrEmpty(lastModified)
        && icon != null) {
      request.SetHeader("If-Modified-Since", lastModified);
    }

    request.Send();

    // Polls once per frame until the HTTP request completes; there is no timeout on this wait.
    do {
      yield return null;
    } while (!request.isDone);

    if (request.exception != null) {
      // A network failure leaves the cache untouched and ends this entry silently.
      yield break;
    }

    int status = request.response.status;

    // 304 means the cached texture is current. Any other 2xx/3xx status decodes the body:
    // IconCaches.add replaces the texture and writes the PNG, and the Last-Modified header is
    // saved for the next conditional request. 404 removes the memory and disk copies; other
    // statuses are ignored.
    if (status == 304) {
      // NOP
    }
    else if (200 <= status && status <400) {
      byte[] bytes;
      bytes = request.response.Bytes;

      Texture2D texture = ObjectUtil.createIconTexture(bytes);

      // Bytes that fail to decode are not cached, but a Last-Modified date from the response is
      // still saved below.
      if (texture) {
        caches.add(id, texture, bytes);
      }

      lastModified = request.response.GetHeader("Last-Modified");

      if (!string.IsNullOrEmpty(lastModified)) {
        caches.saveLastModified(id, lastModified);
      }
    }
    else if (status == 404) {
      caches.delete(id);
    }
  }

    /// <summary>
    /// Lighter pass used by getIcon: it only drains the queue, without loading the disk cache or
    /// touching friend or club icons.
    /// </summary>
    public IEnumerator updateCacheOne() {
      run_ = true;

      IEnumerator itr = null;

      IconCaches caches = IconCaches.instance;
      
      Texture2D icon = null;

      while (entries_.Count > 0) {
        Entry target = entries_[0];
        entries_.RemoveAt(0);

        icon = caches.find(target.id_);

        if (null != icon) { // 一回取れてるかもしれないからチェック
          continue;
        }

        itr = updateOne(target.id_, target.name_);
        // Pumps the nested coroutine by hand, forwarding each yielded value so Unity waits a frame
        // per step.
        while (itr.MoveNext()) {
          yield return itr.Current;
        }
      }
      if (onFinishDelegate_ != null) {
        onFinishDelegate_();
      }
      // Destroying the object ends the updater; instance_ is cleared here and again by OnDestroy.
      Destroy(gameObject);

      instance_ = null;
    }

    //! アップデート本体
    public IEnumerator updateCache() {
      run_ = true;
      
      IEnumerator itr = null;

      IconCaches caches = IconCaches.instance;

      // The disk cache is loaded first so that the find checks below see icons already stored on
      // disk and skip fetching them again.
      itr = caches.load();
      while (itr.MoveNext()) {
        yield return itr.Current;
      }

      Texture2D icon = null;

      // リクエストされた
      while (entries_.Count > 0) {

        Entry target = entries_[0];
        entries_.RemoveAt(0);

        icon = caches.find(target.id_);

        if (null != icon) { // 一回取れてるかもしれないからチェック
          continue;
        }

        itr = updateOne(target.id_, target.name_);
        while (itr.MoveNext()) {
          yield return itr.Current;
        }
      }

      GameContext gameContext = GameContext.instance;
      _NetTask.UserData userData = gameContext.mUserData;

      // The player's own icon is rechecked whenever an ID and a name are set, even if it is
      // cached, so If-Modified-Since can pick up a new image.
      if (0 < userData.mUserID && !string.IsNullOrEmpty(userData.mUserName)) {
        itr = updateOne(userData.mUserID, userData.mUserName);
        while (itr.MoveNext()) {
          yield return itr.Current;
        }
      }

      // フレンドは一度に全てチェックすると時間がかかりすぎるため、
      // チェックしたindexを覚えておき、続きから一定数ずつ更新する。
      int lastNo = GameStatic.getPrefInt(GameStatic.PrefKey.LastCompactNo, 0);
      uint count = 0;

      // 壊れてるとき
      if( (lastNo >= userData.mFriendDataLen) && (userData.mFriendDataLen > 0) ){
        // A saved index at or past the end of the list restarts the rotation at a random position.
        // Example: with 10 friends and a saved index of 10, a start below 9 is picked.
        lastNo = UnityEngine.Random.Range(0, (int)userData.mFriendDataLen - 1);
      }
      int i;

      for (i = lastNo; i < userData.mFriendDataLen; ++i) {
        _NetTask.FriendData friendData = userData.mFriendData[i];

        if (  friendData == null 
           || friendData.mUserID == 0 
           || string.IsNullOrEmpty(friendData.mUserName)) {
          continue;
        }
        itr = updateOne(friendData.mUserID, friendData.mUserName);
        while (itr.MoveNext()) {
          yield return itr.Current;
        }
        // Stops after six friends have actually been requested; skipped entries don't count.
        // Because break skips ++i, the saved index is the last friend checked, who is rechecked
        // next time. Example: start 0 with ten valid friends updates indices 0–5 and saves 5.
        if (++count >= 6) {
          break;
        }
      }
      lastNo = i;

      /***********/
      // クラブアイコン取得

      GameStatic.setPrefInt(GameStatic.PrefKey.LastCompactNo, lastNo);

      // The club icon is fetched without If-Modified-Since. Its Last-Modified is kept in memory
      // through addClub, not written to disk.
      if (userData.mClubInfo.mClubID != 0) {
        HTTP.Request request 
            = createClubGetRequest(userData.mClubInfo.mClubID);
        request.Send();

        do {
          yield return null;
        } while (!request.isDone);

        if (request.exception == null) {
          int status = request.response.status;

          if (status == 304) {
            // NOP
          }
          else if (200 <= status && status <400) {
            string lastModified;
            byte[] bytes;
            lastModified = request.response.GetHeader("Last-Modified");

            bytes = request.response.Bytes;

            Texture2D texture = ObjectUtil.createIconTexture(bytes);

            if (texture) {
              caches.addClub(userData.mClubInfo.mClubID, texture, lastModified);
            }
          }
          else if (status == 404) {
            caches.deleteClub(userData.mClubInfo.mClubID);
          }
        }
      }


      /***********/

      // 途中で追加されたリクエスト
      while (entries_.Count > 0) {
        // Entries queued by getIcon while this pass was yielding are drained here before the
        // updater finishes.
        Entry target = entries_[0];
        entries_.RemoveAt(0);

        icon = caches.find(target.id_);

        if (null != icon) {
          continue;
        }

        itr = updateOne(target.id_, target.name_);
        while (itr.MoveNext()) {
          yield return itr.Current;
        }
      }

      if (onFinishDelegate_ != null) {
        onFinishDelegate_();
      }
      Destroy(gameObject);

      instance_ = null;
    }

    /***********************************/
    //! エントリーを追加する
    public void add(uint id, string name) {
      // Zero IDs and empty names are dropped silently. Duplicates are accepted, but the
      // coroutines' find check skips any that are already cached.
      if (id == 0 || string.IsNullOrEmpty(name)) {
        return;
      }
      entries_.Add(new Entry(id, name));
    }

    /***********************************/
    //! 更新実行
    public static void getIcon(uint id, string userName) {
      // When an updater exists, the entry is only queued, and it is reached only if that
      // instance's coroutine is running or started later. Otherwise a new updater is created and
      // its queue-only pass is started.
      if (exist()) {
        IconCacheUpdater updater = getInstance();
        updater.add(id, userName);
      } else {
        IconCacheUpdater updater = createInstance();
        updater.add(id, userName);
        updater.startOne();
      }
    }
  };
