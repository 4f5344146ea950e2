namespace _NetTask {
	// OperationReqPacket の操作コード。値はサーバーが決め、クライアントは運ぶだけ
	public enum OPERATION_CODE
	{
	}
}
