/*
 * Serializes and parses a ghost match info reply. After the base header, ToArray writes the result
 * block and the 32-bit mMatchInfoLen, and FromBR reads those two back in that order.
 */
using UnityEngine;
using ConvUtil;

namespace _NetTask
{
	public class FetchGhostMatchInfoRepPacket : PacketBase
	{

		public const int DATA_SIZE = 1090;
		public PacketResult mServerResult = new PacketResult();
		public uint mMatchInfoLen;
		public MatchInfo[] mMatchInfo = new MatchInfo[1];
		public override byte[] ToArray()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream( DATA_SIZE );
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( ms );
			bw.Write( base.ToArray() );

			bw.Write(mServerResult.ToArray());
			bw.Write(mMatchInfoLen);

			return ms.ToArray();
		}

		/// <summary>
		/// Wraps the buffer in a reader that is disposed after FromBR returns; callers already
		/// holding a reader can call FromBR directly.
		/// </summary>
		public override void FromArray(byte[] data)
		{
			using( System.IO.MemoryStream ms = new System.IO.MemoryStream( data ) )
			using( System.IO.BinaryReader br = new System.IO.BinaryReader( ms ) ){
				FromBR( br );
			}
		}

		public override void FromBR( System.IO.BinaryReader br )
		{
			base.FromBR( br );
			
			mServerResult.FromBR(br);
			mMatchInfoLen = br.ReadUInt32();
		}
	}
}
