/*
 * Stand-in for the game server: a plain TCP server on 127.0.0.1 (port 55001, or --port). On each
 * connection it first sends the plug ID packet, then reads each request packet as the client
 * writes it (the 24-byte header, then the rest of the size it declares, parsed with the request
 * class's FromBR) and answers with the paired reply packet (the request ID + 1), built and written
 * by the project's own packet classes: a success reply code, the IDs the request carried echoed
 * back, the server time, a new user ID for a new user (and that ID again when the user name logs
 * in), a new access token when the user data is fetched, and the achievements that each user has
 * (those that the user data gives, then those claimed), kept and carried in each achievement reply's flags (the client takes its flags from it). A reply with a variable-length part
 * gets the part the client reads for its lists: the lists that the reply holds, each element as its
 * class writes it, and zero bytes for the client's reads of empty ones. No game rules. Each request
 * ID and reply ID is logged. Answer, when set, sees each reply before it goes: it may change what the
 * reply holds (a test's lists or error code) or keep it back (a server that doesn't answer).
 * With --data <file> (JSON), each reply of a packet that the file names (by its PACKET_ID name) gets the
 * values that the file gives its fields, by their names in the packet class, after the echoed IDs;
 * a key with a request's field and value after a space (PACKET_ID_FETCH_RACE_INIT_DATA_REP mRaceID=106)
 * gives instead the replies to the requests whose field has that value (the log names that key).
 * A key that is a path (/doc_banner_fetch.php) is a page of the web server (the event server's banner
 * list): its text, served over HTTP on the next port (55002) to a GET or POST (an upload: its body read) of
 * that path, whatever its query. A number given as "now+N" (or "now-N") is the server's now in unix seconds
 * plus (minus) N, taken as each reply is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using _NetTask;

public class GameServer
{
	private TcpListener mListener;
	private int mPlugID = 0;
	private uint mUserID = 1000;
	private Dictionary<string, uint> mUsers = new Dictionary<string, uint>();
	private Dictionary<uint, int[]> mAchievements = new Dictionary<uint, int[]>();
	private Random mRandom = new Random();
	private static Dictionary<int, Type> sPacketTypes;
	private Dictionary<string, JsonElement> mData = new Dictionary<string, JsonElement>();
	private Dictionary<string, string> mPages = new Dictionary<string, string>();

	/// <summary>
	/// Called with each request and the reply built for it; false sends no reply.
	/// </summary>
	public Func<PacketBase, PacketBase, bool> Answer;

	public int Port { get { return ((IPEndPoint)mListener.LocalEndpoint).Port; } }

	public static void Main(string[] args)
	{
		int port = 55001;
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--port") {
				port = int.Parse(args[i + 1]);
			} else if (args[i] == "--data") {
				data = args[i + 1];
			}
		}
		GameServer server = new GameServer(port);
		if (data != null) {
			try {
				server.LoadData(data);
			} catch (Exception e) when (e is ArgumentException || e is IOException || e is JsonException || e is InvalidOperationException || e is FormatException || e is OverflowException) {
				Console.WriteLine("GameServer: " + data + ": " + e.Message);
				Environment.Exit(1);
			}
		}
		server.Start();
		Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
		if (server.mPages.Count > 0) {
			server.StartWeb(port + 1);
		}
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Port 0 takes a free port; Port tells which.
	/// </summary>
	public GameServer(int port)
	{
		mListener = new TcpListener(IPAddress.Loopback, port);
	}

	/// <summary>
	/// Reads the data file: an object whose keys are reply packets' PACKET_ID names (or such a name, a space and
	/// a request's field=value: the replies to the requests whose field has that value), each an object of the
	/// reply's fields by name (nested objects and lists as the classes nest them). Each entry is tried on a
	/// blank reply here, so a name that no packet or field has stops the start with that name.
	/// </summary>
	public void LoadData(string file)
	{
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
			foreach (JsonProperty entry in doc.RootElement.EnumerateObject()) {
				if (entry.Name.StartsWith("/")) {
					mPages[entry.Name] = entry.Value.GetString();
					continue;
				}
				PACKET_ID id;
				Type type;
				string[] key = entry.Name.Split(' ');
				if (!Enum.TryParse(key[0], out id) || !PacketTypes().TryGetValue((int)id, out type)) {
					throw new ArgumentException(entry.Name + ": no such packet");
				}
				Type request;
				if (key.Length > 1 && (key.Length > 2 || !key[1].Contains("=") || !PacketTypes().TryGetValue((int)id - 1, out request) || request.GetField(key[1].Split('=')[0]) == null)) {
					throw new ArgumentException(entry.Name + ": the request has no such field");
				}
				Set(Activator.CreateInstance(type), entry.Value, entry.Name);
				mData[id + (key.Length > 1 ? " " + key[1] : "")] = entry.Value.Clone();
			}
		}
	}

	/// <summary>
	/// Sets the object's fields that the JSON object names. A list (an array with a ...Len field, or one
	/// that the class leaves empty) takes the given elements, and its length field follows it unless the
	/// object sets that too; a fixed-size array keeps its size and takes the given elements from its start (a byte
	/// array also a base64 string).
	/// </summary>
	private static void Set(object target, JsonElement values, string path)
	{
		if (values.ValueKind != JsonValueKind.Object) {
			throw new ArgumentException(path + ": an object is expected");
		}
		foreach (JsonProperty v in values.EnumerateObject()) {
			FieldInfo f = target.GetType().GetField(v.Name, BindingFlags.Public | BindingFlags.Instance);
			if (f == null) {
				throw new ArgumentException(path + "." + v.Name + ": " + target.GetType().Name + " has no such field");
			}
			if (!f.FieldType.IsArray) {
				f.SetValue(target, Value(f.FieldType, f.GetValue(target), v.Value, path + "." + v.Name));
				continue;
			}
			if (f.FieldType == typeof(byte[]) && v.Value.ValueKind == JsonValueKind.String) {
				// a blob (a byte array) as base64, into the array from its start
				byte[] blob = Convert.FromBase64String(v.Value.GetString());
				Array.Copy(blob, (byte[])f.GetValue(target), Math.Min(blob.Length, ((byte[])f.GetValue(target)).Length));
				continue;
			}
			if (v.Value.ValueKind != JsonValueKind.Array) {
				throw new ArgumentException(path + "." + v.Name + ": a list is expected");
			}
			Type element = f.FieldType.GetElementType();
			Array array = (Array)f.GetValue(target);
			FieldInfo len = LenField(target.GetType(), f);
			int n = v.Value.GetArrayLength();
			if (len != null || array == null || array.Length == 0) {
				array = Array.CreateInstance(element, n);
				if (len != null && !values.TryGetProperty(len.Name, out _)) {
					len.SetValue(target, Convert.ChangeType(n, len.FieldType));
				}
			}
			int i = 0;
			foreach (JsonElement e in v.Value.EnumerateArray()) {
				if (i < array.Length) {
					array.SetValue(Value(element, array.GetValue(i), e, path + "." + v.Name + "[" + i + "]"), i);
				}
				i++;
			}
			f.SetValue(target, array);
		}
	}

	private static object Value(Type type, object current, JsonElement e, string path)
	{
		if (type == typeof(string)) {
			return e.GetString();
		} else if (type.IsEnum) {
			return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
		} else if (type == typeof(bool)) {
			return e.ValueKind == JsonValueKind.Number ? e.GetInt32() != 0 : e.GetBoolean();
		} else if (type == typeof(float) || type == typeof(double)) {
			return Convert.ChangeType(e.GetDouble(), type);
		} else if (type.IsPrimitive && e.ValueKind == JsonValueKind.String) {
			// "now+N" or "now-N": the server's now in unix seconds plus or minus N, as the reply is built
			string s = e.GetString();
			long n;
			if (!(s.StartsWith("now+") || s.StartsWith("now-")) || !long.TryParse(s.Substring(3), System.Globalization.NumberStyles.AllowLeadingSign, null, out n)) {
				throw new ArgumentException(path + ": a number or now+N is expected");
			}
			return Convert.ChangeType(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + n, type);
		} else if (type.IsPrimitive) {
			return Convert.ChangeType(e.GetDecimal(), type);
		}
		object obj = current ?? Activator.CreateInstance(type);
		Set(obj, e, path);
		return obj;
	}

	public void Start()
	{
		mListener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		mListener.Stop();
	}

	private void Accept()
	{
		try {
			while (true) {
				TcpClient client = mListener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		} catch (SocketException) {
		} catch (ObjectDisposedException) {
		} catch (InvalidOperationException) {
			// stopped before the loop asked again
		}
	}

	private void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			try {
				PlugIDRepPacket plugID = new PlugIDRepPacket();
				plugID.mPlugIDRep = Interlocked.Increment(ref mPlugID);
				Write(stream, plugID.ToArray());

				byte[] header = new byte[PacketBase.DATA_SIZE];
				while (Read(stream, header, 0, header.Length)) {
					PacketBase req = ReadRequest(stream, header);
					if (req == null) {
						return;
					}
					string key;
					PacketBase rep = BuildReply(req, out key);
					Func<PacketBase, PacketBase, bool> answer = Answer;
					if (answer != null && !answer(req, rep)) {
						Console.WriteLine("request " + (PACKET_ID)req.mPacketID + " (" + req.mPacketID + ") kept without a reply");
						continue;
					}
					Write(stream, ToWire(rep));
					Console.WriteLine("request " + (PACKET_ID)req.mPacketID + " (" + req.mPacketID + ") -> reply " + key + " (" + rep.mPacketID + ")");
				}
			} catch (IOException) {
			} catch (Exception e) {
				Console.WriteLine("GameServer: " + e);
			}
		}
	}

	private static bool Read(NetworkStream stream, byte[] buf, int offset, int count)
	{
		while (count > 0) {
			int n = stream.Read(buf, offset, count);
			if (n <= 0) {
				return false;
			}
			offset += n;
			count -= n;
		}
		return true;
	}

	private static void Write(NetworkStream stream, byte[] data)
	{
		stream.Write(data, 0, data.Length);
	}

	/// <summary>
	/// Reads the rest of the request, up to the size its header declares (a request's fields are
	/// of fixed width), and parses it with its class's FromBR.
	/// </summary>
	private PacketBase ReadRequest(NetworkStream stream, byte[] header)
	{
		int id = BitConverter.ToInt32(header, 0);
		Type type;
		if (!PacketTypes().TryGetValue(id, out type) || !PacketTypes().ContainsKey(id + 1)) {
			Console.WriteLine("request " + id + ": no such request packet");
			return null;
		}
		PacketBase req = (PacketBase)Activator.CreateInstance(type);
		byte[] data = new byte[Math.Max(BitConverter.ToInt32(header, 4), header.Length)];
		Array.Copy(header, data, header.Length);
		if (!Read(stream, data, header.Length, data.Length - header.Length)) {
			return null;
		}
		req.FromArray(data);
		return req;
	}

	/// <summary>
	/// The reply to the request; key tells the data file's key that it took (DataKey), for the log.
	/// </summary>
	private PacketBase BuildReply(PacketBase req, out string key)
	{
		PacketBase rep = (PacketBase)Activator.CreateInstance(PacketTypes()[req.mPacketID + 1]);
		rep.mPacketID = req.mPacketID + 1;
		rep.mPlugID = req.mPlugID;
		rep.mAccessToken = req.mAccessToken;
		Fill(rep, req, 0);

		CreateUserIDRepPacket newUser = rep as CreateUserIDRepPacket;
		if (newUser != null) {
			newUser.mUserID = UserID(((CreateUserIDReqPacket)req).mUserName, true);
		}
		GetUserIDRepPacket account = rep as GetUserIDRepPacket;
		if (account != null) {
			account.mUserID = UserID(((GetUserIDReqPacket)req).mUserName, false);
		}
		AchievementRepPacket achieved = rep as AchievementRepPacket;
		if (achieved != null) {
			AchievementReqPacket claim = (AchievementReqPacket)req;
			lock (mAchievements) {
				int[] flags;
				if (!mAchievements.TryGetValue(claim.mUserID, out flags)) {
					mAchievements[claim.mUserID] = flags = new int[achieved.mAchievementFlag.Length];
				}
				flags[(int)claim.mAchievementID / 32] |= 1 << ((int)claim.mAchievementID % 32);
				achieved.mAchievementFlag = (int[])flags.Clone();
			}
		}
		GetUserDataRepPacket login = rep as GetUserDataRepPacket;
		if (login != null) {
			lock (mRandom) {
				login.mNewAccessToken = mRandom.Next(1, int.MaxValue);
			}
		}
		key = DataKey(req, rep.mPacketID);
		JsonElement data;
		if (mData.TryGetValue(key, out data)) {
			Set(rep, data, key);
		}
		if (login != null) {
			// the user's achievements are those that the user data gives, then those claimed
			lock (mAchievements) {
				if (!mAchievements.ContainsKey(((GetUserDataReqPacket)req).mUserID)) {
					mAchievements[((GetUserDataReqPacket)req).mUserID] = (int[])login.mUserData.mPlayData.mAchievementFlag.Clone();
				}
			}
		}
		return rep;
	}

	/// <summary>
	/// The data file's key of the reply to the request: the reply's name, with a field of the request and its
	/// value where the file has that key.
	/// </summary>
	private string DataKey(PacketBase req, int replyID)
	{
		string name = ((PACKET_ID)replyID).ToString();
		foreach (FieldInfo f in req.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			string key = name + " " + f.Name + "=" + f.GetValue(req);
			if (mData.ContainsKey(key)) {
				return key;
			}
		}
		return name;
	}

	/// <summary>
	/// The user ID of a user name: a new one for a new user, else the one given before (a name
	/// never seen since the start gets a new one too).
	/// </summary>
	private uint UserID(string name, bool create)
	{
		lock (mUsers) {
			uint id;
			if (create || !mUsers.TryGetValue(name, out id)) {
				id = ++mUserID;
				mUsers[name] = id;
			}
			return id;
		}
	}

	/// <summary>
	/// Sets each result to success, each server time to now, and each field named like an ID to
	/// the request's field of the same name and type, in the reply and in the objects it holds.
	/// </summary>
	private static void Fill(object obj, PacketBase req, int depth)
	{
		foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			object value = f.GetValue(obj);
			if (f.DeclaringType == typeof(PacketBase)) {
				continue;	// the header is set apart
			} else if (f.FieldType == typeof(PacketResult)) {
				((PacketResult)value).reply_code = SERVER_RESULT.SERVER_RESULT_OK;
			} else if (f.Name == "mServerTime" && f.FieldType == typeof(ulong)) {
				f.SetValue(obj, (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			} else if (f.Name.EndsWith("ID")) {
				FieldInfo src = req.GetType().GetField(f.Name);
				if (src != null && src.FieldType == f.FieldType) {
					f.SetValue(obj, src.GetValue(req));
				}
			} else if (depth < 2 && value != null && f.FieldType.IsClass && f.FieldType.Assembly == typeof(PacketBase).Assembly) {
				Fill(value, req, depth + 1);
			}
		}
	}

	/// <summary>
	/// The reply's bytes as its class writes them. A reply whose client reads a variable-length part
	/// (a SerializeHelper method reads it from mVlaOffset) gets that part after the fixed one: the
	/// elements of its lists in the order that method reads them, and for an empty list as many zero
	/// bytes as that method reads for it. The packet is at least the DATA_SIZE its class declares (the
	/// size the client waits for), padded with zeros, and mPacketSize covers it all.
	/// </summary>
	private static byte[] ToWire(PacketBase rep)
	{
		byte[] data = rep.ToArray();
		byte[] vla = Vla(rep);
		FieldInfo declared = rep.GetType().GetField("DATA_SIZE", BindingFlags.Public | BindingFlags.Static);
		rep.mPacketSize = Math.Max(data.Length + (vla != null ? vla.Length : 0), declared != null ? (int)declared.GetValue(null) : 0);
		rep.mVlaOffset = vla != null ? data.Length : 0;
		data = rep.ToArray();
		int fixedSize = data.Length;
		Array.Resize(ref data, rep.mPacketSize);
		if (vla != null) {
			Array.Copy(vla, 0, data, fixedSize, vla.Length);
		}
		return data;
	}

	/// <summary>
	/// The variable-length part: zero bytes, as many as the reader reads, when the reply's lists are
	/// empty; else the lists written out in the order that the reader stores them (found in its code),
	/// with one blank element where it reads a stand-in for an empty list; null when the reply has no
	/// such part.
	/// </summary>
	private static byte[] Vla(PacketBase rep)
	{
		object target;
		MethodInfo reader = VlaReader(rep, out target);
		if (reader == null) {
			return null;
		}
		List<FieldInfo> lists = new List<FieldInfo>();
		byte[] il = reader.GetMethodBody().GetILAsByteArray();
		for (int i = 0; i + 4 < il.Length; i++) {
			try {
				FieldInfo f = il[i] == 0x7D ? reader.Module.ResolveField(BitConverter.ToInt32(il, i + 1)) : null;	// stfld
				if (f != null && f.FieldType.IsArray && f.DeclaringType == target.GetType() && !lists.Contains(f)) {
					lists.Add(f);
				}
			} catch (ArgumentException) {
			}
		}
		if (lists.TrueForAll(f => Count(target, f) == 0)) {
			MemoryStream zeros = new MemoryStream(new byte[1 << 20]);
			object probe;
			VlaReader((PacketBase)Activator.CreateInstance(rep.GetType()), out probe);
			reader.Invoke(null, new object[] { probe, new BinaryReader(zeros) });
			return new byte[zeros.Position];
		}
		MemoryStream ms = new MemoryStream();
		foreach (FieldInfo f in lists) {
			Array list = (Array)f.GetValue(target);
			Type element = f.FieldType.GetElementType();
			for (int e = 0; e < Math.Max(Count(target, f), PacketBase.IsGenuinServer() ? 1 : 0); e++) {
				object o = e < Count(target, f) ? list.GetValue(e) : Activator.CreateInstance(element);
				if (o == null) {
					continue;	// an element type without a blank
				}
				byte[] bytes = o.GetType().IsPrimitive ? (byte[])typeof(BitConverter).GetMethod("GetBytes", new Type[] { o.GetType() }).Invoke(null, new object[] { o }) : (byte[])o.GetType().GetMethod("ToArray", Type.EmptyTypes).Invoke(o, null);
				ms.Write(bytes, 0, bytes.Length);
			}
		}
		return ms.ToArray();
	}

	/// <summary>
	/// The length of a list as the client reads it: its ...Len field, else the elements that the array holds.
	/// </summary>
	private static int Count(object target, FieldInfo list)
	{
		FieldInfo len = LenField(target.GetType(), list);
		Array array = (Array)list.GetValue(target);
		if (len != null) {
			return Convert.ToInt32(len.GetValue(target));
		}
		int n = 0;
		while (array != null && n < array.Length && array.GetValue(n) != null) {
			n++;
		}
		return n;
	}

	/// <summary>
	/// A list's length field: named after the list (mFooLen), or else after its element's class
	/// (mFooDataLen or FooDataLen for a list of FooData) where no list of that name holds it.
	/// </summary>
	private static FieldInfo LenField(Type type, FieldInfo list)
	{
		BindingFlags fields = BindingFlags.Public | BindingFlags.Instance;
		FieldInfo len = type.GetField(list.Name + "Len", fields);
		foreach (string name in new string[] { "m" + list.FieldType.GetElementType().Name, list.FieldType.GetElementType().Name }) {
			if (len == null && type.GetField(name, fields) == null) {
				len = type.GetField(name + "Len", fields);
			}
		}
		return len;
	}

	/// <summary>
	/// The web server: each GET or POST of a page that the data file gives gets its text, any other a 404.
	/// </summary>
	private void StartWeb(int port)
	{
		HttpListener web = new HttpListener();
		web.Prefixes.Add("http://127.0.0.1:" + port + "/");
		web.Start();
		Console.WriteLine("GameServer's web pages on http://127.0.0.1:" + port + "/");
		new Thread(() => {
			while (true) {
				HttpListenerContext c = web.GetContext();
				c.Request.InputStream.CopyTo(Stream.Null);
				string page;
				bool found = mPages.TryGetValue(c.Request.Url.AbsolutePath, out page);
				byte[] body = found ? System.Text.Encoding.UTF8.GetBytes(page) : new byte[0];
				c.Response.StatusCode = found ? 200 : 404;
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
				Console.WriteLine("web " + c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " -> " + c.Response.StatusCode);
			}
		}) { IsBackground = true }.Start();
	}

	private static MethodInfo VlaReader(PacketBase rep, out object arg)
	{
		foreach (MethodInfo m in typeof(SerializeHelper).GetMethods(BindingFlags.Public | BindingFlags.Static)) {
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length != 2 || ps[1].ParameterType != typeof(BinaryReader)) {
				continue;
			}
			if (ps[0].ParameterType == rep.GetType()) {
				arg = rep;
				return m;
			}
			foreach (FieldInfo f in rep.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.FieldType == ps[0].ParameterType) {
					arg = f.GetValue(rep);
					return m;
				}
			}
		}
		arg = null;
		return null;
	}

	/// <summary>
	/// Packet ID to packet class, over every PacketBase subclass: the ID its constructor sets, or
	/// else the PACKET_ID name that matches the class name.
	/// </summary>
	private static Dictionary<int, Type> PacketTypes()
	{
		lock (typeof(GameServer)) {
			if (sPacketTypes != null) {
				return sPacketTypes;
			}
			Dictionary<string, int> byName = new Dictionary<string, int>();
			foreach (PACKET_ID id in Enum.GetValues(typeof(PACKET_ID))) {
				byName[Key(id.ToString().Replace("PACKET_ID_", ""))] = (int)id;
			}
			Dictionary<int, Type> types = new Dictionary<int, Type>();
			foreach (Type t in typeof(PacketBase).Assembly.GetTypes()) {
				if (!t.IsSubclassOf(typeof(PacketBase)) || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) {
					continue;
				}
				int id = ((PacketBase)Activator.CreateInstance(t)).mPacketID;
				int named;
				if (id == (int)PACKET_ID.PACKET_ID_BASE && byName.TryGetValue(Key(t.Name.Replace("Packet", "")), out named)) {
					id = named;
				}
				if (id != (int)PACKET_ID.PACKET_ID_BASE && !types.ContainsKey(id)) {
					types[id] = t;
				}
			}
			sPacketTypes = types;
			return types;
		}
	}

	private static string Key(string name)
	{
		return name.Replace("_", "").ToLowerInvariant();
	}
}
