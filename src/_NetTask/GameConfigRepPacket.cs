/*
 * Turns a reply into bytes and back: a server result followed by a reply string. The string is
 * written through StringToByte with length 255 and read back with GetString over the same length.
 * Both sides therefore depend on mReplyLen, not on the string's actual length.
 */
using System.IO;
using System.Text;
namespace _NetTask {
public	class	GameConfigRepPacket : PacketBase
{
	public	PacketResult			mServerResult = new PacketResult();
	public const int mReplyLen = 255;
	public string mReply = string.Empty;
	public const int DATA_SIZE = 287;
	public GameConfigRepPacket() : base( PACKET_ID.PACKET_ID_GAME_CONFIG_REP, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			bw.Write( ConvUtil.Conv.StringToByte( mReply, mReplyLen ) );
			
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
		mReply = ConvUtil.Conv.GetString(br,mReplyLen);
	}
}
}
