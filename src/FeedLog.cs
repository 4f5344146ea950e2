/*
 * Keeps a per-user record of the last item id given to each horse id, stored in a binary file as
 * an Int32 count followed by pairs of UInt64 horse id and UInt32 item id. load() fills the array
 * and sorts it, update() changes or appends entries in memory, and save() first drops horses the
 * user no longer owns and then rewrites the whole file. Lookups scan only the first num_ entries.
 */
using System;
using UnityEngine;

public class FeedLog
{
    /// <summary>
    /// Returns 0 when the horse has no entry.
    /// </summary>
    public uint find(ulong horseId)
    {
        int index = this.binarySearch(horseId);
        return (index >= 0) ? this.entries_[index].itemId_ : 0;
    }

    /// <summary>
    /// Returns true when the log changed, either as a new entry or a new item id, and false when
    /// the stored item is already itemId. The array grows by one slot for each new horse.
    /// </summary>
    public bool update(ulong horseId, uint itemId)
    {
        int index = this.binarySearch(horseId);
        if (index < 0)
        {
            if (this.entries_ == null)
            {
                this.entries_ = new FeedLog.Entry[1];
            }
            else
            {
                Array.Resize<FeedLog.Entry>(ref this.entries_, this.num_ + 1);
            }

            this.entries_[this.num_] = new FeedLog.Entry();
            this.entries_[this.num_].horseId_ = horseId;
            this.entries_[this.num_].itemId_ = itemId;
            this.num_++;
            return true;
        }

        if (this.entries_[index].itemId_ == itemId)
        {
            return false;
        }

        this.entries_[index].itemId_ = itemId;
        return true;
    }

    /// <summary>
    /// A missing or unreadable file leaves num_ at 0. The header count only sizes the array;
    /// records are read until the stream ends. If the data holds more records than the header says,
    /// or a record is cut short, the exception sets count to 0 and the log loads as empty.
    /// </summary>
    public void load(uint userId)
    {
        this.num_ = 0;
        byte[] fileBytes = null;
        try
        {
            string path = FeedLog.getPath(userId);
            if (!System.IO.File.Exists(path))
            {
                return;
            }

            fileBytes = System.IO.File.ReadAllBytes(path);
        }
        catch
        {
            return;
        }

        System.IO.MemoryStream memoryStream = null;
        System.IO.BinaryReader binaryReader = null;
        int count = 0;
        try
        {
            memoryStream = new System.IO.MemoryStream(fileBytes);
            binaryReader = new System.IO.BinaryReader(memoryStream);
            count = binaryReader.ReadInt32();
            this.entries_ = new FeedLog.Entry[count];
            for (count = 0; binaryReader.PeekChar() >= 0; count++)
            {
                this.entries_[count] = new FeedLog.Entry();
                this.entries_[count].horseId_ = binaryReader.ReadUInt64();
                this.entries_[count].itemId_ = binaryReader.ReadUInt32();
            }
        }
        catch
        {
            count = 0;
        }
        finally
        {
            this.num_ = count;
            if (binaryReader != null)
            {
                binaryReader.Close();
            }

            if (memoryStream != null)
            {
                memoryStream.Close();
            }

            this.sort();
        }
    }

    /// <summary>
    /// FileMode.Create truncates any existing file. All errors are swallowed, so a failed save
    /// leaves no sign except a missing or partial file.
    /// </summary>
    public void save(uint userId)
    {
        System.IO.FileStream fileStream = null;
        System.IO.BinaryWriter binaryWriter = null;
        try
        {
            this.correct();
            string path = FeedLog.getPath(userId);
            fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create);
            binaryWriter = new System.IO.BinaryWriter(fileStream);
            binaryWriter.Write(this.num_);
            for (int i = 0; i < this.num_; i++)
            {
                binaryWriter.Write(this.entries_[i].horseId_);
                binaryWriter.Write(this.entries_[i].itemId_);
            }
        }
        catch
        {
        }
        finally
        {
            if (binaryWriter != null)
            {
                try
                {
                    binaryWriter.Close();
                }
                catch
                {
                }

                binaryWriter = null;
            }

            if (fileStream != null)
            {
                try
                {
                    fileStream.Close();
                }
                catch
                {
                }

                fileStream = null;
            }
        }
    }

    /// <summary>
    /// Sorts the first num_ entries in ascending horse id order, using CmpFunc as the less-than
    /// test.
    /// </summary>
    private void sort()
    {
        if (this.num_ <= 0)
        {
            return;
        }

        global::Sort.introsort(this.entries_, this.num_, new Sort.CmpFunc<FeedLog.Entry>(FeedLog.CmpFunc));
    }

    /// <summary>
    /// A linear scan that returns the first index with a matching horse id, or -1. It does not rely
    /// on the sort order.
    /// </summary>
    private int binarySearch(ulong horseId)
    {
        for (int i = 0; i < this.num_; i++)
        {
            if (this.entries_[i].horseId_ == horseId)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Keeps only entries whose horse appears in the user's current horse list. The kept entries
    /// follow the order of that list, not the sorted order.
    /// </summary>
    private void correct()
    {
        if (this.num_ <= 0)
        {
            return;
        }

        FeedLog.Entry[] kept = new FeedLog.Entry[this.num_];
        int count = 0;
        foreach (_NetTask.HorseData horseData in GameContext.instance.mUserData.mHorseData)
        {
            int index = this.binarySearch(horseData.mUniqueID);
            if (0 <= index)
            {
                kept[count] = this.entries_[index];
                count++;
            }
        }

        this.num_ = count;
        this.entries_ = kept;
    }

    private static bool CmpFunc(FeedLog.Entry v0, FeedLog.Entry v1)
    {
        return v0.horseId_ < v1.horseId_;
    }

    /// <summary>
    /// Builds a path of the form temporary cache folder/{id}/feed.bytes, using the id returned by
    /// IconCaches.getUserID. The shared temporary builder is used as it is returned.
    /// </summary>
    private static string getPath(uint userId)
    {
        uint userID = IconCaches.getUserID(userId);
        System.Text.StringBuilder tempStrBuilder = GameStatic.getTempStrBuilder();
        tempStrBuilder.Append(Application.temporaryCachePath);
        tempStrBuilder.AppendFormat("/{0}/feed.bytes", userID);
        return tempStrBuilder.ToString();
    }

    private int num_;

    private FeedLog.Entry[] entries_;

    private static Sort.CmpFunc<FeedLog.Entry> pp;

    private class Entry
    {
        public ulong horseId_;

        public uint itemId_;
    }
}
