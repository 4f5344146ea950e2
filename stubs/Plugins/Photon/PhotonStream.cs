// Stands in for Photon PUN: PhotonStream, the values an observed object writes for, or reads from, the
// other players, in order. With no other player, PUN here has nothing to send or read.
using System.Collections.Generic;

public class PhotonStream
{
	readonly Queue<object> mData = new Queue<object>();
	readonly bool mWrite;

	public PhotonStream(bool write)
	{
		mWrite = write;
	}

	public bool isWriting
	{
		get { return mWrite; }
	}

	public void SendNext(object obj)
	{
		mData.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		return mData.Dequeue();
	}
}
