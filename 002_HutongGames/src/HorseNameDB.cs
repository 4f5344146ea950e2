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
            uint num = binaryReader.ReadUInt32();
            binaryReader.ReadUInt32();
            binaryReader.ReadUInt32();
            string[] array = new string[num];
            for (uint num2 = 0u; num2 < num; num2 += 1u)
            {
                array[num2] = HorseNameDB.checkString(binaryReader.ReadString());
            }

            this.prefix_ = array;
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

        int num = 0;
        for (int i = 0; i < 3; i++)
        {
            num = UnityEngine.Random.Range(0, this.prefix_.Length);
            if (num != this.prevIndex_)
            {
                break;
            }
        }

        this.prevIndex_ = num;
        return this.prefix_[num];
    }

    private int prevIndex_;

    private string[] prefix_;
}
