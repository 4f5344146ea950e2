/// <summary>
/// Holds a list of name strings read from a byte blob and hands out a random name on each call,
/// trying not to repeat the previous pick. load() reads a UInt32 count, skips two UInt32 values,
/// then reads that many length-prefixed strings; on any failure it returns false and keeps the
/// previous list. getName() draws up to three times to get an index different from the last one;
/// with a single name it always returns that name, and the first call also avoids index 0 because
/// prevIndex_ starts at 0.
/// </summary>
public class HorseNameDB
{
    public HorseNameDB()
    {
        this.prevIndex_ = 0;
        this.prefix_ = new string[0];
    }

    private static string checkString(string str)
    {
        return (str == null) ? string.Empty : str;
    }

    public bool load(byte[] bytes)
    {
        try
        {
            System.IO.MemoryStream input = new System.IO.MemoryStream(bytes);
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(input);
            uint nameCount = binaryReader.ReadUInt32();
            binaryReader.ReadUInt32();
            binaryReader.ReadUInt32();
            string[] names = new string[nameCount];
            for (uint i = 0u; i < nameCount; i += 1u)
            {
                names[i] = HorseNameDB.checkString(binaryReader.ReadString());
            }

            this.prefix_ = names;
            return true;
        }
        catch
        {
        }

        return false;
    }

    public string getName()
    {
        if (this.prefix_.Length <= 0)
        {
            return string.Empty;
        }

        int index = 0;
        for (int i = 0; i < 3; i++)
        {
            index = UnityEngine.Random.Range(0, this.prefix_.Length);
            if (index != this.prevIndex_)
            {
                break;
            }
        }

        this.prevIndex_ = index;
        return this.prefix_[index];
    }

    private int prevIndex_;

    private string[] prefix_;
}
