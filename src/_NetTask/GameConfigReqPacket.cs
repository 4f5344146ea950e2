/*
 * Builds and reads a request carrying a user ID and a message string after the base bytes. The
 * message is written with StringToByte using mMessageLen, 255, and read with GetString using the
 * same constant. Changing that constant changes the layout in both directions.
 */
using System.IO;
using System.Text;
namespace _NetTask {
public	class	GameConfigReqPacket : PacketBase
{
	public uint mUserID;
	public const int mMessageLen = 255;
	public string mMessage = string.Empty;
	public const int DATA_SIZE = 283;
	public GameConfigReqPacket() : base( PACKET_ID.PACKET_ID_GAME_CONFIG_REQ, DATA_SIZE ) {

	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mUserID );
			bw.Write( ConvUtil.Conv.StringToByte( mMessage, mMessageLen ) );
			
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

		mUserID = br.ReadUInt32();
		mMessage = ConvUtil.Conv.GetString(br,mMessageLen);
	}
}
}
