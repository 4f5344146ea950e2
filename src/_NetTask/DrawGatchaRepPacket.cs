/*
 * Serializes the reply to a gatcha draw as one fixed-layout record: a result, fixed-count arrays
 * of menu, item-horse, horse and Kakuhen entries, point and object data, a mileage count and a
 * 16-byte draw-info block. The constructor fills every array slot so ToArray and FromBR can call
 * into each element without null checks. FromBR decodes into those existing instances rather than
 * creating new ones. ToArray and FromBR walk the fields in identical order and counts, so a field
 * added to one must be added at the same place in the other.
 */
using System.IO;
namespace _NetTask
{
	public class DrawGatchaRepPacket : PacketBase
	{
		public const int DATA_SIZE = 4713;

		public PacketResult mServerResult = new PacketResult();

		/// <summary>
		/// Array lengths are fixed by the loops below: 16 here and 4 for the Omake arrays.
		/// Reassigning an array with fewer slots makes ToArray or FromBR index past its end.
		/// </summary>
		public GatchaObjMenu[] mGatchaObj = new GatchaObjMenu[16];

		public ItemHorseData[] mItemHorse = new ItemHorseData[16];

		public GamePoint mGamePoint = new GamePoint();

		public ObjectData mObjectData = new ObjectData();

		public uint mMileageNum;

		public GatchaObjMenu[] mOmakeObj = new GatchaObjMenu[4];

		public ItemHorseData[] mOmakeHorse = new ItemHorseData[4];

		public HorseData[] mHorseData = new HorseData[16];

		public KakuhenOmakeInfo[] mKakuhenOmake = new KakuhenOmakeInfo[16];

		public UserKakuhenInfo mUserKakuhenInfo = new UserKakuhenInfo();

		/// <summary>
		/// Raw bytes, written and read one byte at a time, so this block always takes exactly 16
		/// bytes on the wire.
		/// </summary>
		public byte[] mKakuhenDrawInfo = new byte[16];

		public DrawGatchaRepPacket() : base(PACKET_ID.PACKET_ID_DRAW_GATCHA_REP, DATA_SIZE)
		{
			for (int i = 0; i < 16; i++)
			{
				this.mGatchaObj[i] = new GatchaObjMenu();
			}
			for (int j = 0; j < 16; j++)
			{
				this.mItemHorse[j] = new ItemHorseData();
			}
			for (int k = 0; k < 4; k++)
			{
				this.mOmakeObj[k] = new GatchaObjMenu();
			}
			for (int l = 0; l < 4; l++)
			{
				this.mOmakeHorse[l] = new ItemHorseData();
			}
			for (int m = 0; m < 16; m++)
			{
				this.mHorseData[m] = new HorseData();
			}
			for (int n = 0; n < 16; n++)
			{
				this.mKakuhenOmake[n] = new KakuhenOmakeInfo();
			}
		}

		public override byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(base.ToArray());
			binaryWriter.Write(this.mServerResult.ToArray());
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mGatchaObj[i].ToArray());
			}
			for (int j = 0; j < 16; j++)
			{
				binaryWriter.Write(this.mItemHorse[j].ToArray());
			}
			binaryWriter.Write(this.mGamePoint.ToArray());
			binaryWriter.Write(this.mObjectData.ToArray());
			binaryWriter.Write(this.mMileageNum);
			for (int k = 0; k < 4; k++)
			{
				binaryWriter.Write(this.mOmakeObj[k].ToArray());
			}
			for (int l = 0; l < 4; l++)
			{
				binaryWriter.Write(this.mOmakeHorse[l].ToArray());
			}
			for (int m = 0; m < 16; m++)
			{
				binaryWriter.Write(this.mHorseData[m].ToArray());
			}
			for (int n = 0; n < 16; n++)
			{
				binaryWriter.Write(this.mKakuhenOmake[n].ToArray());
			}
			binaryWriter.Write(this.mUserKakuhenInfo.ToArray());
			for (int i = 0; i < 16; i++)
			{
				binaryWriter.Write(this.mKakuhenDrawInfo[i]);
			}
			return memoryStream.ToArray();
		}

		public override void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);
			this.mServerResult.FromBR(br);
			for (int i = 0; i < 16; i++)
			{
				this.mGatchaObj[i].FromBR(br);
			}
			for (int j = 0; j < 16; j++)
			{
				this.mItemHorse[j].FromBR(br);
			}
			this.mGamePoint.FromBR(br);
			this.mObjectData.FromBR(br);
			// A read of the wrong width or order anywhere above shifts every later field. For that
			// reason mMileageNum sits exactly after mObjectData in both methods.
			this.mMileageNum = br.ReadUInt32();
			for (int k = 0; k < 4; k++)
			{
				this.mOmakeObj[k].FromBR(br);
			}
			for (int l = 0; l < 4; l++)
			{
				this.mOmakeHorse[l].FromBR(br);
			}
			for (int m = 0; m < 16; m++)
			{
				this.mHorseData[m].FromBR(br);
			}
			for (int n = 0; n < 16; n++)
			{
				this.mKakuhenOmake[n].FromBR(br);
			}
			this.mUserKakuhenInfo.FromBR(br);
			for (int i = 0; i < 16; i++)
			{
				this.mKakuhenDrawInfo[i] = br.ReadByte();
			}
		}
	}
}
