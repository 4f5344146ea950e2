/*
 * Collects Photon networking events in a static in-memory list and writes log lines to the Unity
 * console, optionally also sending them to a web server inside a request URL. addPhotonEventLog
 * stores each event that is not on the ignore list, stamped with Unity game time.
 * sendPhotonEventLog packs the stored events into lines of up to 20 items, passes each line to Log
 * with sending on, then clears the list. The web server URL and the id setters should be called
 * before sending, so the URL and the user suffix are filled in.
 */
using UnityEngine;

public class DebugLog
{
    /// <summary>
    /// Zero means no user is set; Log appends the user, horse and master fields only when this is
    /// above zero.
    /// </summary>
    static uint user_id = 0u;
    static ulong horse_id = 0u;
    static bool is_master = false;

    static string web_server_url; 

    
    private class PhotonEventItem
    {
        public double photonTime { get; set; }
        public PhotonEvent photonEvent { get; set; }

        public string message { get; set; }

    }
    
    /// <summary>
    /// These events are still printed to the console but are never stored for sending.
    /// </summary>
    static PhotonEvent[] ignore_photon_events = {
        PhotonEvent.OnPhotonCustomRoomPropertiesChanged,
        PhotonEvent.OnPhotonPlayerPropertiesChanged,
        PhotonEvent.OnReceivedRoomListUpdate,
        PhotonEvent.OnUpdatedFriendList,
        PhotonEvent.OnCustomAuthenticationFailed,
        PhotonEvent.OnWebRpcResponse,
        PhotonEvent.OnOwnershipRequest,
        PhotonEvent.OnLobbyStatisticsUpdate
    };
    
    static System.Collections.Generic.List<PhotonEventItem> photonEventList = new System.Collections.Generic.List<PhotonEventItem>();

    public enum PhotonEvent
    {
        OnConnectedToPhoton = 0,
        OnLeftRoom,
        OnMasterClientSwitched,
        OnPhotonCreateRoomFailed,
        OnPhotonJoinRoomFailed,
        OnCreatedRoom,
        OnJoinedLobby,
        OnLeftLobby,
        OnFailedToConnectToPhoton,
        OnDisconnectedFromPhoton,
        OnConnectionFail,
        OnPhotonInstantiate,
        OnReceivedRoomListUpdate,
        OnJoinedRoom,
        OnPhotonPlayerConnected,
        OnPhotonPlayerDisconnected,
        OnPhotonRandomJoinFailed,
        OnConnectedToMaster,
        OnPhotonMaxCcuReached,
        OnPhotonCustomRoomPropertiesChanged,
        OnPhotonPlayerPropertiesChanged,
        OnUpdatedFriendList,
        OnCustomAuthenticationFailed,
        OnWebRpcResponse,
        OnOwnershipRequest,
        OnLobbyStatisticsUpdate,
        OnApplicationPause

    };

    public static string LogPath { get; set; }

    public static void resetPhotonEventLog()
    {
        photonEventList.Clear();
    }

    public static void addPhotonEventLog(PhotonEvent photon_event)
    {
        addPhotonEventLog(photon_event, null);
    }

    public static void addPhotonEventLog(PhotonEvent photon_event, string msg)
    {
        Debug.Log("photon event: " + photon_event.ToString() + (msg == null ? string.Empty : " : " +  msg));

        foreach (PhotonEvent ignore_event in ignore_photon_events)
        {
            if (ignore_event == photon_event) return;
        }

        PhotonEventItem data = new PhotonEventItem();
        // Time.time is seconds since the game started, stored here as a double.
        data.photonTime = UnityEngine.Time.time;
        data.photonEvent = photon_event;
        data.message = msg;

        photonEventList.Add(data);
    }

    public static void sendPhotonEventLog()
    {
        string line = string.Empty;
        int lineItemCount = 0;
        
        foreach (PhotonEventItem item in photonEventList)
        {
            if (line.Length > 0) line += ";";
            
            // Each item is milliseconds padded to at least six digits, a colon, then the enum
            // number padded to two digits; e.g. time 1.5 with OnJoinedRoom (13) gives "001500:13".
            line += string.Format("{0:D6}:{1:D2}", (int)(item.photonTime*1000) , (int)item.photonEvent);
            
            if (item.message != null && item.message.Length > 0 )
            {
                // A message is joined with a dot, with its spaces turned into underscores.
                line += "." + item.message.Replace(" ", "_");
            }

            lineItemCount++;
            
            // After 20 items the line is sent and a new one is started; any remainder is sent
            // after the loop.
            if (lineItemCount >= 20)
            {
                Log("photonevent;" + line, true);
                lineItemCount = 0;
                line = string.Empty;
            }
        }

        if (line.Length > 0)
        {
            Log("photonevent;" + line, true);
        }

        resetPhotonEventLog();
    }

    public static void Log(string message, bool sendflag)
    {
        // Without a LogPath, "/client_log/" is used as the URL path.
        string path = (LogPath == null ? "/client_log/" : LogPath );

        if (sendflag)
        {
            // The date has its spaces replaced by underscores, and the message is escaped with
            // EscapeDataString so it can sit inside the URL.
            string data = System.DateTime.Now.ToString().Replace(" ", "_") + ",Time:" + Time.realtimeSinceStartup + "," + (message == null ? string.Empty : System.Uri.EscapeDataString(message));
            if (user_id > 0)
            {
                data += ",user_id=" + user_id + ",horse_id=" + horse_id + ",is_master(" + is_master + ")";
            }

            string url = web_server_url + path + data;
            // Constructing WWW starts the request; the response is not read here.
            WWW www = new WWW(url);
        }


        // The message is printed to the console whether or not it was sent.
        Debug.Log(message);
    }

    public static void setUid(uint uid)
    {
        user_id = uid;
    }

    public static void setHid(ulong hid)
    {
        horse_id = hid;
    }

    public static void setMaster(bool flag)
    {
        is_master = flag;
    }

    public static void setWebServerUrl(string url)
    {
        web_server_url = url;
    }

}
