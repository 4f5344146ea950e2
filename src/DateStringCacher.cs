/*
 * Keeps up to 100 entries (a date, an ID, a name and a string) ordered with the newest date first.
 * It also saves them, together with an unread count, to a binary file in Unity's temporary cache
 * folder. push_front inserts an entry in date order and pop_back drops the oldest, while
 * begin/end/next and rbegin/rend/rnext walk the array by plain integer indices. load reads the
 * file back and discards a file saved for another club ID. save writes only when changed_ has been
 * set by push_front, pop_back or setUnreadCount, and load and save share one file layout, so both
 * must change together.
 */
using UnityEngine;

public class DateStringCacher
{
    /// <summary>
    /// The path joins the cache folder and filename with a slash; the entry array is allocated at
    /// full size once, so size_ alone marks how many slots are in use.
    /// </summary>
    public DateStringCacher(string filename, uint clubID)
    {
        string temporaryCachePath = Application.temporaryCachePath;
        this.clubID_ = clubID;
        System.Text.StringBuilder tempStrBuilder = GameStatic.getTempStrBuilder();
        tempStrBuilder.AppendFormat("{0}/{1}", temporaryCachePath, filename);
        this.path_ = tempStrBuilder.ToString();
        this.entries_ = new DateStringCacher.Entry[DateStringCacher.MaxEntries];
    }

    /// <summary>
    /// The index getters do no range check against size_: indices from size_ to 99 return cleared
    /// or default slots, and any index outside 0..99 throws.
    /// </summary>
    public ulong getDate(int index)
    {
        return this.entries_[index].getDate();
    }

    public uint getID(int index)
    {
        return this.entries_[index].getID();
    }

    public string getName(int index)
    {
        return this.entries_[index].getName();
    }

    public string getString(int index)
    {
        return this.entries_[index].getString();
    }

    public int getSize()
    {
        return this.size_;
    }

    public uint getClubID()
    {
        return this.clubID_;
    }

    /// <summary>
    /// Inserts while keeping dates in descending order; an entry with the same id and date is
    /// updated in place instead, with no shift. Otherwise the new entry goes before the first entry
    /// with an older date, so it follows any entries with an equal date. Example: with dates 50,
    /// 40, 30, a new date 45 gives insertIndex 1, and 40 and 30 each move down one slot.
    /// </summary>
    public void push_front(ulong date, uint id, string name, string str)
    {
        int insertIndex = -1;
        for (int i = 0; i < this.size_; i++)
        {
            if (this.entries_[i].id_ == id && this.entries_[i].date_ == date)
            {
                this.entries_[i].name_ = name;
                this.entries_[i].str_ = str;
                return;
            }

            if (insertIndex == -1 && this.entries_[i].date_ < date)
            {
                insertIndex = i;
            }
        }

        // No older entry was found, so the new one goes at the end.
        if (insertIndex == -1)
        {
            insertIndex = this.size_;
        }

        int lastIndex;
        // When the array is full, an entry older than all 100 is dropped; otherwise the shift
        // starts at the last slot, so the oldest entry is overwritten and lost.
        if (DateStringCacher.MaxEntries <= this.size_)
        {
            if (this.size_ <= insertIndex)
            {
                return;
            }

            lastIndex = this.size_ - 1;
        }
        else
        {
            lastIndex = this.size_;
        }

        // Entry is a struct, so each assignment copies a whole slot one step back, working from
        // the end toward insertIndex.
        for (int j = lastIndex; insertIndex < j; j--)
        {
            this.entries_[j] = this.entries_[j - 1];
        }

        this.entries_[insertIndex].date_ = date;
        this.entries_[insertIndex].id_ = id;
        this.entries_[insertIndex].name_ = name;
        this.entries_[insertIndex].str_ = str;
        this.size_++;
        // Caps the count when a full array had its last entry pushed out.
        if (DateStringCacher.MaxEntries < this.size_)
        {
            this.size_ = DateStringCacher.MaxEntries;
        }

        this.changed_ = true;
    }

    /// <summary>
    /// Removes the oldest entry and resets its slot; does nothing when the list is empty.
    /// </summary>
    public void pop_back()
    {
        if (this.size_ <= 0)
        {
            return;
        }

        this.size_--;
        this.entries_[this.size_].date_ = 0uL;
        this.entries_[this.size_].id_ = 0u;
        this.entries_[this.size_].name_ = null;
        this.entries_[this.size_].str_ = null;
        this.changed_ = true;
    }

    /// <summary>
    /// Returns index 0, or -1 when the list is empty.
    /// </summary>
    public int front()
    {
        return (0 >= this.size_) ? -1 : 0;
    }

    public int begin()
    {
        return 0;
    }

    public int end()
    {
        return this.size_;
    }

    public int next(int p)
    {
        return ++p;
    }

    /// <summary>
    /// A reverse walk runs from size_ - 1 down to rend's -1; when the list is empty, rbegin already
    /// equals rend.
    /// </summary>
    public int rbegin()
    {
        return this.size_ - 1;
    }

    public int rend()
    {
        return -1;
    }

    public int rnext(int p)
    {
        return --p;
    }

    /// <summary>
    /// Resets only the used slots and size_; unreadCount_ and changed_ are left as they are.
    /// </summary>
    public void clear()
    {
        for (int i = 0; i < this.size_; i++)
        {
            this.entries_[i].date_ = 0uL;
            this.entries_[i].id_ = 0u;
            this.entries_[i].name_ = null;
            this.entries_[i].str_ = null;
        }

        this.size_ = 0;
    }

    /// <summary>
    /// Any exception from the delete is swallowed.
    /// </summary>
    private void deleteFile()
    {
        try
        {
            System.IO.File.Delete(this.path_);
        }
        catch
        {
        }
    }

    public void setUnreadCount(int count)
    {
        this.changed_ = true;
        // The count is clamped to the current size, e.g. a count of 9 with 5 entries stores 5.
        this.unreadCount_ = Mathf.Clamp(count, 0, this.size_);
    }

    public int getUnreadCount()
    {
        return this.unreadCount_;
    }

    /// <summary>
    /// Returns true when a missing file or another club's file leaves the list empty, and false
    /// when the file is too short or reading throws. changed_ is cleared first, so a fresh load is
    /// not written back until something changes.
    /// </summary>
    public bool load()
    {
        this.changed_ = false;
        try
        {
            if (!System.IO.File.Exists(this.path_))
            {
                this.clear();
                return true;
            }

            byte[] bytes = System.IO.File.ReadAllBytes(this.path_);
            // 8 bytes cover the club ID and the count; a file of 8 to 11 bytes still throws when
            // the unread count is read, and returns false.
            if (bytes == null || bytes.Length < 8)
            {
                this.deleteFile();
                this.clear();
                return false;
            }

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes))
            {
                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
                {
                    uint clubID = binaryReader.ReadUInt32();
                    // A file saved for a different club ID is deleted and treated as empty.
                    if (clubID != this.clubID_)
                    {
                        this.deleteFile();
                        this.clear();
                        return true;
                    }

                    int count = binaryReader.ReadInt32();
                    // The stored count is clamped to 0..100, so a bad header cannot run past the
                    // array.
                    if (DateStringCacher.MaxEntries < count)
                    {
                        count = DateStringCacher.MaxEntries;
                    }
                    else if (count < 0)
                    {
                        count = 0;
                    }

                    // The unread count is clamped to the loaded count, and clear runs only after
                    // it, so a failed header read leaves the old entries untouched.
                    this.unreadCount_ = Mathf.Clamp(binaryReader.ReadInt32(), 0, count);
                    this.clear();
                    for (int i = 0; i < count; i++)
                    {
                        // The strings are length-prefixed, the form in which
                        // BinaryWriter.Write(string) stores them in save.
                        this.entries_[i].date_ = binaryReader.ReadUInt64();
                        this.entries_[i].id_ = binaryReader.ReadUInt32();
                        this.entries_[i].name_ = binaryReader.ReadString();
                        this.entries_[i].str_ = binaryReader.ReadString();
                    }

                    this.size_ = count;
                }
            }

            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            // Runs on every exit path, including the early returns.
            GameContext.GC();
        }
    }

    public bool save()
    {
        // Nothing is written when nothing has changed since the last load or save.
        if (!this.changed_)
        {
            return true;
        }

        try
        {
            // FileMode.Create overwrites any existing file.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(this.path_, System.IO.FileMode.Create))
            {
                using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(fileStream))
                {
                    binaryWriter.Write(this.clubID_);
                    binaryWriter.Write(this.size_);
                    binaryWriter.Write(this.unreadCount_);
                    for (int i = this.begin(); i != this.end(); i = this.next(i))
                    {
                        binaryWriter.Write(this.entries_[i].getDate());
                        binaryWriter.Write(this.entries_[i].getID());
                        // Null strings are written as empty because BinaryWriter.Write(string)
                        // throws on null; they load back as empty strings, not null.
                        string value = (this.entries_[i].getName() != null) ? this.entries_[i].getName() : string.Empty;
                        binaryWriter.Write(value);
                        string value2 = (this.entries_[i].getString() != null) ? this.entries_[i].getString() : string.Empty;
                        binaryWriter.Write(value2);
                    }

                    fileStream.Flush();
                }
            }

            // changed_ is cleared only after a full write; a failed write keeps it set, so the
            // next save tries again.
            this.changed_ = false;
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            GameContext.GC();
        }
    }

    /// <summary>
    /// Caps both the in-memory list and the count read from the file.
    /// </summary>
    public const int MaxEntries = 100;

    private int size_;

    private DateStringCacher.Entry[] entries_;

    private uint clubID_;

    private string path_;

    private bool changed_;

    private int unreadCount_;

    public struct Entry
    {
        public ulong getDate()
        {
            return this.date_;
        }

        public uint getID()
        {
            return this.id_;
        }

        public string getName()
        {
            return this.name_;
        }

        public string getString()
        {
            return this.str_;
        }

        public ulong date_;

        public uint id_;

        public string name_;

        public string str_;
    }
}
