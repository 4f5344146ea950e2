/*
 * Packs sixteen per-horse result blocks and one trailing nhorse byte into a fixed 4865-byte binary
 * record, and unpacks it again. The outer class creates its sixteen Horse objects in the
 * constructor. Its ToArray and FromBR run each Horse's serializer in index order and then handle
 * nhorse. FromArray wraps the bytes in a BinaryReader and passes it to FromBR, so the nested
 * readers share one stream position. They must consume fields in exactly the order the writers
 * emit them.
 */
using ConvUtil;
using System.IO;

public class DOCMCALC_CS_RESULT
{
	public class Horse
	{
		/// <summary>
		/// Sum of the widths ToArray writes: 8+4+6+3+12+4+4+12+242+4+1+4 = 304. Keep it in step
		/// with any field change.
		/// </summary>
		public const int DATA_SIZE = 304;

		public ulong horseID;

		public uint ownerID;

		/// <summary>
		/// ToArray and FromBR index 0..5 directly, so a replacement array must keep at least six
		/// bytes. The same holds for order (4) and userInput (242).
		/// </summary>
		public byte[] horseParam = new byte[6];

		public byte gateNum;

		public byte favorite;

		public byte userType;

		public uint time;

		public uint startTime;

		public uint lastTime;

		public byte[] order = new byte[4];

		public byte pace;

		public byte cornerPos;

		public byte diff_enum;

		public byte result;

		public int whipEffectiveNum;

		public int whipWarningTotalFrm;

		public int stmNow;

		public byte[] userInput = new byte[242];

		public int nopr;

		public byte reliance;

		public int cpu_wise_lv;

		/// <summary>
		/// Writes every field little-endian in declaration order, with no padding or length
		/// prefixes. The MemoryStream capacity is only a hint, and ToArray returns just the bytes
		/// written.
		/// </summary>
		public virtual byte[] ToArray()
		{
			MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write(this.horseID);
			binaryWriter.Write(this.ownerID);
			for (int i = 0; i < 6; i++)
			{
				binaryWriter.Write(this.horseParam[i]);
			}
			binaryWriter.Write(this.gateNum);
			binaryWriter.Write(this.favorite);
			binaryWriter.Write(this.userType);
			binaryWriter.Write(this.time);
			binaryWriter.Write(this.startTime);
			binaryWriter.Write(this.lastTime);
			for (int j = 0; j < 4; j++)
			{
				binaryWriter.Write(this.order[j]);
			}
			binaryWriter.Write(this.pace);
			binaryWriter.Write(this.cornerPos);
			binaryWriter.Write(this.diff_enum);
			binaryWriter.Write(this.result);
			binaryWriter.Write(this.whipEffectiveNum);
			binaryWriter.Write(this.whipWarningTotalFrm);
			binaryWriter.Write(this.stmNow);
			for (int k = 0; k < 242; k++)
			{
				binaryWriter.Write(this.userInput[k]);
			}
			binaryWriter.Write(this.nopr);
			binaryWriter.Write(this.reliance);
			binaryWriter.Write(this.cpu_wise_lv);
			return memoryStream.ToArray();
		}

		/// <summary>
		/// Reads from the start of data and ignores trailing bytes. Too few bytes make BinaryReader
		/// throw EndOfStreamException partway, after earlier fields were already overwritten.
		/// </summary>
		public virtual void FromArray(byte[] data)
		{
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
			{
				this.FromBR(binaryReader);
			}
		}

		public virtual void FromBR(BinaryReader br)
		{
			this.horseID = br.ReadUInt64();
			this.ownerID = br.ReadUInt32();
			for (int i = 0; i < 6; i++)
			{
				this.horseParam[i] = br.ReadByte();
			}
			this.gateNum = br.ReadByte();
			this.favorite = br.ReadByte();
			this.userType = br.ReadByte();
			this.time = br.ReadUInt32();
			this.startTime = br.ReadUInt32();
			this.lastTime = br.ReadUInt32();
			for (int j = 0; j < 4; j++)
			{
				this.order[j] = br.ReadByte();
			}
			this.pace = br.ReadByte();
			this.cornerPos = br.ReadByte();
			this.diff_enum = br.ReadByte();
			this.result = br.ReadByte();
			this.whipEffectiveNum = br.ReadInt32();
			this.whipWarningTotalFrm = br.ReadInt32();
			this.stmNow = br.ReadInt32();
			for (int k = 0; k < 242; k++)
			{
				this.userInput[k] = br.ReadByte();
			}
			this.nopr = br.ReadInt32();
			this.reliance = br.ReadByte();
			this.cpu_wise_lv = br.ReadInt32();
		}
	}

	/// <summary>
	/// 16 × 304 + 1 = 4865: the horse blocks, then one nhorse byte.
	/// </summary>
	public const int DATA_SIZE = 16 * DOCMCALC_CS_RESULT.Horse.DATA_SIZE + 1;

	public byte nhorse;

	public DOCMCALC_CS_RESULT.Horse[] horse = new DOCMCALC_CS_RESULT.Horse[16];

	/// <summary>
	/// FromBR fills existing Horse objects rather than creating them, so all sixteen must exist
	/// before any read.
	/// </summary>
	public DOCMCALC_CS_RESULT()
	{
		for (int i = 0; i < 16; i++)
		{
			this.horse[i] = new DOCMCALC_CS_RESULT.Horse();
		}
	}

	public virtual byte[] ToArray()
	{
		MemoryStream memoryStream = new MemoryStream(DATA_SIZE);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		for (int i = 0; i < 16; i++)
		{
			binaryWriter.Write(this.horse[i].ToArray());
		}
		// In the byte layout nhorse follows all sixteen blocks, even though it is declared before
		// them.
		binaryWriter.Write(this.nhorse);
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
		for (int i = 0; i < 16; i++)
		{
			this.horse[i].FromBR(br);
		}
		this.nhorse = br.ReadByte();
	}
}
