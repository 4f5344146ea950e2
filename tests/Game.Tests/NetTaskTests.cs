using System.IO;
using System.Linq;
using System.Text;
using _NetTask;
using ConvUtil;
using Xunit;

// The network layer's own rules: packets written with ToArray and read back, the fixed-width strings of
// ConvUtil, and the app version check under both server settings. The server setting is one static
// value shared with the StartNet tests, so these run in the same collection.
[Collection("StartNet")]
public class NetTaskTests
{
	// Hands the replies that Plug reads to the test.
	class Receiver : Plug
	{
		public GetMessageHeadersRepPacket mHeaders;

		public int Pull(byte[] data)
		{
			return PullTrigger(data, data.Length);
		}

		public override void PacketTrigger(GetMessageHeadersRepPacket packet)
		{
			mHeaders = packet;
		}

		public Get_Kakuhen_InfoRepPacket mKakuhen;

		public override void PacketTrigger(Get_Kakuhen_InfoRepPacket packet)
		{
			mKakuhen = packet;
		}
	}

	[Fact]
	public void RequestKeepsEveryFieldAndItsDeclaredSize()
	{
		CreateUserIDReqPacket req = new CreateUserIDReqPacket();
		req.mPlugID = 7;
		req.mAccessToken = 99;
		req.mUserName = "オーナー01";
		req.mPassword = "pass1234";
		req.mCampaignCode = "CAMPAIGN";
		req.mBootCode = "BOOT";
		req.mDebugUserType = 3;
		req.mBootDeviceType = APOLLO_DEVICE_TYPE.ADT_IPHONE3G;
		req.mBootLog.mUserID = 42;
		req.mBootLog.mValue[0] = -5;
		req.mBootLog.mValue[31] = long.MaxValue;
		req.mBootLog.mMacAddress = "00:11:22:33:44:55";
		req.mBootLog.mDeviceName = "device";
		req.mBootLog.mDeviceUniqueID = "uid";

		byte[] data = req.ToArray();
		// Plug and the server read a request by its declared size.
		Assert.Equal(CreateUserIDReqPacket.DATA_SIZE, data.Length);

		CreateUserIDReqPacket back = new CreateUserIDReqPacket();
		back.FromArray(data);
		Assert.Equal((int)PACKET_ID.PACKET_ID_CREATE_USER_ID_REQ, back.mPacketID);
		Assert.Equal(CreateUserIDReqPacket.DATA_SIZE, back.mPacketSize);
		Assert.Equal(7, back.mPlugID);
		Assert.Equal(req.mAppVersion, back.mAppVersion);
		Assert.Equal(99, back.mAccessToken);
		Assert.Equal("オーナー01", back.mUserName);
		Assert.Equal("pass1234", back.mPassword);
		Assert.Equal("CAMPAIGN", back.mCampaignCode);
		Assert.Equal("BOOT", back.mBootCode);
		Assert.Equal(3, back.mDebugUserType);
		Assert.Equal(APOLLO_DEVICE_TYPE.ADT_IPHONE3G, back.mBootDeviceType);
		Assert.Equal(42u, back.mBootLog.mUserID);
		Assert.Equal(req.mBootLog.mValue, back.mBootLog.mValue);
		Assert.Equal("00:11:22:33:44:55", back.mBootLog.mMacAddress);
		Assert.Equal("device", back.mBootLog.mDeviceName);
		Assert.Equal("uid", back.mBootLog.mDeviceUniqueID);
		Assert.Equal(data, back.ToArray());
	}

	[Fact]
	public void ReplyKeepsItsFixedAndVariableParts()
	{
		// The server writes the fixed part, then the headers at mVlaOffset, and puts the whole length in
		// mPacketSize.
		MessageHeader[] headers = new MessageHeader[2];
		for (int i = 0; i < headers.Length; ++i) {
			headers[i] = new MessageHeader();
			headers[i].mMessageID = 100ul + (ulong)i;
			headers[i].mFrom = 5u + (uint)i;
			headers[i].mFromUserName = "from" + i;
			headers[i].mSubject = "件名" + i;
			headers[i].mMessageType = MESSAGE_TYPE.REQUEST_BE_MY_FRIEND;
			headers[i].mObject.mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_CP;
			headers[i].mObject.mNum = 10u * (uint)(i + 1);
		}
		GetMessageHeadersRepPacket rep = new GetMessageHeadersRepPacket();
		rep.mPacketID = (int)PACKET_ID.PACKET_ID_GET_MESSAGE_HEADERS_REP;
		rep.mAppVersion = new PacketBase().mAppVersion;
		rep.mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_OK;
		rep.mRoll = CLUB_ROLL.CLUB_ROLL_MEMBER;
		rep.mHeadersLen = (uint)headers.Length;
		byte[] variable = headers.SelectMany(h => h.ToArray()).ToArray();
		rep.mVlaOffset = rep.ToArray().Length;
		rep.mPacketSize = rep.mVlaOffset + variable.Length;
		byte[] data = rep.ToArray().Concat(variable).ToArray();

		Receiver plug = new Receiver();
		Assert.Equal(data.Length, plug.Pull(data));
		// Half a packet is left for the next read.
		Assert.Equal(0, new Receiver().Pull(data.Take(data.Length - 1).ToArray()));

		GetMessageHeadersRepPacket back = plug.mHeaders;
		Assert.Equal(SERVER_RESULT.SERVER_RESULT_OK, back.mServerResult.reply_code);
		Assert.Equal(CLUB_ROLL.CLUB_ROLL_MEMBER, back.mRoll);
		Assert.Equal(2, back.mHeaders.Length);
		for (int i = 0; i < headers.Length; ++i) {
			Assert.Equal(headers[i].ToArray(), back.mHeaders[i].ToArray());
			Assert.Equal("件名" + i, back.mHeaders[i].mSubject);
		}
	}

	// A reply whose records make it longer than its class's DATA_SIZE is taken whole, by the size its
	// header declares, so the next reply starts where this one ends.
	[Fact]
	public void KakuhenReplyLongerThanItsDataSizeIsTakenWhole()
	{
		Get_Kakuhen_InfoRepPacket rep = new Get_Kakuhen_InfoRepPacket();
		rep.mPacketID = (int)PACKET_ID.PACKET_ID_GET_KAKUHEN_INFO_REP;
		rep.mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_OK;
		rep.mGatchaKakuhenInfoLen = 5;
		rep.mKakuhenOmakeInfoLen = 1;
		rep.mUserKakuhenInfoLen = 1;
		MemoryStream variable = new MemoryStream();
		for (int i = 0; i < rep.mGatchaKakuhenInfoLen; ++i) {
			GatchaKakuhenInfo info = new GatchaKakuhenInfo();
			info.mKakuhenGatchaID = 300u + (uint)i;
			byte[] bytes = info.ToArray();
			variable.Write(bytes, 0, bytes.Length);
		}
		byte[] omake = new KakuhenOmakeInfo().ToArray();
		byte[] user = new UserKakuhenInfo().ToArray();
		variable.Write(omake, 0, omake.Length);
		variable.Write(user, 0, user.Length);
		rep.mVlaOffset = rep.ToArray().Length;
		rep.mPacketSize = rep.mVlaOffset + (int)variable.Length;
		byte[] data = rep.ToArray().Concat(variable.ToArray()).ToArray();
		Assert.True(Get_Kakuhen_InfoRepPacket.DATA_SIZE < data.Length);

		Receiver plug = new Receiver();
		Assert.Equal(data.Length, plug.Pull(data));
		Assert.Equal(5, plug.mKakuhen.mGatchaKakuhenInfo.Length);
		Assert.Equal(304u, plug.mKakuhen.mGatchaKakuhenInfo[4].mKakuhenGatchaID);
	}

	// Points spent (a negative amount) fall by that amount instead of wrapping to the cap.
	[Fact]
	public void PointsSpentFallByTheAmount()
	{
		UserData user = new UserData();
		user.mGamePoint.mGP = 100;
		user.mGamePoint.mAP = 5;
		DataSyncHelper sync = new DataSyncHelper(user);
		SendMessageRepPacket rep = new SendMessageRepPacket();
		rep.mObjectData.mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_GP;
		rep.mObjectData.mNum = 30;
		sync.Update(new SendMessageReqPacket(), rep);
		Assert.Equal(70u, user.mGamePoint.mGP);
		rep.mObjectData.mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_AP;
		rep.mObjectData.mNum = 2;
		sync.Update(new SendMessageReqPacket(), rep);
		Assert.Equal(3u, user.mGamePoint.mAP);
	}

	[Fact]
	public void FixedWidthStringsPadAndCutToTheirField()
	{
		Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0, 0 }, Conv.StringToByte("ab", 4));
		Assert.Equal(new byte[3], Conv.StringToByte(null, 3));
		Assert.Equal(Encoding.ASCII.GetBytes("abcd"), Conv.StringToByte("abcdef", 4));
		// "あ" is three bytes: a cut never splits it.
		Assert.Equal(new byte[] { (byte)'x', 0, 0 }, Conv.StringToByte("xあ", 3));

		byte[] field = Conv.StringToByte("名前", 8);
		byte[] junk = { (byte)'n', (byte)'a', (byte)'m', (byte)'e', 0, (byte)'?', (byte)'?', 7 };
		using (BinaryReader br = new BinaryReader(new MemoryStream(field.Concat(junk).ToArray()))) {
			Assert.Equal("名前", Conv.GetString(br, 8));
			// A string from the native plug-in ends at its terminator.
			Assert.Equal("name", Conv.GetStringS(br, 7));
			Assert.Equal(7, br.ReadByte());
		}
	}

	[Fact]
	public void VersionIsValidOnlyUnderTheServerSettingItWasMadeWith()
	{
		try {
			PacketBase.SetDummyServer(false);
			int genuine = new PacketBase().mAppVersion;
			Assert.True(PacketBase.IsValidVersion(genuine));
			Assert.False(PacketBase.IsValidVersion(599));

			PacketBase.SetDummyServer(true);
			Assert.Equal(599, new PacketBase().mAppVersion);
			Assert.True(PacketBase.IsValidVersion(599));
			Assert.False(PacketBase.IsValidVersion(genuine));
		} finally {
			PacketBase.SetDummyServer(false);
		}
	}
}
