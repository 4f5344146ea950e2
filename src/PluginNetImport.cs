/*
 * Wraps the native NetWrapper library in an instance that owns one native manager handle and one
 * native reply buffer, with mDataSize holding that buffer's byte length. NetInit must run first,
 * because every other method returns -1 until the manager handle exists. A request is expected to
 * go through NetPrepare, which sizes the buffer to the header, then NetSendRequest and
 * NetIsRequestDone. After that, NetReceiveReply regrows the buffer to the packet's real size and
 * NetReadReply copies it into a managed array. NetTerm frees both native handles.
 */
using System;
using System.Runtime.InteropServices;

// -------------------------------------------------------------------  

public class PluginNetImport 
{	
	/// <summary>
	/// Every import below except the four handle create and delete calls takes the manager handle
	/// as its first argument.
	/// </summary>
	[DllImport("NetWrapper")]
	private static extern IntPtr NetWrap_CreateMngHandle();
	
	[DllImport("NetWrapper")]
	private static extern void NetWrap_DeleteMngHandle(IntPtr ptr);
	
	[DllImport("NetWrapper")]
	private static extern IntPtr NetWrap_CreateDataHandle(int size);
	
	[DllImport("NetWrapper")]
	private static extern void NetWrap_DeleteDataHandle(IntPtr ptr);
	
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_Init(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_setTimeout(IntPtr _inst,int _sec);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_term(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_startConnect(IntPtr _inst,string _sendID,string _svrName, int _port);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_isConnectDone(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_disConnect(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_endConnect(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_startRequestPrepare(IntPtr _inst,int _req,int _rep,int _mngnum);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_setReplyPointer(IntPtr _inst,IntPtr _ptr,int _size);
	
	/// <summary>
	/// [In] marshals the packet bytes to native code only, so nothing is copied back into the
	/// managed array.
	/// </summary>
	[DllImport("NetWrapper")]
	private static extern int NetWrap_sendRequest(IntPtr _inst,[In] byte[] _packetPtr, int _size);
	
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_isRequestDone(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_getRepSize(IntPtr _inst,int _req);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_getSizeFromPacket(IntPtr _inst);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_resetRequestPrepare(IntPtr _inst,int _mngnum);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_resetReplyPointer(IntPtr _inst,IntPtr _ptr,int _size);
	
	[DllImport("NetWrapper")]
	private static extern int NetWrap_getHeaderSize(IntPtr _inst);
	
	
	
	#region class internal data

	/// <summary>
	/// Zero means not initialised or already terminated; the guards in the public methods test this
	/// value.
	/// </summary>
	private IntPtr mMngHandle = IntPtr.Zero;
	/// <summary>
	/// mDataSize must match the buffer behind mDataHandle, because NetReadReply copies exactly
	/// mDataSize bytes out of it.
	/// </summary>
	private IntPtr mDataHandle = IntPtr.Zero;
	private int mDataSize = 0;
	
	private const string dllName = "NetWrapper";

	/// <summary>
	/// Holds the length of the array most recently returned by NetReadReply.
	/// </summary>
	private int arraySize_;

	private byte tmpByte;
	
	#endregion

	// External Method =================================== 
	public int NetInit(int _sec)
	{
		mMngHandle = NetWrap_CreateMngHandle();

		NetWrap_Init(mMngHandle);

		if(_sec != 0){
			NetWrap_setTimeout(mMngHandle,_sec);
		}

		return 0;
	}	

	public int NetTerm()
	{
		// The reply buffer is freed before the manager handle, and both are zeroed, so a second
		// NetTerm does nothing and later calls get -1.
		if(mDataHandle != IntPtr.Zero){
			NetWrap_DeleteDataHandle(mDataHandle);
			mDataHandle = IntPtr.Zero;
			mDataSize = 0;
		}
		
		if(mMngHandle != IntPtr.Zero){
			// Terminate runs while the handle is still valid, and only then is the handle deleted.
			NetWrap_term(mMngHandle);
			
			NetWrap_DeleteMngHandle(mMngHandle);
			mMngHandle = IntPtr.Zero;
		}
		
		return 0;
	}	

	public int NetStartConnect(string _sendID,string _svrName,int _port)
	{

		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

		return NetWrap_startConnect(mMngHandle,_sendID,_svrName,_port);
	}	
	
	public int NetIsConnectDone()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		return NetWrap_isConnectDone(mMngHandle);
	}
	
	public int NetDisConnect()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		return NetWrap_disConnect(mMngHandle);
	}
	
	public int NetEndConnect()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		return NetWrap_endConnect(mMngHandle);
	}

	/// <summary>
	/// NetPrepare and NetReceiveReply always pass 1 as _mngnum.
	/// </summary>
	public int NetStartRequestPrepare(int _req,int _rep,int _mngnum)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

		return NetWrap_startRequestPrepare(mMngHandle,_req,_rep,_mngnum);
	}
	
	public int NetSetReplyPointer(ref byte[] _dat,int _size)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

		// The size is stored first so that NetReadReply later copies the same length that was
		// registered natively.
		mDataSize = _size;
		if(mDataHandle != IntPtr.Zero){
			NetWrap_DeleteDataHandle(mDataHandle);
		}
		mDataHandle = NetWrap_CreateDataHandle(mDataSize);

		return NetWrap_setReplyPointer(mMngHandle,mDataHandle,_size);
	}
	
	public int NetSendRequest(byte[] _packetPtr)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		
		// GetLength(0) is the whole array length, so the entire packet is sent; a null array
		// throws before any native call.
		return NetWrap_sendRequest(mMngHandle,_packetPtr,_packetPtr.GetLength(0));
	}	
	
	
	public int NetIsRequestDone()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		// This also returns -1 until a reply buffer exists, so a buffer must be registered before
		// polling.
		if(mDataHandle == IntPtr.Zero){
			return -1;
		}
		return NetWrap_isRequestDone(mMngHandle);
	}
	
		public int NetGetRepSize(int _req)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		
		return NetWrap_getRepSize(mMngHandle,_req);
	}	
	
	public int NetGetSizeFromPacket()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}
		
		return NetWrap_getSizeFromPacket(mMngHandle);
	}
	
	public int NetResetRequestPrepare(int _mngnum)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

		return NetWrap_resetRequestPrepare(mMngHandle,_mngnum);
	}
	
	public int NetResetReplyPointer(ref byte[] _dat,int _size)
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}else if(mDataHandle == IntPtr.Zero){
			return -1;
		}

		// The old buffer is freed before the new one of _size bytes is made and registered.
		NetWrap_DeleteDataHandle(mDataHandle);
		mDataSize = _size;
		mDataHandle = NetWrap_CreateDataHandle(_size);

		return NetWrap_resetReplyPointer(mMngHandle,mDataHandle,_size);
	}
	
	public int NetGetHeaderSize()
	{
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

		return NetWrap_getHeaderSize(mMngHandle);
	}
	

	/// <summary>
	/// Starts preparation on index 1 and sizes the reply buffer to the header size, then returns
	/// that size. For example, a 16-byte header gives a 16-byte buffer. The preparation error codes
	/// are discarded.
	/// </summary>
	public int NetPrepare(int reqPacketID, int repPacketID) 
	{
		/* prepare reply packet */
		if(mMngHandle == IntPtr.Zero){
			return -1;
		}

        // do as default index
        int errCode = NetWrap_startRequestPrepare(mMngHandle, reqPacketID, repPacketID, 1); 

        // get reply packet size
		mDataSize = NetWrap_getHeaderSize(mMngHandle);
		if(mDataHandle != IntPtr.Zero){
			NetWrap_DeleteDataHandle(mDataHandle);
		}
		mDataHandle = NetWrap_CreateDataHandle(mDataSize);
		//makes room for IPMsgHeader data
        errCode = NetWrap_setReplyPointer(mMngHandle, mDataHandle, mDataSize);

        return mDataSize;
    }

    /// <summary>
    /// The copy reads from the native buffer, so a buffer must exist, for example one made by
    /// NetPrepare.
    /// </summary>
    public byte[] NetReadReply()
    {
        byte[] reply = new byte[mDataSize];
        Marshal.Copy(mDataHandle, reply, 0, mDataSize);
		arraySize_ = reply.Length;
       
        return reply;
    }

    /// <summary>
    /// Reads the size taken from the packet. If it is positive and differs from the current buffer,
    /// the buffer is reallocated to that size and registered again. For example, a 16-byte header
    /// buffer with a packet of 120 becomes 120 bytes, and the next NetReadReply returns 120 bytes.
    /// A size of 0 or less keeps the current buffer. It returns the native reply size for index 1.
    /// </summary>
    public int NetReceiveReply()
    {
        // between packet size can change
        int packetSize = NetWrap_getSizeFromPacket(mMngHandle);
        if (packetSize > 0) 
		{	
			if (mDataSize != packetSize) {	
				// realloc reply array and call set reply again
				NetWrap_DeleteDataHandle(mDataHandle);
				mDataSize = packetSize;
				mDataHandle = NetWrap_CreateDataHandle(mDataSize);
				// Index 1 is reset before the new pointer is registered, matching the index
				// NetPrepare used.
				NetWrap_resetRequestPrepare(mMngHandle, 1);
				NetWrap_resetReplyPointer(mMngHandle, mDataHandle, mDataSize);				
			}
        }

        return NetWrap_getRepSize(mMngHandle, 1);
    }
}
