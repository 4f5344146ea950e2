/*
 * Serializes a fixed 3803-byte little-endian record: gate placement and race conditions, sixteen
 * entry slots, then course and line integers and a goal-board position. Each Entry nests a
 * 168-byte Horse and a 52-byte Owner, followed by gate, favorite and ten expMark bytes, for 232
 * bytes. Writers build every sub-block with its own ToArray and concatenate the arrays. FromBR
 * hands one shared BinaryReader down through Float3, each Entry, Horse and Owner, so every reader
 * must mirror its writer field for field. All sub-objects come from field initializers or the
 * constructor and are filled in place, never replaced.
 */
using ConvUtil;
using System.IO;

public class DOCMINIT_CS_RESULT
{
	public class Entry
	{
		public class Horse
		{
			/// <summary>
			/// Totals 168: 8 ID, 40 name, 1+1+2+1, 4 legMarking, 4 earnings, 21 bytes from winCount
			/// through reliance, 40+40 sire and dam names, 2+1+1, and 2 padding.
			/// </summary>
			public const int DATA_SIZE = 8 + 40 + 1 + 1 + 2 + 1 + 1 * 4 + 4 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 2 + 1 + 1 + 4 + 1 + 40 + 40 + 2 + 1 + 1 + 1 * 2;

			public ulong uniqueID;

			/// <summary>
			/// The layout reserves this many bytes for name_s, so every later offset depends on the
			/// converted name filling exactly that slot.
			/// </summary>
			public const int name_sLen = 40;

			public string name_s = string.Empty;

			public byte sexType;

			public byte furColor;

			public ushort menkoID;

			public byte faceMarking;

			public byte[] legMarking = new byte[4];

			public uint earnings;

			public byte winCount;

			public byte raceCount;

			public byte horseLevel;

			public byte legType;

			public byte speed;

			public byte stamina;

			public byte sharpness;

			public byte gut;

			public byte start;

			public byte corner;

			public byte box;

			public byte compe;

			public byte tenac;

			public byte agility;

			/// <summary>
			/// Signed, unlike its neighbours; it is written and read as an sbyte, so only -128..127
			/// round-trips.
			/// </summary>
			public sbyte userType;

			public byte favorite;

			public int unum;

			public byte reliance;

			public const int sire_name_sLen = 40;

			public string sire_name_s = string.Empty;

			public const int dam_name_sLen = 40;

			public string dam_name_s = string.Empty;

			public ushort bandageID;

			public byte shadowRollID;

			public byte impSum;

			/// <summary>
			/// Written and read verbatim; they close the Horse block at 168 bytes.
			/// </summary>
			public byte[] padding = new byte[2];

			public virtual byte[] ToArray()
			{
				MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				binaryWriter.Write(this.uniqueID);
				binaryWriter.Write(ConvUtil.Conv.StringToByte(this.name_s, name_sLen));
				binaryWriter.Write(this.sexType);
				binaryWriter.Write(this.furColor);
				binaryWriter.Write(this.menkoID);
				binaryWriter.Write(this.faceMarking);
				for (int i = 0; i < 4; i++)
				{
					binaryWriter.Write(this.legMarking[i]);
				}
				binaryWriter.Write(this.earnings);
				binaryWriter.Write(this.winCount);
				binaryWriter.Write(this.raceCount);
				binaryWriter.Write(this.horseLevel);
				binaryWriter.Write(this.legType);
				binaryWriter.Write(this.speed);
				binaryWriter.Write(this.stamina);
				binaryWriter.Write(this.sharpness);
				binaryWriter.Write(this.gut);
				binaryWriter.Write(this.start);
				binaryWriter.Write(this.corner);
				binaryWriter.Write(this.box);
				binaryWriter.Write(this.compe);
				binaryWriter.Write(this.tenac);
				binaryWriter.Write(this.agility);
				binaryWriter.Write(this.userType);
				binaryWriter.Write(this.favorite);
				binaryWriter.Write(this.unum);
				binaryWriter.Write(this.reliance);
				binaryWriter.Write(ConvUtil.Conv.StringToByte(this.sire_name_s, sire_name_sLen));
				binaryWriter.Write(ConvUtil.Conv.StringToByte(this.dam_name_s, dam_name_sLen));
				binaryWriter.Write(this.bandageID);
				binaryWriter.Write(this.shadowRollID);
				binaryWriter.Write(this.impSum);
				for (int j = 0; j < 2; j++)
				{
					binaryWriter.Write(this.padding[j]);
				}
				return memoryStream.ToArray();
			}

			public virtual void FromArray(byte[] data)
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
				{
					this.FromBR(binaryReader);
				}
			}

			public virtual void FromBR(BinaryReader br)
			{
				this.uniqueID = br.ReadUInt64();
				// Uses a literal 40 rather than name_sLen. The two must stay equal for the read to
				// line up with the write; the same holds for the sire and dam names below.
				this.name_s = ConvUtil.Conv.GetStringS(br, 40);
				this.sexType = br.ReadByte();
				this.furColor = br.ReadByte();
				this.menkoID = br.ReadUInt16();
				this.faceMarking = br.ReadByte();
				for (int i = 0; i < 4; i++)
				{
					this.legMarking[i] = br.ReadByte();
				}
				this.earnings = br.ReadUInt32();
				this.winCount = br.ReadByte();
				this.raceCount = br.ReadByte();
				this.horseLevel = br.ReadByte();
				this.legType = br.ReadByte();
				this.speed = br.ReadByte();
				this.stamina = br.ReadByte();
				this.sharpness = br.ReadByte();
				this.gut = br.ReadByte();
				this.start = br.ReadByte();
				this.corner = br.ReadByte();
				this.box = br.ReadByte();
				this.compe = br.ReadByte();
				this.tenac = br.ReadByte();
				this.agility = br.ReadByte();
				this.userType = br.ReadSByte();
				this.favorite = br.ReadByte();
				this.unum = br.ReadInt32();
				this.reliance = br.ReadByte();
				this.sire_name_s = ConvUtil.Conv.GetStringS(br, 40);
				this.dam_name_s = ConvUtil.Conv.GetStringS(br, 40);
				this.bandageID = br.ReadUInt16();
				this.shadowRollID = br.ReadByte();
				this.impSum = br.ReadByte();
				for (int j = 0; j < 2; j++)
				{
					this.padding[j] = br.ReadByte();
				}
			}
		}

		public class Owner
		{
			/// <summary>
			/// 4 ID + 40 name + 2-byte body pattern + six single bytes = 52.
			/// </summary>
			public const int DATA_SIZE = 4 + 40 + 2 + 1 + 1 + 1 + 1 + 1 + 1;

			public uint ownerID;

			public const int name_sLen = 40;

			/// <summary>
			/// Private, so outside code can set it only through FromBR or FromArray. ToArray still
			/// writes it back out.
			/// </summary>
			private string name_s = string.Empty;

			/// <summary>
			/// The only two-byte uniform field; the sleeve pattern is a single byte, and the
			/// readers use ReadUInt16 and ReadByte to match.
			/// </summary>
			public ushort mUniformBodyPattern;

			public byte mUniformBodyPatternCol;

			public byte mUniformBodyBaseCol;

			public byte mUniformSleevePattern;

			public byte mUniformSleevePatternCol;

			public byte mUniformSleeveBaseCol;

			public byte mUniformEnable;

			public virtual byte[] ToArray()
			{
				MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				binaryWriter.Write(this.ownerID);
				binaryWriter.Write(ConvUtil.Conv.StringToByte(this.name_s, name_sLen));
				binaryWriter.Write(this.mUniformBodyPattern);
				binaryWriter.Write(this.mUniformBodyPatternCol);
				binaryWriter.Write(this.mUniformBodyBaseCol);
				binaryWriter.Write(this.mUniformSleevePattern);
				binaryWriter.Write(this.mUniformSleevePatternCol);
				binaryWriter.Write(this.mUniformSleeveBaseCol);
				binaryWriter.Write(this.mUniformEnable);
				return memoryStream.ToArray();
			}

			public virtual void FromArray(byte[] data)
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
				{
					this.FromBR(binaryReader);
				}
			}

			public virtual void FromBR(BinaryReader br)
			{
				this.ownerID = br.ReadUInt32();
				this.name_s = ConvUtil.Conv.GetStringS(br, 40);
				this.mUniformBodyPattern = br.ReadUInt16();
				this.mUniformBodyPatternCol = br.ReadByte();
				this.mUniformBodyBaseCol = br.ReadByte();
				this.mUniformSleevePattern = br.ReadByte();
				this.mUniformSleevePatternCol = br.ReadByte();
				this.mUniformSleeveBaseCol = br.ReadByte();
				this.mUniformEnable = br.ReadByte();
			}
		}

		/// <summary>
		/// 168 (Horse) + 52 (Owner) + 1 + 1 + 10 = 232.
		/// </summary>
		public const int DATA_SIZE = 232;

		public Horse horse = new Horse();

		public Owner owner = new Owner();

		public byte gateNum;

		public byte favorite;

		public byte[] expMark = new byte[10];

		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.horse.ToArray());
			binaryWriter.Write(this.owner.ToArray());
			binaryWriter.Write(this.gateNum);
			binaryWriter.Write(this.favorite);
			for (int i = 0; i < 10; i++)
			{
				binaryWriter.Write(this.expMark[i]);
			}
			return memoryStream.ToArray();
		}

		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			// Horse, then Owner, then gateNum, favorite and expMark: the same order ToArray uses.
			this.horse.FromBR(br);
			this.owner.FromBR(br);
			this.gateNum = br.ReadByte();
			this.favorite = br.ReadByte();
			for (int i = 0; i < 10; i++)
			{
				this.expMark[i] = br.ReadByte();
			}
		}
	}

	/// <summary>
	/// 12 gateMdlPos + 4 rotation + 2 programID + 4 condition bytes + 16 × 232 entries + 1
	/// roundType + 14 × 4 ints + 12 goalBoardPos = 3803.
	/// </summary>
	public const int DATA_SIZE = 3803;

	public Float3 gateMdlPos = new Float3();

	public float gateMdlRot;

	public ushort programID;

	public byte weather;

	public byte skyType;

	public byte condition;

	public byte turf;

	/// <summary>
	/// ToArray and FromBR dereference all sixteen slots, so the constructor must fill each one
	/// first.
	/// </summary>
	public DOCMINIT_CS_RESULT.Entry[] entries = new DOCMINIT_CS_RESULT.Entry[16];

	public sbyte roundType;

	public int fstraight_dis;

	public int course;

	public int distance;

	public int start_num;

	public int goal_num;

	public int cornerSplNum_CORNER_1ST;

	public int cornerSplNum_CORNER_2ND;

	public int cornerSplNum_CORNER_3RD;

	public int cornerSplNum_CORNER_4TH;

	public int firstLine_UNUM_12;

	public int firstLine_UNUM_08;

	public int runAbleLineOut;

	public int firstLine_UNUM_04;

	public int firstLine_UNUM_13;

	public Float3 goalBoardPos = new Float3();

	public DOCMINIT_CS_RESULT()
	{
		for (int i = 0; i < 16; i++)
		{
			this.entries[i] = new DOCMINIT_CS_RESULT.Entry();
		}
	}

	public virtual byte[] ToArray()
	{
		MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// Each position is a 12-byte Float3 block of x, y, z floats.
		binaryWriter.Write(this.gateMdlPos.ToArray());
		binaryWriter.Write(this.gateMdlRot);
		binaryWriter.Write(this.programID);
		binaryWriter.Write(this.weather);
		binaryWriter.Write(this.skyType);
		binaryWriter.Write(this.condition);
		binaryWriter.Write(this.turf);
		for (int i = 0; i < 16; i++)
		{
			binaryWriter.Write(this.entries[i].ToArray());
		}
		binaryWriter.Write(this.roundType);
		binaryWriter.Write(this.fstraight_dis);
		binaryWriter.Write(this.course);
		binaryWriter.Write(this.distance);
		binaryWriter.Write(this.start_num);
		binaryWriter.Write(this.goal_num);
		binaryWriter.Write(this.cornerSplNum_CORNER_1ST);
		binaryWriter.Write(this.cornerSplNum_CORNER_2ND);
		binaryWriter.Write(this.cornerSplNum_CORNER_3RD);
		binaryWriter.Write(this.cornerSplNum_CORNER_4TH);
		// This interleaved sequence (12, 08, runAbleLineOut, 04, 13) is the byte order, and FromBR
		// reads the same sequence. Reordering either side shifts every later value.
		binaryWriter.Write(this.firstLine_UNUM_12);
		binaryWriter.Write(this.firstLine_UNUM_08);
		binaryWriter.Write(this.runAbleLineOut);
		binaryWriter.Write(this.firstLine_UNUM_04);
		binaryWriter.Write(this.firstLine_UNUM_13);
		binaryWriter.Write(this.goalBoardPos.ToArray());
		return memoryStream.ToArray();
	}

	public virtual void FromArray(byte[] data)
	{
		using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
		{
			this.FromBR(binaryReader);
		}
	}

	public virtual void FromBR(BinaryReader br)
	{
		// Each read advances the shared reader. One skipped or extra read misaligns every
		// remaining field, including all sixteen entries.
		this.gateMdlPos.FromBR(br);
		this.gateMdlRot = br.ReadSingle();
		this.programID = br.ReadUInt16();
		this.weather = br.ReadByte();
		this.skyType = br.ReadByte();
		this.condition = br.ReadByte();
		this.turf = br.ReadByte();
		for (int i = 0; i < 16; i++)
		{
			this.entries[i].FromBR(br);
		}
		this.roundType = br.ReadSByte();
		this.fstraight_dis = br.ReadInt32();
		this.course = br.ReadInt32();
		this.distance = br.ReadInt32();
		this.start_num = br.ReadInt32();
		this.goal_num = br.ReadInt32();
		this.cornerSplNum_CORNER_1ST = br.ReadInt32();
		this.cornerSplNum_CORNER_2ND = br.ReadInt32();
		this.cornerSplNum_CORNER_3RD = br.ReadInt32();
		this.cornerSplNum_CORNER_4TH = br.ReadInt32();
		this.firstLine_UNUM_12 = br.ReadInt32();
		this.firstLine_UNUM_08 = br.ReadInt32();
		this.runAbleLineOut = br.ReadInt32();
		this.firstLine_UNUM_04 = br.ReadInt32();
		this.firstLine_UNUM_13 = br.ReadInt32();
		this.goalBoardPos.FromBR(br);
	}
}
