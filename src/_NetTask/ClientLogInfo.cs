/*
 * Holds one client's device and session record and converts it to and from a flat little-endian
 * byte layout. ToArray writes the fields in a fixed sequence. FromArray wraps a byte array in a
 * reader and hands it to FromBR, which reads the same sequence back and passes each of the 24 slot
 * blocks to SequenctLogInfo. FromBR can also be called on a shared reader, so this record can be
 * read from inside a larger message.
 */
using System.IO;
using ConvUtil;

namespace _NetTask
{
    public class ClientLogInfo
    {
        /// <summary>
        /// The widths written by ToArray add up to 32 + 4 + 4 + 4 + 24 * 64 + 8 + 8 + 4 + 64 + 480
        /// = 2144, which matches this value when each Conv.StringToByte call yields exactly its
        /// stated length.
        /// </summary>
        public const int DATA_SIZE = 2144;
        public const int mMacAddressLen = 32;
        public uint mBootNum;
        public APOLLO_DEVICE_TYPE mDeviceType;
        public uint mNoahID;
        public SequenctLogInfo[] mSequenceLogInfo = new SequenctLogInfo[24];
        public ulong mLogin;
        public ulong mLogout;
        public UNITY_RUNTIME_PLATFORM mRuntimePlatform;
        public string mMacAddress = string.Empty;
        public const int mDeviceNameLen = 64;
        public string mDeviceName = string.Empty;
        public const int mDeviceUniqueIDLen = 480;
        public string mDeviceUniqueID = string.Empty;

        public ClientLogInfo()
        {
            // Every slot is created here because ToArray and FromBR call into each element without
            // a null check.
            for (int i = 0; i < 24; i++)
            {
                mSequenceLogInfo[i] = new SequenctLogInfo();
            }
        }

        public virtual byte[] ToArray()
        {
            MemoryStream		ms = new MemoryStream(ClientLogInfo.DATA_SIZE);
            BinaryWriter		bw = new BinaryWriter(ms);

            // The MAC string goes first on the wire even though it is declared later. The order of
            // these writes, not the order of the fields, defines the layout, and FromBR must match
            // it.
            bw.Write(Conv.StringToByte(mMacAddress, mMacAddressLen));
            bw.Write(mBootNum);
            bw.Write((int)mDeviceType);
            bw.Write(mNoahID);
            for (int i = 0; i < 24; i++)
            {
                bw.Write(mSequenceLogInfo[i].ToArray());
            }
            bw.Write(mLogin);
            bw.Write(mLogout);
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
            this.mBootNum = br.ReadUInt32();
            this.mDeviceType = (APOLLO_DEVICE_TYPE)br.ReadInt32();
            this.mNoahID = br.ReadUInt32();
            for (int i = 0; i < 24; i++)
            {
                this.mSequenceLogInfo[i].FromBR(br);
            }
            this.mLogin = br.ReadUInt64();
            this.mLogout = br.ReadUInt64();
            this.mRuntimePlatform = (UNITY_RUNTIME_PLATFORM)br.ReadInt32();
            this.mDeviceName = Conv.GetString(br, mDeviceNameLen);
            this.mDeviceUniqueID = Conv.GetString(br, mDeviceUniqueIDLen);
        }
    }
}
