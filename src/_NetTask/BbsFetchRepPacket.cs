/*
 * Turns a reply into bytes and back: the base bytes, then a server result, then a 4-byte unsigned
 * length. FromBR must read the fields in exactly the order ToArray writes them.
 */
using System.IO;
namespace _NetTask {
public	class	BbsFetchRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public uint mMsgLen;
	public	BBSMessage[]				mMsg = new BBSMessage[1];
	/// <summary>
	/// Used as the output stream's starting capacity; a MemoryStream grows past it if more is
	/// written.
	/// </summary>
	public const int DATA_SIZE = 680;

	public BbsFetchRepPacket() : base() {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( mMsgLen );
			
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
		mMsgLen = br.ReadUInt32();
	}
}
}
