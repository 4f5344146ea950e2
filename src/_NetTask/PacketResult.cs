/*
 * Encodes and decodes the 8-byte server reply status that reply packets embed. It is a 4-byte rval
 * followed by reply_code as a 4-byte int, read back in the same order and cast to SERVER_RESULT.
 */
using UnityEngine;
using System.Net.Sockets;
using System.IO;

namespace _NetTask
{
	public class PacketResult 
	{
		public const int DATA_SIZE = 4 + 4;	//rval + reply_code
		
		public int rval;
		public SERVER_RESULT reply_code;

		public virtual byte[] ToArray ()
		{
			MemoryStream	ms  = new MemoryStream   (DATA_SIZE);
			BinaryWriter	w   = new BinaryWriter   (ms);
	
			w.Write ( rval );
			w.Write ( (int)reply_code );
			
			return ms.ToArray();
		}

		public virtual void FromArray ( byte[] data )
		{
			using ( BinaryReader r = new BinaryReader ( new MemoryStream(data) )) 
			{			
				FromBR ( r );
			}
		}		
	
		public virtual void FromBR ( BinaryReader br )
		{
			rval 		= br.ReadInt32();
			reply_code 	= (SERVER_RESULT)br.ReadInt32();
		}
	}

}
