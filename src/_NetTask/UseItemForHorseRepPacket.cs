/*
 * Turns the reply to using an item on a horse into bytes and back. It holds a server result, horse
 * data, game points, the item as a 2-byte value, a 4-byte count and ten change entries, in that
 * order in both directions. The nested objects and all ten change entries are created with the
 * packet, and FromBR overwrites them in place.
 */
using System.IO;
namespace _NetTask {
public	class	UseItemForHorseRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public	HorseData				mHorseData = new HorseData();
	public	GamePoint				mGamePoint = new GamePoint();
	public ushort mItem;
	public uint mItemNum;
	public	HorseChangeData[]				mChangeData = new HorseChangeData[10];
	public const int DATA_SIZE = 447;
	public UseItemForHorseRepPacket() : base( PACKET_ID.PACKET_ID_USE_ITEM_FOR_HORSE_REP, DATA_SIZE ) {
		for (int i = 0; i < 10; i++) {
			mChangeData[i] = new HorseChangeData();
		}
	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( mHorseData.ToArray() );
			bw.Write( mGamePoint.ToArray() );
			// The 2-byte item is followed directly by the 4-byte count, with no padding between
			// them.
			bw.Write( mItem );
			bw.Write( mItemNum );
			// All ten entries are written every time, so the tail always holds the same number of
			// entries.
			for (int i = 0; i < 10; i++) {
				bw.Write( mChangeData[i].ToArray() );
			}
			
			return stream.ToArray();
		}
	}

	public override	void	FromArray( byte[] data )
	{
		using ( BinaryReader br = new BinaryReader( new MemoryStream(data) ) ) {
			FromBR(br);
		}
	}
	public override	void	FromBR( BinaryReader br ) {
		base.FromBR(br);

		mServerResult.FromBR(br);
		mHorseData.FromBR(br);
		mGamePoint.FromBR(br);
		mItem = br.ReadUInt16();
		mItemNum = br.ReadUInt32();
		for (int i = 0; i < 10; i++) {
			mChangeData[i].FromBR(br);
		}
	}
}
}
