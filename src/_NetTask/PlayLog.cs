/*
 * Holds one play-log record and converts it to and from a flat little-endian byte layout. ToArray
 * writes a fixed sequence of strings, integers, enum values and a block of 64-bit values.
 * FromArray wraps a byte array and passes it to FromBR, which reads the same sequence back. FromBR
 * can also run on a shared reader to read this record from inside a larger one.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class PlayLog
    {
        /// <summary>
        /// The written widths add up to 32 + 4 + 4 + 4 + 4 + 32 * 8 + 4 + 4 + 4 + 64 + 64 = 444,
        /// which matches this value when each Conv.StringToByte call yields exactly its stated
        /// length.
        /// </summary>
        public const int DATA_SIZE = 444;
        public const int mMacAddressLen = 32;
        public uint mUserID;
        public PLAYLOG_ID mLogID;
        public LOG_OPERATION mOperation;
        public uint mValueNum;
        /// <summary>
        /// This array is sized by mMacAddressLen, so it holds 32 entries. Both loops below use the
        /// same constant, and mValueNum, though written alongside, does not limit how many entries
        /// are written or read.
        /// </summary>
        public long[] mValue = new long[mMacAddressLen];
        public uint mNoahID;
        public uint mApolloSendFlag;
        public UNITY_RUNTIME_PLATFORM mRuntimePlatform;
        public string mMacAddress = string.Empty;
        public const int mDeviceNameLen = 64;
        public string mDeviceName = string.Empty;
        public const int mDeviceUniqueIDLen = 64;
        public string mDeviceUniqueID = string.Empty;

        public PlayLog()
        {
        }

        public virtual byte[] ToArray()
        {
            MemoryStream ms = new MemoryStream(PlayLog.DATA_SIZE);
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Conv.StringToByte(mMacAddress, mMacAddressLen));
            bw.Write(mUserID);
            bw.Write((int)mLogID);
            bw.Write((int)mOperation);
            bw.Write(mValueNum);
            for (int i = 0; i < mMacAddressLen; i++)
            {
                bw.Write(mValue[i]);
            }
            bw.Write(mNoahID);
            bw.Write(mApolloSendFlag);
            bw.Write((int)mRuntimePlatform);
            bw.Write(Conv.StringToByte(mDeviceName, mDeviceNameLen));
            bw.Write(Conv.StringToByte(mDeviceUniqueID, mDeviceUniqueIDLen));

            return ms.ToArray();
        }

        public virtual void FromArray(byte[] data)
        {
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public virtual void FromBR(BinaryReader br)
        {
            this.mMacAddress = Conv.GetString(br, mMacAddressLen);
            this.mUserID = br.ReadUInt32();
            // Enum values are read as raw ints and cast without a range check, so unknown numbers
            // are kept as they are.
            this.mLogID = (PLAYLOG_ID)br.ReadInt32();
            this.mOperation = (LOG_OPERATION)br.ReadInt32();
            this.mValueNum = br.ReadUInt32();
            for (int i = 0; i < mMacAddressLen; i++)
            {
                this.mValue[i] = br.ReadInt64();
            }
            this.mNoahID = br.ReadUInt32();
            this.mApolloSendFlag = br.ReadUInt32();
            this.mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)br.ReadInt32();
            this.mDeviceName = Conv.GetString(br, mDeviceNameLen);
            this.mDeviceUniqueID = Conv.GetString(br, mDeviceUniqueIDLen);
        }
    }
}
