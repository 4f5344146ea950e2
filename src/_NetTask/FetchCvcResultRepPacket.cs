/*
 * Turns a reply into bytes and back: a server result, then a fixed block of ten results. The
 * constructor fills all ten slots, so ToArray and FromBR can walk the array without null checks.
 * Both loops use the literal 10, which matches the array size.
 */
using System.IO;
namespace _NetTask {
public	class	FetchCvcResultRepPacket : PacketBase
{
	public PacketResult	mServerResult = new PacketResult();
	public	CvCResult[]				mCvCResult = new CvCResult[10];
	public const int DATA_SIZE = 3032;
	public FetchCvcResultRepPacket() : base( PACKET_ID.PACKET_ID_FETCH_CVC_RESULT_REP, DATA_SIZE ) {
		for (int i = 0; i < 10; i++) {
			mCvCResult[i] = new CvCResult();
		}
	}
	public override	byte[]	ToArray()
	{
		MemoryStream stream = new MemoryStream( DATA_SIZE );
		using ( BinaryWriter bw = new BinaryWriter( stream ) ) {

			bw.Write( base.ToArray() );
			bw.Write( mServerResult.ToArray() );
			// Every slot is written each time, so the block always holds ten entries for the
			// reader.
			for (int i = 0; i < 10; i++) {
				bw.Write( mCvCResult[i].ToArray() );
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
		for (int i = 0; i < 10; i++) {
			mCvCResult[i].FromBR(br);
		}
	}
}
}
