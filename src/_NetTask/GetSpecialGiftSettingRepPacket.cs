/*
 * Handles a reply that carries a server status and two counts after the base header. The setting
 * count comes before the target count in both ToArray and FromBR. Neither method reads or writes
 * the mSetting or mTarget arrays.
 */
using System.IO;

namespace _NetTask
{
    public class GetSpecialGiftSettingRepPacket : PacketBase
    {
        public const int DATA_SIZE = 76;
        public uint mSettingLen;
        public uint mTargetLen;
        public PacketResult mServerResult = new PacketResult();
        public SpecialGiftSetting[] mSetting = new SpecialGiftSetting[1];
        public SpecialGiftTarget[] mTarget = new SpecialGiftTarget[1];

        /// <summary>
        /// No packet ID or size is passed here; the base's parameterless constructor runs.
        /// </summary>
        public GetSpecialGiftSettingRepPacket()
        {
        }

        public override byte[] ToArray()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(DATA_SIZE);
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(base.ToArray());
            bw.Write(mServerResult.ToArray());
            bw.Write(mSettingLen);
            bw.Write(mTargetLen);

            return ms.ToArray();
        }

        public override void FromArray(byte[] data)
        {
            using (BinaryReader br = new BinaryReader(new System.IO.MemoryStream(data)))
            {
                FromBR(br);
            }
        }

        public override void FromBR(BinaryReader br)
        {
            base.FromBR(br);
            mServerResult.FromBR(br);
            // The order here, setting count then target count, must match ToArray, because both
            // counts are plain 4-byte uints and would swap silently.
            mSettingLen = br.ReadUInt32();
            mTargetLen = br.ReadUInt32();
        }
    }
}
