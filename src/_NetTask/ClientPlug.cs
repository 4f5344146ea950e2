/*
 * Client connection that sends packets and hands received bytes to the inherited PullTrigger. It
 * uses one of two transports chosen by PacketBase.IsGenuinServer(): a PluginNetImport
 * request/reply session or a raw TcpClient. Callers run Init, poll Connected until it returns
 * true, send with SendPacket, call Proc repeatedly to receive, and finish with Term. Failures the
 * code detects are recorded in mError, which IsError reports.
 */
using System;
using System.Net.Sockets;

namespace _NetTask {
public class ClientPlug : Plug {
    public enum NETWORK_ERROR {
        ERROR_NONE = 0,
        CONNECT_ERROR,  //接続失敗
        VERSION_INVALID,//バージョン異常
        SERVER_TOOBUSY, //サーバー死に体
        TOKEN_INVALID,  //認証トークン異常
        ACCOUNT_BANNED, //不正BAN中
        SERVER_MAINTENANCE, //  サーバーメンテナンス中
        CONN_TIMEOUT, //  接続時のタイムアウト
        DEVICE_NOT_SUPPORTED, //  サポートしていないデバイス
        INVALID_PLATFORM,  //  リクエストされたプラットフォームが不正の時テーブル名も不正になるので
        APPLE_REVIEW_ERROR,  //  AppleReview処理エラー。Authに失敗しているので、リトライしても無駄
        SERVER_FATAL,  //  サーバーエラー(本来起こり得ないエラー)
        SERVER_TIMEOUT,  //  サーバータイムアウト(すぐ発生するので念のため)
        UNHANDLED_ERROR,
    }
    string mID;
    string mHost;
    int mPort;

    TcpClient mClient;

    /// <summary>
    /// Receive buffer for the TCP path: it starts at 2 bytes and grows to a power of two on demand,
    /// and mRecvLen counts the unconsumed bytes at its front.
    /// </summary>
    byte[] mRecvData = new byte[2];
    int mRecvLen = 0;

    bool mInitialized = false;
    bool mConnected = false;
    PluginNetImport mPi;

    DateTime mConnectStartTime;

    public NETWORK_ERROR mError;
    public ClientPlug(string host, int port) {
        mID = "MiroZa";
        mHost = host;
        mPort = port;
    }

    /// <summary>
    /// 接続を開始する
    /// </summary>
    public void Init() {
        // If starting either transport throws, both handles are dropped and mInitialized stays
        // false, so Proc does nothing until a later Init succeeds.
        try {
            bool isGenuinServer = PacketBase.IsGenuinServer();
            if (isGenuinServer) {
                mPi = new PluginNetImport();
                mPi.NetInit(60);
                if(mPi.NetStartConnect(mID, mHost, mPort) < 0) {
                    throw new Exception();
                }
            } else {

                mClient = new TcpClient();
                // The TCP connect completes asynchronously, so a failure only shows up later, when
                // ConnectCallback sets mError.
                mClient.BeginConnect(mHost, mPort,
                    new AsyncCallback(ConnectCallback), mClient);
            }
            mConnectStartTime = DateTime.Now;
        } catch {
            mError = NETWORK_ERROR.CONNECT_ERROR;
            if (mPi != null) {
                mPi.NetTerm();
            }
            mPi = null;
            mClient = null;
            return;
        }
        mInitialized = true;
        mError = NETWORK_ERROR.ERROR_NONE;
    }
    private void ConnectCallback(IAsyncResult iar) {
        TcpClient client = (TcpClient)iar.AsyncState;
        try {
            client.EndConnect(iar);
        } catch (SocketException) {
            Console.WriteLine("Error connecting");
            mError = NETWORK_ERROR.CONNECT_ERROR;
        }
    }

    public bool Connected() {
        bool isGenuinServer = PacketBase.IsGenuinServer();
        if (isGenuinServer) {
            // In plugin mode, 1 means connected and a negative value means failure. A result of 0
            // is still pending and becomes CONN_TIMEOUT once more than 20 seconds have passed
            // since Init.
            int result = 1;
            result = mPi.NetIsConnectDone();
            if (result == 1) {
                mConnected = true;
            } else if(result < 0){
                mError = NETWORK_ERROR.CONNECT_ERROR;
            } else if (result == 0 && DateTime.Now - mConnectStartTime > new TimeSpan(0,0,20)) {
                mError = NETWORK_ERROR.CONN_TIMEOUT;
            }
        } else {
            // The TCP path needs both a connected socket and the inherited Available() check to
            // pass.
            mConnected = mClient.Connected && Available();
        }
        return mConnected;
    }

    public bool IsError() {
        return mError != NETWORK_ERROR.ERROR_NONE;
    }

    public void Proc() {
        bool isGenuinServer = PacketBase.IsGenuinServer();
        if (!mInitialized || (isGenuinServer && !mConnected)) {
            return;
        }
        if (isGenuinServer) {
            mPi.NetReceiveReply();
            int result = mPi.NetIsRequestDone();
            if (result == 1) {
                mRecvData = mPi.NetReadReply();
                int len = PullTrigger(mRecvData, mRecvData.Length);
                if (len < 0) {
                    switch (len) {
                    case -99:
                        mError = NETWORK_ERROR.VERSION_INVALID;
                        break;
                    case -100:
                        mError = NETWORK_ERROR.APPLE_REVIEW_ERROR;
                        break;
                    default:
                        mError = NETWORK_ERROR.CONNECT_ERROR;
                        break;
                    }
                }
                // Each plugin session carries one reply: afterwards it is ended and both flags are
                // cleared, so Proc returns early until Init runs again.
                mPi.NetEndConnect();
                mPi.NetTerm();
                mPi = null;

                mInitialized = false;
                mConnected = false;
            } else if (result == -1 ){
                mError = NETWORK_ERROR.SERVER_TIMEOUT;
            } 
        } else if (mClient.Available != 0) {
            var expand = mRecvData.Length - mRecvLen;
            var newBytesToRead = mClient.Available;
            // Grows the buffer to the smallest power of two that holds the kept and new bytes:
            // with 0 kept in a 2-byte buffer and 5 bytes available, expanded goes 1, 2, 4, 8.
            if (expand < newBytesToRead) {
                var legacy = mRecvLen + newBytesToRead;
                int expanded = 1;
                while (expanded < legacy) {
                    expanded <<= 1;
                }
                Array.Resize(ref mRecvData, expanded);
            }
            // Read may return fewer bytes than requested, so mRecvLen advances by the actual
            // count.
            mRecvLen += mClient.GetStream().Read(mRecvData, mRecvLen, newBytesToRead);
            // PullTrigger returns how many bytes it consumed. A return of 0 leaves everything
            // buffered until more data completes a packet, and a negative value is an error code.
            var readLen = PullTrigger(mRecvData, mRecvLen);
            if (readLen < 0) {
                if (readLen == -99) {
                    mError = NETWORK_ERROR.VERSION_INVALID;
                } else {
                    mError = NETWORK_ERROR.CONNECT_ERROR;
                }
            } else if (readLen != 0) {
                // 読み込んだ分を破棄する
                var copyTarget = mRecvLen - readLen;
                for (int i = 0; i < copyTarget; ++i) {
                    mRecvData[i] = mRecvData[readLen + i];
                }
                mRecvLen -= readLen;

                // 半分より小さくなる場合は開放してもよい
                while (mRecvLen * 2 < mRecvData.Length && 1024 < mRecvData.Length) {
                    Array.Resize(ref mRecvData, mRecvData.Length / 2);
                }
            }
        }
    }

    public void Term() {
        bool isGenuinServer = PacketBase.IsGenuinServer();
        if (isGenuinServer) {
            if (mPi != null) {
                mPi.NetEndConnect();
                mPi.NetTerm();
                mPi = null;
            }
        }
        if (mClient != null) {
            // The stream is closed separately only in plugin mode, and mError keeps its value
            // after Term.
            if (mClient.Connected) {
                if (isGenuinServer) {
                    mClient.GetStream().Close();
                }
                mClient.Close();
            }
        }
        mInitialized = false;
        mConnected = false;
    }

    public override void PacketTrigger(TestRepPacket packet) {
        if (packet.mStr[0] != '\0') {
            Console.WriteLine(DateTime.Now.ToString() + " " + packet.mStr);
        }
    }
    public void SendPacket(PacketBase packet) {
        bool isGenuinServer = PacketBase.IsGenuinServer();
        packet.mPlugID = mPlugID;

        var bytes = packet.ToArray();
        if (isGenuinServer) {
            // The plugin is prepared with the packet ID and the next ID, and its return value
            // overwrites mRecvLen.
            mRecvLen = mPi.NetPrepare(packet.mPacketID, packet.mPacketID + 1);
            int ret = mPi.NetSendRequest(bytes);
        }else{
            mClient.GetStream().Write(bytes, 0, bytes.Length);
        }
    }
}
}
