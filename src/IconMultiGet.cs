/*
 * Fetches club icons for the opponents in a club-versus-club result list with a single HTTP
 * request. Up to MaxNum decoded textures are kept, sorted by club ID. procGet clears the previous
 * textures, sends the ID list, slices the response body by byte ranges from the Docm-Offsets
 * header and calls the finish delegate once done; find then looks icons up by binary search.
 * request_ is non-null only while a fetch is in flight, which available reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IconMultiGet {

  public const int MaxNum = 10;

  // member variables
  private Entry[] entries_ = new Entry[MaxNum];
  private HTTP.Request request_;
  private int numEntries_;

  // structures
  private struct Entry {
    public uint id_;
    public Texture2D texture_;
  }; 

  public IconMultiGet()
  {
    for (int i=0; i<MaxNum; i++) {
      entries_[i].id_ = 0;
      entries_[i].texture_ = null;
    }
  }
  
  private static bool CmpFunc(Entry v0, Entry v1)
  {
    return v0.id_ < v1.id_;
  }

  public void clear()
  {
    for (int i=0; i<MaxNum; i++) {
      entries_[i].id_ = 0;
      if (entries_[i].texture_ != null) {
        UnityEngine.Object.Destroy(entries_[i].texture_);
        entries_[i].texture_ = null;
      }
    }
    numEntries_ = 0;
  }

  public bool available()
  {
    return null == request_;
  }

  public Texture2D find(uint clubID)
  {
    // 二分探索
    int mi;
    // Finds the first entry whose id is greater than clubID, then checks the one before it.
    // Example: ids [3,7,9] and clubID 7 end with le at 2, and slot 1 holds 7, so its texture is
    // returned; clubID 5 ends at 1, and slot 0 holds 3, so null.
    int le = 0;
    int ri = numEntries_;
    while (le < ri) {
      mi = (le + ri) / 2;
      if (entries_[mi].id_ <= clubID) {
        le = mi+1;
      } else {
        ri = mi;
      }
    }
    if (le <= 0) {
      return null;
    }
    le--;
    if (entries_[le].id_ == clubID) {
      return entries_[le].texture_;
    } else {
      return null;
    }
  }

  public IEnumerator procGet(_NetTask.FetchCvcResultRepPacket cvcResult, ObjectUtil.OnFinishDelegate onFinishDelegate)
  {
    clear();

    StringBuilder builder = GameStatic.getTempStrBuilder();
    byte[] bytes;
    byte[] body;

    uint ownClubID = GameContext.instance.mUserData.mClubInfo.mClubID;
    foreach (_NetTask.CvCResult entry in cvcResult.mCvCResult) {
      // Each result names two clubs, and the one that isn't the player's is taken. Example: with
      // own club 5, the pair (5,9) gives 9 and (3,5) gives 3.
      uint clubID = (entry.mClubInfo[0].mClubID == ownClubID) ? entry.mClubInfo[1].mClubID : entry.mClubInfo[0].mClubID;
      if (clubID == 0) {
        continue;
      }
      builder.AppendFormat("{0}&", clubID);
    }
    // Drops the trailing '&', e.g. "9&3&" becomes "9&3". With no IDs, the coroutine ends without
    // sending a request or calling the delegate.
    if (0 < builder.Length) {
      builder.Remove(builder.Length-1, 1);
    } else {
      yield break;
    }

    float time = 0.0f;

    request_ = IconCacheUpdater.createClubGetMultiRequest(builder.ToString());

    request_.Send();

    do {
      yield return null;
      time += Time.deltaTime;
      // Gives up after 20 seconds and clears request_ so available() is true again. The delegate
      // is not called on this path or on the early exits below.
      if (time > 20.0f) {
        request_ = null;
        yield break;
      }
    } while (!request_.isDone);

    if (request_.exception != null) {
      request_ = null;
      yield break;
    }

    int status = request_.response.status;

    if (status == 304) {
      // NOP
    }
    else if (200 <= status && status <400) {
      string docmOffsets;
      string[] offsets;
      docmOffsets = request_.response.GetHeader("Docm-Offsets");

      if (!string.IsNullOrEmpty(docmOffsets)) {
        offsets = docmOffsets.Split(' ');
        if (offsets == null || offsets.Length <= 0) {
          request_ = null;
          yield break;
        }

        int count = 0;
        int begin = offsets.Length-1;

        // The header has the form '<count> id:begin:end ...', and the leading count must equal the
        // number of ranges, e.g. "2 9:0:100 3:100:250".
        if (!int.TryParse(offsets[0], out count) || count != begin) {
          request_ = null;
          yield break;
        }

        // Caps parsing at MaxNum ranges so that no more than entries_.Length icons are stored.
        begin = Mathf.Min(begin, MaxNum);

        bytes = request_.response.Bytes;

        if (bytes == null) {
          request_ = null;
          yield break;
        }

        body = new byte[bytes.Length];
        int numIcons = 0;
        for (int i=1; i<=begin; i++) {
          string[] vars = offsets[i].Split(':');

          if (vars == null || vars.Length != 3) {
            continue;
          }
          uint id;
          if (!uint.TryParse(vars[0], out id)) {
            continue;
          }
          uint be;
          if (!uint.TryParse(vars[1], out be)) {
            continue;
          }
          uint en;
          if (!uint.TryParse(vars[2], out en)) {
            continue;
          }
          if (id == 0) {
            continue;
          }
          if (en > bytes.Length) {
            break;
          }
          uint size = en - be;
          if (size <= 0) {
            continue;
          }

          // Copies the range into the front of body, which is reused for every icon.
          Array.Copy(bytes, be, body, 0, size);

          Texture2D texture = ObjectUtil.createIconTexture(body);

          if (texture) {
            entries_[numIcons].id_ = id;
            entries_[numIcons].texture_ = texture;
            numIcons++;
          }
        }
        numEntries_ = numIcons;

        // Sorted by club ID so that find's binary search works.
        Sort.introsort(entries_, numEntries_, CmpFunc);
      }

      GameContext.GC();
    }
    else if (status == 404) {
    }
    request_ = null;
    if (onFinishDelegate != null) {
      onFinishDelegate();
    }
  }
};
