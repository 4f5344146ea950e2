/*
 * Decodes one message from the front of a received byte buffer, turns it into a typed packet
 * object and hands it to an overridable handler. PullTrigger first reads a common header through
 * PacketBase, rejects buffers whose masked app version is not 599, and then switches on the
 * header's packet ID. One group of IDs has a variable-length tail that a SerializeHelper method is
 * given from mVlaOffset onward, with the message length taken from the header. The other group has
 * a fixed byte length written into each branch. The PacketTrigger overloads are all empty except
 * the PlugIDRepPacket one, which stores the plug ID that Available tests.
 */
using System.IO;
using UnityEngine;

using _NetTask;

namespace _NetTask
{
    /// <summary>
    /// Base class whose extension points are the virtual PacketTrigger overloads: PullTrigger picks
    /// the overload by the static type of the packet it built, so a derived class receives a
    /// message only by overriding the overload for that exact type. PullTrigger and Available are
    /// protected, so only Plug and classes derived from it can call them.
    /// </summary>
    public class Plug
    {
        /// <summary>
        /// Returned by PullTrigger for a header ID that matches no case, and by any variable-length
        /// branch whose mVlaOffset lies outside 0 to len. It is negative and so differs from the 0
        /// that means nothing was decoded.
        /// </summary>
        public const int UnknownError = -98;
        /// <summary>
        /// Returned when the header's app version, with its top bit cleared, is not 599 and
        /// mAccessToken is anything other than -1. The version test runs before the ID switch, so a
        /// mismatched header is rejected whatever message it carries.
        /// </summary>
        public const int VersionInvalid = -99;
		/// <summary>
		/// Returned in place of VersionInvalid when the version mismatches and mAccessToken equals
		/// -1. A header whose version matches never produces this code, even when its token is -1.
		/// </summary>
		public const int AppleReviewError = -100;

        /// <summary>
        /// Holds -1 until a plug ID arrives. It is written only in the PlugIDRepPacket overload of
        /// PacketTrigger, so a derived class that overrides that overload without calling the base
        /// version leaves it at -1 and Available stays false.
        /// </summary>
        protected int mPlugID = -1;

        /// <summary>
        /// Sets nothing beyond the field initializer, so a new instance starts with mPlugID at -1
        /// and Available returning false until a PlugIDRepPacket has been handled.
        /// </summary>
        public Plug()
        {
        }

        /// <summary>
        /// Becomes true once the PlugIDRepPacket handler has stored a value other than -1. A reply
        /// that itself carries -1 as mPlugIDRep leaves this false, because the comparison is only
        /// against -1.
        /// </summary>
        protected bool Available()
        {
            return mPlugID != -1;
        }

        /// <summary>
        /// Decodes the message at the start of data, treating data[0] to data[len - 1] as the bytes
        /// present. On success it returns the message's byte length: packet.mPacketSize for the
        /// variable-length IDs and the branch's constant for the fixed ones. It returns 0 when len
        /// is below 20 or below what the matched ID needs. It returns UnknownError for an unknown
        /// ID or a bad mVlaOffset, and VersionInvalid or AppleReviewError on a version mismatch.
        /// The PacketTrigger handler runs before the return, so it has finished by the time the
        /// length comes back.
        /// </summary>
        protected int PullTrigger(byte[] data, int len)
        {
            // A null buffer is only logged here. The method does not return, so execution goes on
            // to the length check with data still null.
            if (data == null) {
                Debug.Log("data null error!");
            }
            // Twenty bytes are required before the header is read at all. With len 19 the header,
            // the version test and the whole switch are skipped and the method returns 0, the same
            // result as a known ID that still lacks bytes.
            if (20 <= len) {
                // This header object is used only to read the version, the token, the ID, the size
                // and mVlaOffset. Each branch below builds its own typed packet again from the
                // same buffer with FromArray.
                PacketBase packet = new PacketBase();
                packet.FromArray(data);

                // Masking with 0x7FFFFFFF compares only the low 31 bits of mAppVersion. A header
                // holding int.MinValue + 599 therefore passes just like one holding 599, while 598
                // or 600 fails. On a mismatch the packet ID is never examined and no handler runs.
                if (599 != (packet.mAppVersion & 0x7FFFFFFF)) {
                    // The token only chooses which error code is returned. For example, version
                    // 600 with token -1 gives -100, and version 600 with token 5 gives -99.
                    if (packet.mAccessToken == -1) {
                        return AppleReviewError;
                    } else {
                        return VersionInvalid;
                    }
                }

                // The header's int ID is cast to PACKET_ID, and any value that equals no case
                // label falls to default. The cases from GET_USER_DATA_REP through
                // GET_KAKUHEN_INFO_REP depend on the header's mPacketSize and mVlaOffset. The
                // cases from PLUGID_REP onward ignore both and compare len with a constant.
                switch((PACKET_ID)packet.mPacketID) {
                // The user-data reply is the first of the variable-length branches. Its steps are
                // shared by all of them: wait for mPacketSize bytes, build the typed packet,
                // validate mVlaOffset, let a SerializeHelper method take the tail through a
                // BinaryReader, call the handler, and return mPacketSize.
                case PACKET_ID.PACKET_ID_GET_USER_DATA_REP:
                    // Only this branch logs the header size and the buffer length. Together the
                    // two log lines show whether the mPacketSize <= len test below will pass or
                    // make the method return 0.
                    Debug.Log("packet size:" + packet.mPacketSize);
                    Debug.Log("data len:" + len);
                    // The branch waits for the whole size announced by the header. With
                    // mPacketSize 900 and len 600 it breaks and the method returns 0. With len 900
                    // or more it continues, and bytes beyond 900 are not checked here.
                    if (packet.mPacketSize <= len) {
                        // The typed packet is built from the start of the same buffer, so its
                        // fixed fields come from the same bytes the header was read from. Its
                        // mUserData is then extended from the tail below.
                        GetUserDataRepPacket specialPacket = new GetUserDataRepPacket();
                        specialPacket.FromArray(data);

                        // user_dataの設定
                        int offset = packet.mVlaOffset;
                        // mVlaOffset comes from the received header, so it is checked before it
                        // becomes a stream bound. An offset of -4, or of len + 1, returns
                        // UnknownError. An offset equal to len is allowed and produces a
                        // zero-length stream.
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        // The stream covers the bytes from offset up to len, not up to
                        // mPacketSize. For example, offset 120 with len 500 gives the reader 380
                        // bytes starting at data[120]. The using block disposes the reader, and
                        // the MemoryStream it wraps, before the handler is called.
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            // The helper receives the packet's mUserData member rather than the
                            // packet itself, as in the visiting-data and renew-data branches.
                            SerializeHelper.UserData_AppendData(specialPacket.mUserData, br);
                        }

                        // The overload is chosen at compile time from the declared type
                        // GetUserDataRepPacket. A derived class sees this message only if it
                        // overrides PacketTrigger(GetUserDataRepPacket).
                        PacketTrigger(specialPacket);
                        // The return value is the header's size, not the number of bytes the
                        // helper read. The two can differ because the reader was bounded by len
                        // rather than by mPacketSize.
                        return packet.mPacketSize;
                    }
                    // Reached only when len is less than mPacketSize. The break leaves the switch,
                    // the method ends with 0, and neither the helper nor the handler has run.
                    break;
                // Follows the same steps as the user-data branch, without the logging, but the
                // helper receives the whole GetMessageHeadersRepPacket. For example, mPacketSize
                // 64, len 64 and mVlaOffset 40 give the helper a 24-byte stream, and the method
                // returns 64.
                case PACKET_ID.PACKET_ID_GET_MESSAGE_HEADERS_REP:
                    if (packet.mPacketSize <= len) {
                        GetMessageHeadersRepPacket specialPacket = new GetMessageHeadersRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        // This check uses len, not mPacketSize, as the upper bound. With len 200,
                        // mPacketSize 150 and offset 180, the check passes and the stream holds 20
                        // bytes that lie past the announced size.
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.MessageHeader_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // A len of 300 against a header size of 301 makes this branch break and return 0,
                // even though 300 bytes are well past the 20-byte gate. ProceedQuest_AppendData
                // and the handler do not run in that case.
                case PACKET_ID.PACKET_ID_PROCEED_QUEST_REP:
                    if (packet.mPacketSize <= len) {
                        ProceedQuestRepPacket specialPacket = new ProceedQuestRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            // ProceedQuest_AppendData is given the whole ProceedQuestRepPacket
                            // together with the reader, so any variable part it adds is attached
                            // to the same object that PacketTrigger receives next.
                            SerializeHelper.ProceedQuest_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The visiting-data reply passes only its mVisitingData member to
                // VisitingData_AppendData, and then hands the whole FetchVisitingDataRepPacket to
                // the handler. Its request counterpart is decoded further down as a fixed 32-byte
                // message.
                case PACKET_ID.PACKET_ID_FETCH_VISITING_DATA_REP:
                    if (packet.mPacketSize <= len) {
                        FetchVisitingDataRepPacket specialPacket = new FetchVisitingDataRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.VisitingData_AppendData(specialPacket.mVisitingData, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // Edge case: with mPacketSize 80, len 80 and mVlaOffset 80, the offset check
                // passes because offset may equal len. BreedingHorse_AppendData then gets an empty
                // stream, and the method still returns 80.
                case PACKET_ID.PACKET_ID_FETCH_BREEDING_HORSE_REP:
                    if (packet.mPacketSize <= len) {
                        FetchBreedingHorseRepPacket specialPacket = new FetchBreedingHorseRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        // A negative offset fails the first half of this condition, so
                        // UnknownError is returned before any MemoryStream is built. The stream
                        // constructor is therefore never given a negative index.
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.BreedingHorse_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The helping-hand reply is paired with two fixed-size messages decoded lower
                // down: SEND_HELPING_HAND_REP needs 58 bytes and RECEIVE_HELPING_HAND_REQ needs
                // 28. Only this reply carries a variable tail.
                case PACKET_ID.PACKET_ID_RECEIVE_HELPING_HAND_REP:
                    if (packet.mPacketSize <= len) {
                        ReceiveHelpingHandRepPacket specialPacket = new ReceiveHelpingHandRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.ReceiveHelpingHand_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The renew reply passes its mRenewData member to RenewData_AppendData rather than
                // the whole packet. RENEW_USER_DATA_REQ is handled further down as a fixed 32-byte
                // message.
                case PACKET_ID.PACKET_ID_RENEW_USER_DATA_REP:
                    if (packet.mPacketSize <= len) {
                        RenewUserDataRepPacket specialPacket = new RenewUserDataRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.RenewData_AppendData(specialPacket.mRenewData, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // UpdateTrainingBoostRepPacket gets its tail from BoostData_AppendData. The
                // matching request, UPDATE_TRAINING_BOOST_REQ, is a fixed 28-byte branch. Both go
                // to separate PacketTrigger overloads.
                case PACKET_ID.PACKET_ID_UPDATE_TRAINING_BOOST_REP:
                    if (packet.mPacketSize <= len) {
                        UpdateTrainingBoostRepPacket specialPacket = new UpdateTrainingBoostRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.BoostData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // Friend-data replies are variable length, while FETCH_FRIEND_DATA_REQ is a fixed
                // 28 bytes. For example, a friend reply announcing 2000 bytes with only 1500
                // present returns 0, but a 28-byte request returns 28 as soon as 28 bytes are
                // there.
                case PACKET_ID.PACKET_ID_FETCH_FRIEND_DATA_REP:
                    if (packet.mPacketSize <= len) {
                        FetchFriendDataRepPacket specialPacket = new FetchFriendDataRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchFriendData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // FetchShopData_AppendData fills the shop reply from mVlaOffset onward. The shop
                // request, FETCH_SHOP_DATA_REQ, is a fixed 32-byte branch further down.
                case PACKET_ID.PACKET_ID_FETCH_SHOP_DATA_REP:
                    if (packet.mPacketSize <= len) {
                        FetchShopDataRepPacket specialPacket = new FetchShopDataRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchShopData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The present-box reply is variable length, and its request is a fixed 32 bytes.
                // Here an offset of len - 1 leaves the helper exactly one byte of stream.
                case PACKET_ID.PACKET_ID_FETCH_PRESENT_BOX_REP:
                    if (packet.mPacketSize <= len) {
                        FetchPresentBoxRepPacket specialPacket = new FetchPresentBoxRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchPresentBox_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The ghost-match reply tail is handled by FetchGhostMatchInfo_AppendData. The
                // request is a fixed 28-byte message, and the two are handled independently.
                case PACKET_ID.PACKET_ID_FETCH_GHOST_MATCH_INFO_REP:
                    if (packet.mPacketSize <= len) {
                        FetchGhostMatchInfoRepPacket specialPacket = new FetchGhostMatchInfoRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchGhostMatchInfo_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The receive-all reply is variable length, while RECEIVE_PRESENT_ALL_REQ is a
                // fixed 268 bytes and RECEIVE_PRESENT_REP, the single-present reply, is a fixed
                // 295 bytes.
                case PACKET_ID.PACKET_ID_RECEIVE_PRESENT_ALL_REP:
                    if (packet.mPacketSize <= len) {
                        ReceivePresentAllRepPacket specialPacket = new ReceivePresentAllRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
						    SerializeHelper.ReceivePresentAll_AppendData(specialPacket, br);
					    }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // FetchVsUsers_AppendData handles the opponent-list reply tail. FETCH_VS_USERS_REQ
                // is decoded further down as a fixed 36-byte message.
                case PACKET_ID.PACKET_ID_FETCH_VS_USERS_REP:
                    if (packet.mPacketSize <= len) {
                        FetchVsUsersRepPacket specialPacket = new FetchVsUsersRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchVsUsers_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The quest-data update reply is variable length, and its request is a fixed 28
                // bytes. The return value is still mPacketSize, even if UpdateQuestData_AppendData
                // stopped reading early.
                case PACKET_ID.PACKET_ID_UPDATE_QUEST_DATA_REP:
                    if (packet.mPacketSize <= len) {
                        UpdateQuestDataRepPacket specialPacket = new UpdateQuestDataRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.UpdateQuestData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The race-programs reply uses FetchRacePrograms_AppendData. Its request,
                // FETCH_RACE_PROGRAMS_REQ, is a fixed 36 bytes. If the header announces 40 000
                // bytes, this branch returns 0 until len reaches 40 000.
                case PACKET_ID.PACKET_ID_FETCH_RACE_PROGRAMS_REP:
                    if (packet.mPacketSize <= len) {
                        FetchRaceProgramsRepPacket specialPacket = new FetchRaceProgramsRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchRacePrograms_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The board fetch reply is handed to BBSMessage_AppendData, whose name differs
                // from the packet name. BBS_FETCH_REQ is a fixed 40 bytes and BBS_POST_REP a fixed
                // 32.
                case PACKET_ID.PACKET_ID_BBS_FETCH_REP:
                    if (packet.mPacketSize <= len) {
                        BbsFetchRepPacket specialPacket = new BbsFetchRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.BBSMessage_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The event info reply is filled by EventOverAllRewardData_AppendData. Its request
                // is a fixed 32 bytes, while the related point reply,
                // GET_EVENT_OVER_ALL_POINT_REP, is a fixed 44 bytes rather than variable.
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_INFO_REP:
                    if (packet.mPacketSize <= len) {
                        GetEventOverAllInfoRepPacket specialPacket = new GetEventOverAllInfoRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.EventOverAllRewardData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The lowercase type specialCardRepPacket is used as it stands. Its request
                // specialCardReqPacket is a fixed 28-byte branch, and each has its own
                // PacketTrigger overload.
                case PACKET_ID.PACKET_ID_SPECIAL_CARD_REP:
                    if (packet.mPacketSize <= len) {
                        specialCardRepPacket specialPacket = new specialCardRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.SpecialCardData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The mission info reply uses MissionInfo_AppendData, while the status reply below
                // uses MissionInfoCore_AppendData. The two reply types go through different
                // helpers, even though both requests are fixed 28-byte messages.
                case PACKET_ID.PACKET_ID_GET_MISSION_INFO_REP:
                    if (packet.mPacketSize <= len) {
                        GetMissionInfoRepPacket specialPacket = new GetMissionInfoRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.MissionInfo_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // UserMissionStatusRepPacket is filled by MissionInfoCore_AppendData. A len
                // exactly equal to mPacketSize is enough, for example 512 against 512.
                case PACKET_ID.PACKET_ID_USER_MISSION_STATUS_REP:
                    if (packet.mPacketSize <= len) {
                        UserMissionStatusRepPacket specialPacket = new UserMissionStatusRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.MissionInfoCore_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The versus-result reply is variable length, and FETCH_VS_DATA_RESULT_REQ is a
                // fixed 36 bytes. An mVlaOffset of 0 here would hand the helper the whole buffer
                // from its first byte, header included.
                case PACKET_ID.PACKET_ID_FETCH_VS_DATA_RESULT_REP:
                    if (packet.mPacketSize <= len) {
                        FetchVsDataResultRepPacket specialPacket = new FetchVsDataResultRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.FetchVsDataResult_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The first of three consecutive datamatch replies (program, deck, setting), each
                // with its own helper. Their requests, GET_DATAMATCH_PROGRAM_REQ,
                // GET_DATAMATCH_DECK_REQ and GET_DATAMATCH_SETTING_REQ, are each a fixed 28 bytes.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_PROGRAM_REP:
                    if (packet.mPacketSize <= len) {
                        GetDatamatchProgramRepPacket specialPacket = new GetDatamatchProgramRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetDatamatchProgram_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // GetDatamatchDeck_AppendData fills the deck reply. The related
                // REGIST_DATAMATCH_DECK_REP and RESET_DATAMATCH_DECK_REP are fixed at 45 and 76
                // bytes and do not go through a helper.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_DECK_REP:
                    if (packet.mPacketSize <= len) {
                        GetDatamatchDeckRepPacket specialPacket = new GetDatamatchDeckRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetDatamatchDeck_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The datamatch setting reply uses GetDatamatchSetting_AppendData. With len 20 and
                // a header size of 20, the branch proceeds, and an mVlaOffset of 20 leaves the
                // helper an empty stream.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_SETTING_REP:
                    if (packet.mPacketSize <= len) {
                        GetDatamatchSettingRepPacket specialPacket = new GetDatamatchSettingRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetDatamatchSetting_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The region-point reply is filled by GetEventOverAllRegionPointData_AppendData.
                // Its request is a fixed 32 bytes.
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_REGION_POINT_REP:
                    if (packet.mPacketSize <= len) {
                        GetEventOverAllRegionPointRepPacket specialPacket = new GetEventOverAllRegionPointRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetEventOverAllRegionPointData_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The spelling Receipe is kept as in the type and helper names. The recipe request
                // is a fixed 28 bytes, and the mix request MIX_HORSE_REQ a fixed 92.
                case PACKET_ID.PACKET_ID_GET_MIX_HORSE_RECEIPE_REP:
                    if (packet.mPacketSize <= len) {
                        GetMixHorseReceipeRepPacket specialPacket = new GetMixHorseReceipeRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.MixHorseReceipe_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // MixHorse_AppendData fills the mix reply. Because the method returns mPacketSize,
                // a header size of 300 returns 300 whether the buffer held 300 or 900 bytes.
                case PACKET_ID.PACKET_ID_MIX_HORSE_REP:
                    if (packet.mPacketSize <= len) {
                        MixHorseRepPacket specialPacket = new MixHorseRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.MixHorse_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The lottery-id reply uses GetLoterieID_AppendData. Its request is a fixed 28
                // bytes.
                case PACKET_ID.PACKET_ID_GET_LOTERIE_ID_REP:
                    if (packet.mPacketSize <= len) {
                        GetLoterieIDRepPacket specialPacket = new GetLoterieIDRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetLoterieID_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // arousal_cardRepPacket and arousal_card_AppendData are used as they stand. The
                // request arousal_cardReqPacket is a fixed 28 bytes.
                case PACKET_ID.PACKET_ID_AROUSAL_CARD_REP:
                    if (packet.mPacketSize <= len) {
                        arousal_cardRepPacket specialPacket = new arousal_cardRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.arousal_card_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The bonus-info reply is filled by GetEPBonusInfo_AppendData. Its request is a
                // fixed 28 bytes.
                case PACKET_ID.PACKET_ID_GET_EPBONUS_INFO_REP:
                    if (packet.mPacketSize <= len) {
                        GetEPBonusInfoRepPacket specialPacket = new GetEPBonusInfoRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetEPBonusInfo_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The passport reply uses GetUserPassport_AppendData. The separate purchase
                // messages are fixed: PURCHASE_PASSPORT_REQ is 32 bytes and PURCHASE_PASSPORT_REP
                // is 159.
                case PACKET_ID.PACKET_ID_GET_USER_PASSPORT_REP:
                    if (packet.mPacketSize <= len) {
                        GetUserPassportRepPacket specialPacket = new GetUserPassportRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetUserPassport_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The yell-history reply is variable length, and its request is a fixed 32 bytes.
                // The related yell-horse reply, YELL_DATAMATCH_HORSE_REP, is a fixed 179 bytes.
                case PACKET_ID.PACKET_ID_GET_YELL_HISTORY_REP:
                    if (packet.mPacketSize <= len) {
                        GetYellHistoryRepPacket specialPacket = new GetYellHistoryRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetYellHistory_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The datamatch yell reply is filled by GetDatamatchYell_AppendData. Its request
                // is a fixed 28 bytes.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_YELL_REP:
                    if (packet.mPacketSize <= len) {
                        GetDatamatchYellRepPacket specialPacket = new GetDatamatchYellRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetDatamatchYell_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // The special-gift setting reply uses GetSpecialGiftSetting_AppendData. Its
                // request is a fixed 28 bytes.
                case PACKET_ID.PACKET_ID_GET_SPECIAL_GIFT_SETTING_REP:
                    if (packet.mPacketSize <= len) {
                        GetSpecialGiftSettingRepPacket specialPacket = new GetSpecialGiftSettingRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.GetSpecialGiftSetting_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // Last of the variable-length branches. Get_Kakuhen_InfoRepPacket is filled by
                // Get_Kakuhen_Info_AppendData, and its request, the final case of the switch, is a
                // fixed 28 bytes.
                case PACKET_ID.PACKET_ID_GET_KAKUHEN_INFO_REP:
                    if (packet.mPacketSize <= len) {
                        Get_Kakuhen_InfoRepPacket specialPacket = new Get_Kakuhen_InfoRepPacket();
                        specialPacket.FromArray(data);

                        int offset = packet.mVlaOffset;
                        if (offset < 0 || offset > len) {
                            return UnknownError;
                        }
                        using (BinaryReader br = new BinaryReader(new MemoryStream(data, offset, len - offset))) {
                            SerializeHelper.Get_Kakuhen_Info_AppendData(specialPacket, br);
                        }

                        PacketTrigger(specialPacket);
                        return packet.mPacketSize;
                    }
                    break;
                // First of the fixed-size branches, which ignore mPacketSize and mVlaOffset
                // entirely. A header claiming size 10 for this ID still returns 28 once 28 bytes
                // are present.
                case PACKET_ID.PACKET_ID_PLUGID_REP:
                    // A 24-byte buffer passes the 20-byte gate but fails here, so the method
                    // returns 0 without calling the handler.
                    if (28 <= len) {
                        PlugIDRepPacket receivePacket = new PlugIDRepPacket();
                        receivePacket.FromArray(data);
                        // This is the only fixed-size message whose default handler has an effect:
                        // it stores mPlugIDRep in mPlugID, which Available then tests.
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // The test request needs 52 bytes. With len 60 it returns 52, and the last 8 bytes
                // are not examined by this call.
                case PACKET_ID.PACKET_ID_TEST_REQ:
                    if (52 <= len) {
                        TestReqPacket receivePacket = new TestReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 52;
                    }
                    break;
                // The test reply needs 108 bytes. Both test messages, request and reply, go to
                // empty default handlers unless a derived class overrides them.
                case PACKET_ID.PACKET_ID_TEST_REP:
                    if (108 <= len) {
                        TestRepPacket receivePacket = new TestRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 108;
                    }
                    break;
                // Requests are decoded as well as replies. The create-user request is a fixed 613
                // bytes, far larger than its 84-byte reply below.
                case PACKET_ID.PACKET_ID_CREATE_USER_ID_REQ:
                    if (613 <= len) {
                        CreateUserIDReqPacket receivePacket = new CreateUserIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 613;
                    }
                    break;
                // Needs 84 bytes. If len is 83, the branch breaks and the method returns 0.
                case PACKET_ID.PACKET_ID_CREATE_USER_ID_REP:
                    if (84 <= len) {
                        CreateUserIDRepPacket receivePacket = new CreateUserIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 84;
                    }
                    break;
                // The get-user-id request needs 520 bytes and its reply below needs 80.
                case PACKET_ID.PACKET_ID_GET_USER_ID_REQ:
                    if (520 <= len) {
                        GetUserIDReqPacket receivePacket = new GetUserIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 520;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_USER_ID_REP:
                    if (80 <= len) {
                        GetUserIDRepPacket receivePacket = new GetUserIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 80;
                    }
                    break;
                // The create-horse request is 175 bytes and its reply 293. Each value is both the
                // length threshold and the value returned.
                case PACKET_ID.PACKET_ID_CREATE_HORSE_REQ:
                    if (175 <= len) {
                        CreateHorseReqPacket receivePacket = new CreateHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 175;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CREATE_HORSE_REP:
                    if (293 <= len) {
                        CreateHorseRepPacket receivePacket = new CreateHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 293;
                    }
                    break;
                // Horse naming: the request is 68 bytes and the reply 72.
                case PACKET_ID.PACKET_ID_NAME_HORSE_REQ:
                    if (68 <= len) {
                        NameHorseReqPacket receivePacket = new NameHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 68;
                    }
                    break;
                case PACKET_ID.PACKET_ID_NAME_HORSE_REP:
                    if (72 <= len) {
                        NameHorseRepPacket receivePacket = new NameHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 72;
                    }
                    break;
                // Facility construction: the request is 40 bytes and the reply 85.
                case PACKET_ID.PACKET_ID_FACILITY_CONSTRUCTION_REQ:
                    if (40 <= len) {
                        FacilityConstructionReqPacket receivePacket = new FacilityConstructionReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FACILITY_CONSTRUCTION_REP:
                    if (85 <= len) {
                        FacilityConstructionRepPacket receivePacket = new FacilityConstructionRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 85;
                    }
                    break;
                // This user-data request is a fixed 2202 bytes, while GET_USER_DATA_REP at the top
                // of the switch is variable length. With len 3000 this returns 2202.
                case PACKET_ID.PACKET_ID_GET_USER_DATA_REQ:
                    if (2202 <= len) {
                        GetUserDataReqPacket receivePacket = new GetUserDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 2202;
                    }
                    break;
                // Horse training: the request is 41 bytes and the reply 329.
                case PACKET_ID.PACKET_ID_HORSE_TRAINING_REQ:
                    if (41 <= len) {
                        HorseTrainingReqPacket receivePacket = new HorseTrainingReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 41;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_TRAINING_REP:
                    if (329 <= len) {
                        HorseTrainingRepPacket receivePacket = new HorseTrainingRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 329;
                    }
                    break;
                // Shopping: the request is 32 bytes and the reply 4258. A reply arriving with 4000
                // bytes returns 0 until all 4258 are present.
                case PACKET_ID.PACKET_ID_SHOPPING_BUY_REQ:
                    if (32 <= len) {
                        ShoppingBuyReqPacket receivePacket = new ShoppingBuyReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SHOPPING_BUY_REP:
                    if (4258 <= len) {
                        ShoppingBuyRepPacket receivePacket = new ShoppingBuyRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 4258;
                    }
                    break;
                // The breeding-horse request is a fixed 32 bytes, while its reply is one of the
                // variable-length branches above.
                case PACKET_ID.PACKET_ID_FETCH_BREEDING_HORSE_REQ:
                    if (32 <= len) {
                        FetchBreedingHorseReqPacket receivePacket = new FetchBreedingHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // The race-init request is 72 bytes, and the reply below is 27149 bytes, the same
                // size as the net race-init reply further down.
                case PACKET_ID.PACKET_ID_FETCH_RACE_INIT_DATA_REQ:
                    if (72 <= len) {
                        FetchRaceInitDataReqPacket receivePacket = new FetchRaceInitDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 72;
                    }
                    break;
                // Any len below 27149 returns 0, even though the header has already been read and
                // the version has passed.
                case PACKET_ID.PACKET_ID_FETCH_RACE_INIT_DATA_REP:
                    if (27149 <= len) {
                        FetchRaceInitDataRepPacket receivePacket = new FetchRaceInitDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27149;
                    }
                    break;
                // Race result: the request is 4555 bytes and the reply 10442.
                case PACKET_ID.PACKET_ID_SEND_RACE_RESULT_REQ:
                    if (4555 <= len) {
                        SendRaceResultReqPacket receivePacket = new SendRaceResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 4555;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEND_RACE_RESULT_REP:
                    if (10442 <= len) {
                        SendRaceResultRepPacket receivePacket = new SendRaceResultRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 10442;
                    }
                    break;
                // Facility moves: the request is 34 bytes and the reply 41.
                case PACKET_ID.PACKET_ID_MOVE_FACILITY_REQ:
                    if (34 <= len) {
                        MoveFacilityReqPacket receivePacket = new MoveFacilityReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 34;
                    }
                    break;
                case PACKET_ID.PACKET_ID_MOVE_FACILITY_REP:
                    if (41 <= len) {
                        MoveFacilityRepPacket receivePacket = new MoveFacilityRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 41;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_RACE_PROGRAMS_REQ:
                    if (36 <= len) {
                        FetchRaceProgramsReqPacket receivePacket = new FetchRaceProgramsReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                // Horse retirement: the request is 40 bytes and the reply 277, the same length as
                // the race-review reply below.
                case PACKET_ID.PACKET_ID_RETIRE_HORSE_REQ:
                    if (40 <= len) {
                        RetireHorseReqPacket receivePacket = new RetireHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RETIRE_HORSE_REP:
                    if (277 <= len) {
                        RetireHorseRepPacket receivePacket = new RetireHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 277;
                    }
                    break;
                // The message-header request is a fixed 28 bytes, while its reply is variable
                // length above.
                case PACKET_ID.PACKET_ID_GET_MESSAGE_HEADERS_REQ:
                    if (28 <= len) {
                        GetMessageHeadersReqPacket receivePacket = new GetMessageHeadersReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Message bodies: the request is 32 bytes and the reply 713.
                case PACKET_ID.PACKET_ID_GET_MESSAGE_BODY_REQ:
                    if (32 <= len) {
                        GetMessageBodyReqPacket receivePacket = new GetMessageBodyReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_MESSAGE_BODY_REP:
                    if (713 <= len) {
                        GetMessageBodyRepPacket receivePacket = new GetMessageBodyRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 713;
                    }
                    break;
                // Sending messages: the request is 690 bytes and the reply 50.
                case PACKET_ID.PACKET_ID_SEND_MESSAGE_REQ:
                    if (690 <= len) {
                        SendMessageReqPacket receivePacket = new SendMessageReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 690;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEND_MESSAGE_REP:
                    if (50 <= len) {
                        SendMessageRepPacket receivePacket = new SendMessageRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 50;
                    }
                    break;
                // The remove-message and delete-friend request and reply branches each use 32
                // bytes, so all four return 32 when len is 32 or more.
                case PACKET_ID.PACKET_ID_REMOVE_MESSAGE_REQ:
                    if (32 <= len) {
                        RemoveMessageReqPacket receivePacket = new RemoveMessageReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REMOVE_MESSAGE_REP:
                    if (32 <= len) {
                        RemoveMessageRepPacket receivePacket = new RemoveMessageRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_DELETE_FRIEND_REQ:
                    if (32 <= len) {
                        DeleteFriendReqPacket receivePacket = new DeleteFriendReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_DELETE_FRIEND_REP:
                    if (32 <= len) {
                        DeleteFriendRepPacket receivePacket = new DeleteFriendRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Reply-to-request: the request is 36 bytes and the reply 32.
                case PACKET_ID.PACKET_ID_REPLY_TO_REQUEST_REQ:
                    if (36 <= len) {
                        ReplyToRequestReqPacket receivePacket = new ReplyToRequestReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REPLY_TO_REQUEST_REP:
                    if (32 <= len) {
                        ReplyToRequestRepPacket receivePacket = new ReplyToRequestRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Feeding: the request is 38 bytes and the reply 337.
                case PACKET_ID.PACKET_ID_FEED_REQ:
                    if (38 <= len) {
                        FeedReqPacket receivePacket = new FeedReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FEED_REP:
                    if (337 <= len) {
                        FeedRepPacket receivePacket = new FeedRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 337;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RACE_REVIEW_REQ:
                    if (40 <= len) {
                        RaceReviewReqPacket receivePacket = new RaceReviewReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RACE_REVIEW_REP:
                    if (277 <= len) {
                        RaceReviewRepPacket receivePacket = new RaceReviewRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 277;
                    }
                    break;
                // Gatcha draw: the request is 32 bytes and the reply 4713.
                case PACKET_ID.PACKET_ID_DRAW_GATCHA_REQ:
                    if (32 <= len) {
                        DrawGatchaReqPacket receivePacket = new DrawGatchaReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_DRAW_GATCHA_REP:
                    if (4713 <= len) {
                        DrawGatchaRepPacket receivePacket = new DrawGatchaRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 4713;
                    }
                    break;
                // AP recovery: the request is 28 bytes and the reply 84.
                case PACKET_ID.PACKET_ID_RECOVER_AP_REQ:
                    if (28 <= len) {
                        RecoverAPReqPacket receivePacket = new RecoverAPReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECOVER_AP_REP:
                    if (84 <= len) {
                        RecoverAPRepPacket receivePacket = new RecoverAPRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 84;
                    }
                    break;
                // Training boost: the request is 156 bytes and the reply 400.
                // UPDATE_TRAINING_BOOST_REP is a separate, variable-length ID.
                case PACKET_ID.PACKET_ID_TRAINING_BOOST_REQ:
                    if (156 <= len) {
                        TrainingBoostReqPacket receivePacket = new TrainingBoostReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 156;
                    }
                    break;
                case PACKET_ID.PACKET_ID_TRAINING_BOOST_REP:
                    if (400 <= len) {
                        TrainingBoostRepPacket receivePacket = new TrainingBoostRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 400;
                    }
                    break;
                // Breeding boost: the request is 50 bytes and the reply 285.
                case PACKET_ID.PACKET_ID_BREEDING_BOOST_REQ:
                    if (50 <= len) {
                        BreedingBoostReqPacket receivePacket = new BreedingBoostReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 50;
                    }
                    break;
                case PACKET_ID.PACKET_ID_BREEDING_BOOST_REP:
                    if (285 <= len) {
                        BreedingBoostRepPacket receivePacket = new BreedingBoostRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 285;
                    }
                    break;
                // Net race parameters: the request is 40 bytes and the reply 3882.
                case PACKET_ID.PACKET_ID_FETCH_NET_RACE_PARAM_REQ:
                    if (40 <= len) {
                        FetchNetRaceParamReqPacket receivePacket = new FetchNetRaceParamReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_NET_RACE_PARAM_REP:
                    if (3882 <= len) {
                        FetchNetRaceParamRepPacket receivePacket = new FetchNetRaceParamRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 3882;
                    }
                    break;
                // The net race-init request is 374 bytes. Its 27149-byte reply matches
                // FETCH_RACE_INIT_DATA_REP in size but goes to a different packet type and
                // overload.
                case PACKET_ID.PACKET_ID_FETCH_NET_RACE_INIT_DATA_REQ:
                    if (374 <= len) {
                        FetchNetRaceInitDataReqPacket receivePacket = new FetchNetRaceInitDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 374;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_NET_RACE_INIT_DATA_REP:
                    if (27149 <= len) {
                        FetchNetRaceInitDataRepPacket receivePacket = new FetchNetRaceInitDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27149;
                    }
                    break;
                // The visiting-data request is 32 bytes, while its reply is a variable-length
                // branch above.
                case PACKET_ID.PACKET_ID_FETCH_VISITING_DATA_REQ:
                    if (32 <= len) {
                        FetchVisitingDataReqPacket receivePacket = new FetchVisitingDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Sending a helping hand: the request is 36 bytes and the reply 58.
                case PACKET_ID.PACKET_ID_SEND_HELPING_HAND_REQ:
                    if (36 <= len) {
                        SendHelpingHandReqPacket receivePacket = new SendHelpingHandReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEND_HELPING_HAND_REP:
                    if (58 <= len) {
                        SendHelpingHandRepPacket receivePacket = new SendHelpingHandRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 58;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_HELPING_HAND_REQ:
                    if (28 <= len) {
                        ReceiveHelpingHandReqPacket receivePacket = new ReceiveHelpingHandReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // The proceed-quest request is 92 bytes, while its reply is variable length.
                case PACKET_ID.PACKET_ID_PROCEED_QUEST_REQ:
                    if (92 <= len) {
                        ProceedQuestReqPacket receivePacket = new ProceedQuestReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 92;
                    }
                    break;
                // Facility removal: the request is 32 bytes and the reply 92.
                case PACKET_ID.PACKET_ID_REMOVE_FACILITY_REQ:
                    if (32 <= len) {
                        RemoveFacilityReqPacket receivePacket = new RemoveFacilityReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REMOVE_FACILITY_REP:
                    if (92 <= len) {
                        RemoveFacilityRepPacket receivePacket = new RemoveFacilityRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 92;
                    }
                    break;
                // Race-review parameters: the request is 36 bytes and the reply 47.
                case PACKET_ID.PACKET_ID_FETCH_RACE_REVIEW_PARAM_REQ:
                    if (36 <= len) {
                        FetchRaceReviewParamReqPacket receivePacket = new FetchRaceReviewParamReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_RACE_REVIEW_PARAM_REP:
                    if (47 <= len) {
                        FetchRaceReviewParamRepPacket receivePacket = new FetchRaceReviewParamRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 47;
                    }
                    break;
                // Feed and communication parameters: both requests are 36 bytes, and the replies
                // are 38 and 76.
                case PACKET_ID.PACKET_ID_FETCH_FEED_PARAM_REQ:
                    if (36 <= len) {
                        FetchFeedParamReqPacket receivePacket = new FetchFeedParamReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_FEED_PARAM_REP:
                    if (38 <= len) {
                        FetchFeedParamRepPacket receivePacket = new FetchFeedParamRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_COMMUNICATION_PARAM_REQ:
                    if (36 <= len) {
                        FetchCommunicationParamReqPacket receivePacket = new FetchCommunicationParamReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_COMMUNICATION_PARAM_REP:
                    if (76 <= len) {
                        FetchCommunicationParamRepPacket receivePacket = new FetchCommunicationParamRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                // Horse communication: the request is 40 bytes and the reply 321.
                case PACKET_ID.PACKET_ID_HORSE_COMMUNICATION_REQ:
                    if (40 <= len) {
                        HorseCommunicationReqPacket receivePacket = new HorseCommunicationReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_COMMUNICATION_REP:
                    if (321 <= len) {
                        HorseCommunicationRepPacket receivePacket = new HorseCommunicationRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 321;
                    }
                    break;
                // User config: the request is 420 bytes and the reply 124, so this reply is
                // shorter than its request.
                case PACKET_ID.PACKET_ID_UPDATE_USER_CONFIG_REQ:
                    if (420 <= len) {
                        UpdateUserConfigReqPacket receivePacket = new UpdateUserConfigReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 420;
                    }
                    break;
                case PACKET_ID.PACKET_ID_UPDATE_USER_CONFIG_REP:
                    if (124 <= len) {
                        UpdateUserConfigRepPacket receivePacket = new UpdateUserConfigRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 124;
                    }
                    break;
                // Item use: the request is 30 bytes and the reply 82.
                case PACKET_ID.PACKET_ID_USE_ITEM_REQ:
                    if (30 <= len) {
                        UseItemReqPacket receivePacket = new UseItemReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 30;
                    }
                    break;
                case PACKET_ID.PACKET_ID_USE_ITEM_REP:
                    if (82 <= len) {
                        UseItemRepPacket receivePacket = new UseItemRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 82;
                    }
                    break;
                case PACKET_ID.PACKET_ID_PLACE_DECORATION_REQ:
                    if (32 <= len) {
                        PlaceDecorationReqPacket receivePacket = new PlaceDecorationReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_PLACE_DECORATION_REP:
                    if (85 <= len) {
                        PlaceDecorationRepPacket receivePacket = new PlaceDecorationRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 85;
                    }
                    break;
                // Password reset: the request is 144 bytes and the reply 104.
                case PACKET_ID.PACKET_ID_RESET_PASSWORD_REQ:
                    if (144 <= len) {
                        ResetPasswordReqPacket receivePacket = new ResetPasswordReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 144;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RESET_PASSWORD_REP:
                    if (104 <= len) {
                        ResetPasswordRepPacket receivePacket = new ResetPasswordRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 104;
                    }
                    break;
                // A 24-byte request, only 4 bytes past the 20-byte header gate. With len 22 the
                // header is read and the version checked, but this branch breaks and returns 0.
                case PACKET_ID.PACKET_ID_FETCH_IAP_ID_REQ:
                    if (24 <= len) {
                        FetchIapIDReqPacket receivePacket = new FetchIapIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 24;
                    }
                    break;
                // The reply needs 800 bytes.
                case PACKET_ID.PACKET_ID_FETCH_IAP_ID_REP:
                    if (800 <= len) {
                        FetchIapIDRepPacket receivePacket = new FetchIapIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 800;
                    }
                    break;
                // The largest request threshold in this part of the switch is 12316 bytes. Its
                // reply below needs 1276.
                case PACKET_ID.PACKET_ID_VERIFY_IAP_RECIEPT_REQ:
                    if (12316 <= len) {
                        VerifyIapRecieptReqPacket receivePacket = new VerifyIapRecieptReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 12316;
                    }
                    break;
                case PACKET_ID.PACKET_ID_VERIFY_IAP_RECIEPT_REP:
                    if (1276 <= len) {
                        VerifyIapRecieptRepPacket receivePacket = new VerifyIapRecieptRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 1276;
                    }
                    break;
                // Achievement: the request is 32 bytes and the reply 240.
                case PACKET_ID.PACKET_ID_ACHIEVEMENT_REQ:
                    if (32 <= len) {
                        AchievementReqPacket receivePacket = new AchievementReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_ACHIEVEMENT_REP:
                    if (240 <= len) {
                        AchievementRepPacket receivePacket = new AchievementRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 240;
                    }
                    break;
                // Logging: the request is 468 bytes and the reply 32. MULTI_LOG_REQ below is 4464
                // bytes.
                case PACKET_ID.PACKET_ID_LOG_REQ:
                    if (468 <= len) {
                        LogReqPacket receivePacket = new LogReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 468;
                    }
                    break;
                case PACKET_ID.PACKET_ID_LOG_REP:
                    if (32 <= len) {
                        LogRepPacket receivePacket = new LogRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_UPDATE_INFO_REQ:
                    if (32 <= len) {
                        FetchUpdateInfoReqPacket receivePacket = new FetchUpdateInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_UPDATE_INFO_REP:
                    if (40 <= len) {
                        FetchUpdateInfoRepPacket receivePacket = new FetchUpdateInfoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                // Campaign reward: the request is 156 bytes and the reply 554.
                case PACKET_ID.PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REQ:
                    if (156 <= len) {
                        ReceiveCampaignRewardReqPacket receivePacket = new ReceiveCampaignRewardReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 156;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_CAMPAIGN_REWARD_REP:
                    if (554 <= len) {
                        ReceiveCampaignRewardRepPacket receivePacket = new ReceiveCampaignRewardRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 554;
                    }
                    break;
                // User search: the request is 64 bytes and the reply 9232.
                case PACKET_ID.PACKET_ID_SEARCH_USER_REQ:
                    if (64 <= len) {
                        SearchUserReqPacket receivePacket = new SearchUserReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 64;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEARCH_USER_REP:
                    if (9232 <= len) {
                        SearchUserRepPacket receivePacket = new SearchUserRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 9232;
                    }
                    break;
                // Item sale: the request is 604 bytes and the reply 656.
                case PACKET_ID.PACKET_ID_SELL_ITEM_REQ:
                    if (604 <= len) {
                        SellItemReqPacket receivePacket = new SellItemReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 604;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SELL_ITEM_REP:
                    if (656 <= len) {
                        SellItemRepPacket receivePacket = new SellItemRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 656;
                    }
                    break;
                // Heartbeat: the request is 28 bytes and the reply 40. Both go to empty default
                // handlers unless overridden.
                case PACKET_ID.PACKET_ID_HEART_BEAT_REQ:
                    if (28 <= len) {
                        HeartBeatReqPacket receivePacket = new HeartBeatReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HEART_BEAT_REP:
                    if (40 <= len) {
                        HeartBeatRepPacket receivePacket = new HeartBeatRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                // Operation: the request is 2592 bytes and the reply 32.
                case PACKET_ID.PACKET_ID_OPERATION_REQ:
                    if (2592 <= len) {
                        OperationReqPacket receivePacket = new OperationReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 2592;
                    }
                    break;
                case PACKET_ID.PACKET_ID_OPERATION_REP:
                    if (32 <= len) {
                        OperationRepPacket receivePacket = new OperationRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Tweet reward: the request is 28 bytes and the reply 82.
                case PACKET_ID.PACKET_ID_TWEET_REWARD_REQ:
                    if (28 <= len) {
                        TweetRewardReqPacket receivePacket = new TweetRewardReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_TWEET_REWARD_REP:
                    if (82 <= len) {
                        TweetRewardRepPacket receivePacket = new TweetRewardRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 82;
                    }
                    break;
                // The renew-user-data request is 32 bytes, while its reply is variable length
                // above.
                case PACKET_ID.PACKET_ID_RENEW_USER_DATA_REQ:
                    if (32 <= len) {
                        RenewUserDataReqPacket receivePacket = new RenewUserDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Bravo: the request is 160 bytes and the reply 76.
                case PACKET_ID.PACKET_ID_SEND_BRAVO_REQ:
                    if (160 <= len) {
                        SendBravoReqPacket receivePacket = new SendBravoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 160;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEND_BRAVO_REP:
                    if (76 <= len) {
                        SendBravoRepPacket receivePacket = new SendBravoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_MULTI_LOG_REQ:
                    if (4464 <= len) {
                        MultiLogReqPacket receivePacket = new MultiLogReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 4464;
                    }
                    break;
                case PACKET_ID.PACKET_ID_MULTI_LOG_REP:
                    if (32 <= len) {
                        MultiLogRepPacket receivePacket = new MultiLogRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_UPDATE_TRAINING_BOOST_REQ:
                    if (28 <= len) {
                        UpdateTrainingBoostReqPacket receivePacket = new UpdateTrainingBoostReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Game point update: the request is 28 bytes and the reply 76.
                case PACKET_ID.PACKET_ID_UPDATE_GAME_POINT_REQ:
                    if (28 <= len) {
                        UpdateGamePointReqPacket receivePacket = new UpdateGamePointReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_UPDATE_GAME_POINT_REP:
                    if (76 <= len) {
                        UpdateGamePointRepPacket receivePacket = new UpdateGamePointRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_FRIEND_DATA_REQ:
                    if (28 <= len) {
                        FetchFriendDataReqPacket receivePacket = new FetchFriendDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_SHOP_DATA_REQ:
                    if (32 <= len) {
                        FetchShopDataReqPacket receivePacket = new FetchShopDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Single present receipt: the request is 40 bytes and the reply 295.
                case PACKET_ID.PACKET_ID_RECEIVE_PRESENT_REQ:
                    if (40 <= len) {
                        ReceivePresentReqPacket receivePacket = new ReceivePresentReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_PRESENT_REP:
                    if (295 <= len) {
                        ReceivePresentRepPacket receivePacket = new ReceivePresentRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 295;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_PRESENT_BOX_REQ:
                    if (32 <= len) {
                        FetchPresentBoxReqPacket receivePacket = new FetchPresentBoxReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // IAB verification: the request is 2588 bytes and the reply 160.
                case PACKET_ID.PACKET_ID_VERIFY_IAB_REQ:
                    if (2588 <= len) {
                        VerifyIABReqPacket receivePacket = new VerifyIABReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 2588;
                    }
                    break;
                case PACKET_ID.PACKET_ID_VERIFY_IAB_REP:
                    if (160 <= len) {
                        VerifyIABRepPacket receivePacket = new VerifyIABRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 160;
                    }
                    break;
                // Replay data: the request is 36 bytes and the reply 27398, the largest fixed
                // length in this switch. Anything shorter returns 0.
                case PACKET_ID.PACKET_ID_FETCH_REPLAY_DATA_REQ:
                    if (36 <= len) {
                        FetchReplayDataReqPacket receivePacket = new FetchReplayDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_REPLAY_DATA_REP:
                    if (27398 <= len) {
                        FetchReplayDataRepPacket receivePacket = new FetchReplayDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27398;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_GHOST_MATCH_INFO_REQ:
                    if (28 <= len) {
                        FetchGhostMatchInfoReqPacket receivePacket = new FetchGhostMatchInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_PRESENT_ALL_REQ:
                    if (268 <= len) {
                        ReceivePresentAllReqPacket receivePacket = new ReceivePresentAllReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 268;
                    }
                    break;
                // Horse growth: the request is 2084 bytes and the reply 2381. The completion pair
                // below is 40 and 341.
                case PACKET_ID.PACKET_ID_HORSE_GROW_REQ:
                    if (2084 <= len) {
                        HorseGrowReqPacket receivePacket = new HorseGrowReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 2084;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_GROW_REP:
                    if (2381 <= len) {
                        HorseGrowRepPacket receivePacket = new HorseGrowRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 2381;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_GROW_COMPLETE_REQ:
                    if (40 <= len) {
                        HorseGrowCompleteReqPacket receivePacket = new HorseGrowCompleteReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_GROW_COMPLETE_REP:
                    if (341 <= len) {
                        HorseGrowCompleteRepPacket receivePacket = new HorseGrowCompleteRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 341;
                    }
                    break;
                // The mask, nickname, bandage and shadow-roll setters each pair a short request
                // (32 to 38 bytes) with a 32-byte reply.
                case PACKET_ID.PACKET_ID_SET_HORSE_MASK_REQ:
                    if (38 <= len) {
                        SetHorseMaskReqPacket receivePacket = new SetHorseMaskReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_MASK_REP:
                    if (32 <= len) {
                        SetHorseMaskRepPacket receivePacket = new SetHorseMaskRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_NICK_NAME_REQ:
                    if (32 <= len) {
                        SetNickNameReqPacket receivePacket = new SetNickNameReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_NICK_NAME_REP:
                    if (32 <= len) {
                        SetNickNameRepPacket receivePacket = new SetNickNameRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Growth cancel: the request is 36 bytes and the reply 52.
                case PACKET_ID.PACKET_ID_HORSE_GROW_CANCEL_REQ:
                    if (36 <= len) {
                        HorseGrowCancelReqPacket receivePacket = new HorseGrowCancelReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_GROW_CANCEL_REP:
                    if (52 <= len) {
                        HorseGrowCancelRepPacket receivePacket = new HorseGrowCancelRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 52;
                    }
                    break;
                // Race record validation: the request is 42 bytes and the reply 32.
                case PACKET_ID.PACKET_ID_VALID_RACE_RECORD_REQ:
                    if (42 <= len) {
                        ValidRaceRecordReqPacket receivePacket = new ValidRaceRecordReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 42;
                    }
                    break;
                case PACKET_ID.PACKET_ID_VALID_RACE_RECORD_REP:
                    if (32 <= len) {
                        ValidRaceRecordRepPacket receivePacket = new ValidRaceRecordRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // AP consumption: the request is 54 bytes and the reply 112.
                case PACKET_ID.PACKET_ID_CONSUME_AP_REQ:
                    if (54 <= len) {
                        ConsumeAPReqPacket receivePacket = new ConsumeAPReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 54;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CONSUME_AP_REP:
                    if (112 <= len) {
                        ConsumeAPRepPacket receivePacket = new ConsumeAPRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 112;
                    }
                    break;
                // Race ride request: the request is 64 bytes and the reply 84. The ride-request
                // data reply below needs 27136.
                case PACKET_ID.PACKET_ID_REQUEST_RACE_RIDE_REQ:
                    if (64 <= len) {
                        RequestRaceRideReqPacket receivePacket = new RequestRaceRideReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 64;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REQUEST_RACE_RIDE_REP:
                    if (84 <= len) {
                        RequestRaceRideRepPacket receivePacket = new RequestRaceRideRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 84;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_RIDE_REQ_DATA_REQ:
                    if (36 <= len) {
                        FetchRideReqDataReqPacket receivePacket = new FetchRideReqDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_RIDE_REQ_DATA_REP:
                    if (27136 <= len) {
                        FetchRideReqDataRepPacket receivePacket = new FetchRideReqDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27136;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_VS_USERS_REQ:
                    if (36 <= len) {
                        FetchVsUsersReqPacket receivePacket = new FetchVsUsersReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_UPDATE_QUEST_DATA_REQ:
                    if (28 <= len) {
                        UpdateQuestDataReqPacket receivePacket = new UpdateQuestDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // WR entry: the request is 40 bytes and the reply 158. The entry-race-data reply
                // below needs 26911.
                case PACKET_ID.PACKET_ID_ENTRY_WR_REQ:
                    if (40 <= len) {
                        EntryWRReqPacket receivePacket = new EntryWRReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_ENTRY_WR_REP:
                    if (158 <= len) {
                        EntryWRRepPacket receivePacket = new EntryWRRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 158;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRENTRY_RACE_DATA_REQ:
                    if (36 <= len) {
                        FetchWREntryRaceDataReqPacket receivePacket = new FetchWREntryRaceDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRENTRY_RACE_DATA_REP:
                    if (26911 <= len) {
                        FetchWREntryRaceDataRepPacket receivePacket = new FetchWREntryRaceDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 26911;
                    }
                    break;
                // WR result: the request is 32 bytes and the reply 716. The replay request and
                // reply below are 48 and 18399.
                case PACKET_ID.PACKET_ID_FETCH_WRRESULT_REQ:
                    if (32 <= len) {
                        FetchWRResultReqPacket receivePacket = new FetchWRResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRRESULT_REP:
                    if (716 <= len) {
                        FetchWRResultRepPacket receivePacket = new FetchWRResultRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 716;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRRESULT_REPLAY_REQ:
                    if (48 <= len) {
                        FetchWRResultReplayReqPacket receivePacket = new FetchWRResultReplayReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 48;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRRESULT_REPLAY_REP:
                    if (18399 <= len) {
                        FetchWRResultReplayRepPacket receivePacket = new FetchWRResultReplayRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 18399;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRENTRY_REQ:
                    if (28 <= len) {
                        FetchWREntryReqPacket receivePacket = new FetchWREntryReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_WRENTRY_REP:
                    if (284 <= len) {
                        FetchWREntryRepPacket receivePacket = new FetchWREntryRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 284;
                    }
                    break;
                // Hasten growth: the request is 66 bytes and the reply 819.
                case PACKET_ID.PACKET_ID_HASTEN_GROWTH_REQ:
                    if (66 <= len) {
                        HastenGrowthReqPacket receivePacket = new HastenGrowthReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 66;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HASTEN_GROWTH_REP:
                    if (819 <= len) {
                        HastenGrowthRepPacket receivePacket = new HastenGrowthRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 819;
                    }
                    break;
                // The horse memo request is 517 bytes and device-id registration 516. Both replies
                // are 32 bytes.
                case PACKET_ID.PACKET_ID_HORSE_MEMO_REQ:
                    if (517 <= len) {
                        HorseMemoReqPacket receivePacket = new HorseMemoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 517;
                    }
                    break;
                case PACKET_ID.PACKET_ID_HORSE_MEMO_REP:
                    if (32 <= len) {
                        HorseMemoRepPacket receivePacket = new HorseMemoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REGISTER_DEVICE_ID_REQ:
                    if (516 <= len) {
                        RegisterDeviceIDReqPacket receivePacket = new RegisterDeviceIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 516;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REGISTER_DEVICE_ID_REP:
                    if (32 <= len) {
                        RegisterDeviceIDRepPacket receivePacket = new RegisterDeviceIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_BANDAGE_REQ:
                    if (38 <= len) {
                        SetHorseBandageReqPacket receivePacket = new SetHorseBandageReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_BANDAGE_REP:
                    if (32 <= len) {
                        SetHorseBandageRepPacket receivePacket = new SetHorseBandageRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_SHADOW_ROLL_REQ:
                    if (38 <= len) {
                        SetHorseShadowRollReqPacket receivePacket = new SetHorseShadowRollReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_SHADOW_ROLL_REP:
                    if (32 <= len) {
                        SetHorseShadowRollRepPacket receivePacket = new SetHorseShadowRollRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Club management: the request is 624 bytes and the reply 356.
                case PACKET_ID.PACKET_ID_CLUB_MANAGEMENT_REQ:
                    if (624 <= len) {
                        ClubManagementReqPacket receivePacket = new ClubManagementReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 624;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CLUB_MANAGEMENT_REP:
                    if (356 <= len) {
                        ClubManagementRepPacket receivePacket = new ClubManagementRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 356;
                    }
                    break;
                // Pedigree: the request is 36 bytes and the reply 1695.
                case PACKET_ID.PACKET_ID_FETCH_PEDIGREE_DATA_REQ:
                    if (36 <= len) {
                        FetchPedigreeDataReqPacket receivePacket = new FetchPedigreeDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_PEDIGREE_DATA_REP:
                    if (1695 <= len) {
                        FetchPedigreeDataRepPacket receivePacket = new FetchPedigreeDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 1695;
                    }
                    break;
                // User id change: the request is 268 bytes and the reply 512.
                case PACKET_ID.PACKET_ID_CHANGE_USER_ID_REQ:
                    if (268 <= len) {
                        ChangeUserIDReqPacket receivePacket = new ChangeUserIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 268;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CHANGE_USER_ID_REP:
                    if (512 <= len) {
                        ChangeUserIDRepPacket receivePacket = new ChangeUserIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 512;
                    }
                    break;
                // Mini game: the start messages are 34 and 76 bytes, and the end messages are both
                // 32.
                case PACKET_ID.PACKET_ID_START_MINI_GAME_REQ:
                    if (34 <= len) {
                        StartMiniGameReqPacket receivePacket = new StartMiniGameReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 34;
                    }
                    break;
                case PACKET_ID.PACKET_ID_START_MINI_GAME_REP:
                    if (76 <= len) {
                        StartMiniGameRepPacket receivePacket = new StartMiniGameRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_END_MINI_GAME_REQ:
                    if (32 <= len) {
                        EndMiniGameReqPacket receivePacket = new EndMiniGameReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_END_MINI_GAME_REP:
                    if (32 <= len) {
                        EndMiniGameRepPacket receivePacket = new EndMiniGameRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Horse farm id: the request is 836 bytes and the reply 32.
                case PACKET_ID.PACKET_ID_SET_HORSE_FARM_ID_REQ:
                    if (836 <= len) {
                        SetHorseFarmIDReqPacket receivePacket = new SetHorseFarmIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 836;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SET_HORSE_FARM_ID_REP:
                    if (32 <= len) {
                        SetHorseFarmIDRepPacket receivePacket = new SetHorseFarmIDRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // CvC entry: the request is 44 bytes and the reply 32. Matching is 36 and 300.
                case PACKET_ID.PACKET_ID_CVC_ENTRY_REQ:
                    if (44 <= len) {
                        CvCEntryReqPacket receivePacket = new CvCEntryReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 44;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_ENTRY_REP:
                    if (32 <= len) {
                        CvCEntryRepPacket receivePacket = new CvCEntryRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_MATCHING_REQ:
                    if (36 <= len) {
                        CvCMatchingReqPacket receivePacket = new CvCMatchingReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_MATCHING_REP:
                    if (300 <= len) {
                        CvCMatchingRepPacket receivePacket = new CvCMatchingRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 300;
                    }
                    break;
                // Club data: the request is 32 bytes and the reply 1353. The join-request users
                // pair below is 36 and 752.
                case PACKET_ID.PACKET_ID_FETCH_CLUB_DATA_REQ:
                    if (32 <= len) {
                        FetchClubDataReqPacket receivePacket = new FetchClubDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_CLUB_DATA_REP:
                    if (1353 <= len) {
                        FetchClubDataRepPacket receivePacket = new FetchClubDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 1353;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_JOIN_REQ_USERS_REQ:
                    if (36 <= len) {
                        FetchJoinReqUsersReqPacket receivePacket = new FetchJoinReqUsersReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_JOIN_REQ_USERS_REP:
                    if (752 <= len) {
                        FetchJoinReqUsersRepPacket receivePacket = new FetchJoinReqUsersRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 752;
                    }
                    break;
                // Club search: the request is 112 bytes and the reply 1312.
                case PACKET_ID.PACKET_ID_SEARCH_CLUB_REQ:
                    if (112 <= len) {
                        SearchClubReqPacket receivePacket = new SearchClubReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 112;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SEARCH_CLUB_REP:
                    if (1312 <= len) {
                        SearchClubRepPacket receivePacket = new SearchClubRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 1312;
                    }
                    break;
                // CvC result: the request is 36 bytes and the reply 3032.
                case PACKET_ID.PACKET_ID_FETCH_CVC_RESULT_REQ:
                    if (36 <= len) {
                        FetchCvcResultReqPacket receivePacket = new FetchCvcResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_CVC_RESULT_REP:
                    if (3032 <= len) {
                        FetchCvcResultRepPacket receivePacket = new FetchCvcResultRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 3032;
                    }
                    break;
                // Board post: the request is 676 bytes, the same length as the league-reward reply
                // further down.
                case PACKET_ID.PACKET_ID_BBS_POST_REQ:
                    if (676 <= len) {
                        BbsPostReqPacket receivePacket = new BbsPostReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 676;
                    }
                    break;
                case PACKET_ID.PACKET_ID_BBS_POST_REP:
                    if (32 <= len) {
                        BbsPostRepPacket receivePacket = new BbsPostRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_BBS_FETCH_REQ:
                    if (40 <= len) {
                        BbsFetchReqPacket receivePacket = new BbsFetchReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                // Master league info: the request is 28 bytes and the reply 3072.
                case PACKET_ID.PACKET_ID_FETCH_MASTER_LEAGUE_INFO_REQ:
                    if (28 <= len) {
                        FetchMasterLeagueInfoReqPacket receivePacket = new FetchMasterLeagueInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_MASTER_LEAGUE_INFO_REP:
                    if (3072 <= len) {
                        FetchMasterLeagueInfoRepPacket receivePacket = new FetchMasterLeagueInfoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 3072;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_LEAGUE_REWARD_RECEIVED_INFO_REQ:
                    if (28 <= len) {
                        FetchLeagueRewardReceivedInfoReqPacket receivePacket = new FetchLeagueRewardReceivedInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_LEAGUE_REWARD_RECEIVED_INFO_REP:
                    if (676 <= len) {
                        FetchLeagueRewardReceivedInfoRepPacket receivePacket = new FetchLeagueRewardReceivedInfoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 676;
                    }
                    break;
                // Game config: the request is 283 bytes and the reply 287.
                case PACKET_ID.PACKET_ID_GAME_CONFIG_REQ:
                    if (283 <= len) {
                        GameConfigReqPacket receivePacket = new GameConfigReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 283;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GAME_CONFIG_REP:
                    if (287 <= len) {
                        GameConfigRepPacket receivePacket = new GameConfigRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 287;
                    }
                    break;
                // Item use for a horse: the request is 42 bytes and the reply 447.
                case PACKET_ID.PACKET_ID_USE_ITEM_FOR_HORSE_REQ:
                    if (42 <= len) {
                        UseItemForHorseReqPacket receivePacket = new UseItemForHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 42;
                    }
                    break;
                case PACKET_ID.PACKET_ID_USE_ITEM_FOR_HORSE_REP:
                    if (447 <= len) {
                        UseItemForHorseRepPacket receivePacket = new UseItemForHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 447;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_MISSION_INFO_REQ:
                    if (28 <= len) {
                        GetMissionInfoReqPacket receivePacket = new GetMissionInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Mission reward: the request is 32 bytes and the reply 62.
                case PACKET_ID.PACKET_ID_RECEIVE_MISSION_REWARD_REQ:
                    if (32 <= len) {
                        ReceiveMissionRewardReqPacket receivePacket = new ReceiveMissionRewardReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_MISSION_REWARD_REP:
                    if (62 <= len) {
                        ReceiveMissionRewardRepPacket receivePacket = new ReceiveMissionRewardRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 62;
                    }
                    break;
                case PACKET_ID.PACKET_ID_USER_MISSION_STATUS_REQ:
                    if (28 <= len) {
                        UserMissionStatusReqPacket receivePacket = new UserMissionStatusReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_POINT_REQ:
                    if (28 <= len) {
                        GetEventOverAllPointReqPacket receivePacket = new GetEventOverAllPointReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_POINT_REP:
                    if (44 <= len) {
                        GetEventOverAllPointRepPacket receivePacket = new GetEventOverAllPointRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 44;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_INFO_REQ:
                    if (32 <= len) {
                        GetEventOverAllInfoReqPacket receivePacket = new GetEventOverAllInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Purchase limit: the request is 36 bytes and the reply 612.
                case PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REQ:
                    if (36 <= len) {
                        CheckPurchaseLimitReqPacket receivePacket = new CheckPurchaseLimitReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CHECK_PURCHASE_LIMIT_REP:
                    if (612 <= len) {
                        CheckPurchaseLimitRepPacket receivePacket = new CheckPurchaseLimitRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 612;
                    }
                    break;
                // CvC race data: the request is 4479 bytes and the reply 32. Race result below is
                // 36 and 10421.
                case PACKET_ID.PACKET_ID_CVC_RACE_DATA_REQ:
                    if (4479 <= len) {
                        CvcRaceDataReqPacket receivePacket = new CvcRaceDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 4479;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_RACE_DATA_REP:
                    if (32 <= len) {
                        CvcRaceDataRepPacket receivePacket = new CvcRaceDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_RACE_RESULT_REQ:
                    if (36 <= len) {
                        CvcRaceResultReqPacket receivePacket = new CvcRaceResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_CVC_RACE_RESULT_REP:
                    if (10421 <= len) {
                        CvcRaceResultRepPacket receivePacket = new CvcRaceResultRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 10421;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SPECIAL_CARD_REQ:
                    if (28 <= len) {
                        specialCardReqPacket receivePacket = new specialCardReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // At-video receipt: the request is 166 bytes and the reply 564.
                case PACKET_ID.PACKET_ID_RECEIVE_ATVIDEO_REQ:
                    if (166 <= len) {
                        ReceiveAtvideoReqPacket receivePacket = new ReceiveAtvideoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 166;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_ATVIDEO_REP:
                    if (564 <= len) {
                        ReceiveAtvideoRepPacket receivePacket = new ReceiveAtvideoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 564;
                    }
                    break;
                // The system flag types are lowercase, systemFlagReqPacket and
                // systemFlagRepPacket, and are used as they stand. The request is 28 bytes and the
                // reply 40.
                case PACKET_ID.PACKET_ID_SYSTEM_FLAG_REQ:
                    if (28 <= len) {
                        systemFlagReqPacket receivePacket = new systemFlagReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SYSTEM_FLAG_REP:
                    if (40 <= len) {
                        systemFlagRepPacket receivePacket = new systemFlagRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 40;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_VS_DATA_RESULT_REQ:
                    if (36 <= len) {
                        FetchVsDataResultReqPacket receivePacket = new FetchVsDataResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                // Replay vs data: the request is 36 bytes and the reply 27192.
                case PACKET_ID.PACKET_ID_FETCH_REPLAY_VS_DATA_REQ:
                    if (36 <= len) {
                        FetchReplayVsDataReqPacket receivePacket = new FetchReplayVsDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_REPLAY_VS_DATA_REP:
                    if (27192 <= len) {
                        FetchReplayVsDataRepPacket receivePacket = new FetchReplayVsDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27192;
                    }
                    break;
                // Datamatch points: the request is 28 bytes and the reply 270.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_POINT_REQ:
                    if (28 <= len) {
                        GetDatamatchPointReqPacket receivePacket = new GetDatamatchPointReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_POINT_REP:
                    if (270 <= len) {
                        GetDatamatchPointRepPacket receivePacket = new GetDatamatchPointRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 270;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_PROGRAM_REQ:
                    if (28 <= len) {
                        GetDatamatchProgramReqPacket receivePacket = new GetDatamatchProgramReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_DECK_REQ:
                    if (28 <= len) {
                        GetDatamatchDeckReqPacket receivePacket = new GetDatamatchDeckReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Deck registration: the request is 102 bytes and the reply 45. Datamatch entry
                // below is 51 and 76.
                case PACKET_ID.PACKET_ID_REGIST_DATAMATCH_DECK_REQ:
                    if (102 <= len) {
                        RegistDatamatchDeckReqPacket receivePacket = new RegistDatamatchDeckReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 102;
                    }
                    break;
                case PACKET_ID.PACKET_ID_REGIST_DATAMATCH_DECK_REP:
                    if (45 <= len) {
                        RegistDatamatchDeckRepPacket receivePacket = new RegistDatamatchDeckRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 45;
                    }
                    break;
                case PACKET_ID.PACKET_ID_ENTRY_DATAMATCH_REQ:
                    if (51 <= len) {
                        EntryDatamatchReqPacket receivePacket = new EntryDatamatchReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 51;
                    }
                    break;
                case PACKET_ID.PACKET_ID_ENTRY_DATAMATCH_REP:
                    if (76 <= len) {
                        EntryDatamatchRepPacket receivePacket = new EntryDatamatchRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_SETTING_REQ:
                    if (28 <= len) {
                        GetDatamatchSettingReqPacket receivePacket = new GetDatamatchSettingReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Datamatch horse data: the request is 32 bytes and the reply 3332.
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_HORSE_DATA_REQ:
                    if (32 <= len) {
                        GetDatamatchHorseDataReqPacket receivePacket = new GetDatamatchHorseDataReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_HORSE_DATA_REP:
                    if (3332 <= len) {
                        GetDatamatchHorseDataRepPacket receivePacket = new GetDatamatchHorseDataRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 3332;
                    }
                    break;
                // Horse warehouse: the request is 32 bytes and the reply 232. Horse sale below is
                // 284 and 336.
                case PACKET_ID.PACKET_ID_FETCH_HORSE_WAREHOUSE_REQ:
                    if (32 <= len) {
                        FetchHorseWarehouseReqPacket receivePacket = new FetchHorseWarehouseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_HORSE_WAREHOUSE_REP:
                    if (232 <= len) {
                        FetchHorseWarehouseRepPacket receivePacket = new FetchHorseWarehouseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 232;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SELL_HORSE_REQ:
                    if (284 <= len) {
                        SellHorseReqPacket receivePacket = new SellHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 284;
                    }
                    break;
                case PACKET_ID.PACKET_ID_SELL_HORSE_REP:
                    if (336 <= len) {
                        SellHorseRepPacket receivePacket = new SellHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 336;
                    }
                    break;
                // Fixed reward: the request is 28 bytes and the reply 274.
                case PACKET_ID.PACKET_ID_GET_REWARD_FIX_REQ:
                    if (28 <= len) {
                        GetRewardFixReqPacket receivePacket = new GetRewardFixReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_REWARD_FIX_REP:
                    if (274 <= len) {
                        GetRewardFixRepPacket receivePacket = new GetRewardFixRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 274;
                    }
                    break;
                // Tutorial info: the request is 29 bytes and the reply 33. The commit pair below
                // is 29 and 32.
                case PACKET_ID.PACKET_ID_TUTORIAL_INFO_REQ:
                    if (29 <= len) {
                        TutorialInfoReqPacket receivePacket = new TutorialInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 29;
                    }
                    break;
                case PACKET_ID.PACKET_ID_TUTORIAL_INFO_REP:
                    if (33 <= len) {
                        TutorialInfoRepPacket receivePacket = new TutorialInfoRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 33;
                    }
                    break;
                case PACKET_ID.PACKET_ID_TUTORIAL_COMMIT_REQ:
                    if (29 <= len) {
                        TutorialCommitReqPacket receivePacket = new TutorialCommitReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 29;
                    }
                    break;
                case PACKET_ID.PACKET_ID_TUTORIAL_COMMIT_REP:
                    if (32 <= len) {
                        TutorialCommitRepPacket receivePacket = new TutorialCommitRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Entry status: the request is 28 bytes and the reply 107.
                case PACKET_ID.PACKET_ID_ENTRYSTATUS_REQ:
                    if (28 <= len) {
                        EntrystatusReqPacket receivePacket = new EntrystatusReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_ENTRYSTATUS_REP:
                    if (107 <= len) {
                        EntrystatusRepPacket receivePacket = new EntrystatusRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 107;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_EVENT_OVER_ALL_REGION_POINT_REQ:
                    if (32 <= len) {
                        GetEventOverAllRegionPointReqPacket receivePacket = new GetEventOverAllRegionPointReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                // Deck reset: the request is 38 bytes and the reply 76.
                case PACKET_ID.PACKET_ID_RESET_DATAMATCH_DECK_REQ:
                    if (38 <= len) {
                        ResetDatamatchDeckReqPacket receivePacket = new ResetDatamatchDeckReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 38;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RESET_DATAMATCH_DECK_REP:
                    if (76 <= len) {
                        ResetDatamatchDeckRepPacket receivePacket = new ResetDatamatchDeckRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_MIX_HORSE_REQ:
                    if (92 <= len) {
                        MixHorseReqPacket receivePacket = new MixHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 92;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_MIX_HORSE_RECEIPE_REQ:
                    if (28 <= len) {
                        GetMixHorseReceipeReqPacket receivePacket = new GetMixHorseReceipeReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Pending objects: the get pair is 28 and 50 bytes, and the receive pair 30 and
                // 80.
                case PACKET_ID.PACKET_ID_GET_PENDING_OBJECT_REQ:
                    if (28 <= len) {
                        GetPendingObjectReqPacket receivePacket = new GetPendingObjectReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_PENDING_OBJECT_REP:
                    if (50 <= len) {
                        GetPendingObjectRepPacket receivePacket = new GetPendingObjectRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 50;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_PENDING_OBJECT_REQ:
                    if (30 <= len) {
                        ReceivePendingObjectReqPacket receivePacket = new ReceivePendingObjectReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 30;
                    }
                    break;
                case PACKET_ID.PACKET_ID_RECEIVE_PENDING_OBJECT_REP:
                    if (80 <= len) {
                        ReceivePendingObjectRepPacket receivePacket = new ReceivePendingObjectRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 80;
                    }
                    break;
                case PACKET_ID.PACKET_ID_AROUSAL_CARD_REQ:
                    if (28 <= len) {
                        arousal_cardReqPacket receivePacket = new arousal_cardReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_LOTERIE_ID_REQ:
                    if (28 <= len) {
                        GetLoterieIDReqPacket receivePacket = new GetLoterieIDReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_USER_PASSPORT_REQ:
                    if (28 <= len) {
                        GetUserPassportReqPacket receivePacket = new GetUserPassportReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_PURCHASE_PASSPORT_REQ:
                    if (32 <= len) {
                        PurchasePassportReqPacket receivePacket = new PurchasePassportReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_PURCHASE_PASSPORT_REP:
                    if (159 <= len) {
                        PurchasePassportRepPacket receivePacket = new PurchasePassportRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 159;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_USER_GAME_POINT_REQ:
                    if (28 <= len) {
                        GetUserGamePointReqPacket receivePacket = new GetUserGamePointReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_USER_GAME_POINT_REP:
                    if (76 <= len) {
                        GetUserGamePointRepPacket receivePacket = new GetUserGamePointRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 76;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_DATAMATCH_YELL_REQ:
                    if (28 <= len) {
                        GetDatamatchYellReqPacket receivePacket = new GetDatamatchYellReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Yell for a datamatch horse: the request is 39 bytes and the reply 179. The
                // yelled race result reply below needs 27240.
                case PACKET_ID.PACKET_ID_YELL_DATAMATCH_HORSE_REQ:
                    if (39 <= len) {
                        YellDatamatchHorseReqPacket receivePacket = new YellDatamatchHorseReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 39;
                    }
                    break;
                case PACKET_ID.PACKET_ID_YELL_DATAMATCH_HORSE_REP:
                    if (179 <= len) {
                        YellDatamatchHorseRepPacket receivePacket = new YellDatamatchHorseRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 179;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_YELLED_RACE_RESULT_REQ:
                    if (36 <= len) {
                        FetchYelledRaceResultReqPacket receivePacket = new FetchYelledRaceResultReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 36;
                    }
                    break;
                case PACKET_ID.PACKET_ID_FETCH_YELLED_RACE_RESULT_REP:
                    if (27240 <= len) {
                        FetchYelledRaceResultRepPacket receivePacket = new FetchYelledRaceResultRepPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 27240;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_YELL_HISTORY_REQ:
                    if (32 <= len) {
                        GetYellHistoryReqPacket receivePacket = new GetYellHistoryReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 32;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_EPBONUS_INFO_REQ:
                    if (28 <= len) {
                        GetEPBonusInfoReqPacket receivePacket = new GetEPBonusInfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                case PACKET_ID.PACKET_ID_GET_SPECIAL_GIFT_SETTING_REQ:
                    if (28 <= len) {
                        GetSpecialGiftSettingReqPacket receivePacket = new GetSpecialGiftSettingReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Last case label. Its reply counterpart is handled in the variable-length group
                // near the top of the switch.
                case PACKET_ID.PACKET_ID_GET_KAKUHEN_INFO_REQ: 
                    if (28 <= len) {
                        Get_Kakuhen_InfoReqPacket receivePacket = new Get_Kakuhen_InfoReqPacket();
                        receivePacket.FromArray(data);
                        PacketTrigger(receivePacket);
                        return 28;
                    }
                    break;
                // Any ID value without a case lands here. This happens only after len reached 20
                // and the version matched: the same bytes with len 19 return 0, and with a wrong
                // version they return VersionInvalid or AppleReviewError instead.
                default:
                    return UnknownError;
                }
            }
            // Reached when len is under 20 or when a matched branch broke for lack of bytes.
            // Nothing has been decoded and no PacketTrigger overload has run.
            return 0;
        }

        /// <summary>
        /// Stores the plug ID from the reply, after which Available reports true unless mPlugIDRep
        /// was -1. An override that does not call the base version leaves mPlugID unchanged.
        /// </summary>
        public virtual void PacketTrigger(PlugIDRepPacket packet)
        {
            mPlugID = packet.mPlugIDRep;
        }
        /// <summary>
        /// This body is empty, as is the body of every overload below, so a message type that a
        /// derived class does not override is decoded and then dropped. PullTrigger calls this one
        /// from the TEST_REQ branch once 52 bytes are present.
        /// </summary>
        public virtual void PacketTrigger(TestReqPacket packet)
        {
        }
        public virtual void PacketTrigger(TestRepPacket packet)
        {
        }
        /// <summary>
        /// PullTrigger calls this after a 613-byte CREATE_USER_ID_REQ. The request types are routed
        /// here just like the replies.
        /// </summary>
        public virtual void PacketTrigger(CreateUserIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CreateUserIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetUserIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetUserIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CreateHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CreateHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(NameHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(NameHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FacilityConstructionReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FacilityConstructionRepPacket packet)
        {
        }
        /// <summary>
        /// Receives the fixed 2202-byte user-data request, a different type from the
        /// variable-length GetUserDataRepPacket handled by the next overload.
        /// </summary>
        public virtual void PacketTrigger(GetUserDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the user-data reply after UserData_AppendData has been given its mUserData
        /// member and the tail reader. The reader is already disposed when this runs.
        /// </summary>
        public virtual void PacketTrigger(GetUserDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseTrainingReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseTrainingRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ShoppingBuyReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ShoppingBuyRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchBreedingHorseReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the breeding-horse reply after BreedingHorse_AppendData has processed the tail
        /// from mVlaOffset.
        /// </summary>
        public virtual void PacketTrigger(FetchBreedingHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRaceInitDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the 27149-byte race-init reply. The net race-init reply has the same length but
        /// arrives at its own overload, FetchNetRaceInitDataRepPacket.
        /// </summary>
        public virtual void PacketTrigger(FetchRaceInitDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SendRaceResultReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SendRaceResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(MoveFacilityReqPacket packet)
        {
        }
        public virtual void PacketTrigger(MoveFacilityRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRaceProgramsReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the race-programs reply after FetchRacePrograms_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchRaceProgramsRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RetireHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RetireHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetMessageHeadersReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the message-header reply after MessageHeader_AppendData has been given the
        /// packet and the tail reader.
        /// </summary>
        public virtual void PacketTrigger(GetMessageHeadersRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetMessageBodyReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetMessageBodyRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SendMessageReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SendMessageRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RemoveMessageReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RemoveMessageRepPacket packet)
        {
        }
        public virtual void PacketTrigger(DeleteFriendReqPacket packet)
        {
        }
        public virtual void PacketTrigger(DeleteFriendRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReplyToRequestReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReplyToRequestRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FeedReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FeedRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RaceReviewReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RaceReviewRepPacket packet)
        {
        }
        public virtual void PacketTrigger(DrawGatchaReqPacket packet)
        {
        }
        public virtual void PacketTrigger(DrawGatchaRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RecoverAPReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RecoverAPRepPacket packet)
        {
        }
        public virtual void PacketTrigger(TrainingBoostReqPacket packet)
        {
        }
        public virtual void PacketTrigger(TrainingBoostRepPacket packet)
        {
        }
        public virtual void PacketTrigger(BreedingBoostReqPacket packet)
        {
        }
        public virtual void PacketTrigger(BreedingBoostRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchNetRaceParamReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchNetRaceParamRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchNetRaceInitDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the net race-init reply. Like the other fixed-size overloads, it is called only
        /// after len was at least the branch's constant, 27149 here.
        /// </summary>
        public virtual void PacketTrigger(FetchNetRaceInitDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchVisitingDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the visiting-data reply after VisitingData_AppendData has processed its
        /// mVisitingData member.
        /// </summary>
        public virtual void PacketTrigger(FetchVisitingDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SendHelpingHandReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SendHelpingHandRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveHelpingHandReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the helping-hand reply after ReceiveHelpingHand_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(ReceiveHelpingHandRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ProceedQuestReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the proceed-quest reply after ProceedQuest_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(ProceedQuestRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RemoveFacilityReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RemoveFacilityRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRaceReviewParamReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRaceReviewParamRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchFeedParamReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchFeedParamRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchCommunicationParamReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchCommunicationParamRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseCommunicationReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseCommunicationRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateUserConfigReqPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateUserConfigRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UseItemReqPacket packet)
        {
        }
        public virtual void PacketTrigger(UseItemRepPacket packet)
        {
        }
        public virtual void PacketTrigger(PlaceDecorationReqPacket packet)
        {
        }
        public virtual void PacketTrigger(PlaceDecorationRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ResetPasswordReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ResetPasswordRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchIapIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchIapIDRepPacket packet)
        {
        }
        /// <summary>
        /// Receives the 12316-byte IAP receipt request decoded in PullTrigger.
        /// </summary>
        public virtual void PacketTrigger(VerifyIapRecieptReqPacket packet)
        {
        }
        public virtual void PacketTrigger(VerifyIapRecieptRepPacket packet)
        {
        }
        public virtual void PacketTrigger(AchievementReqPacket packet)
        {
        }
        public virtual void PacketTrigger(AchievementRepPacket packet)
        {
        }
        public virtual void PacketTrigger(LogReqPacket packet)
        {
        }
        public virtual void PacketTrigger(LogRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchUpdateInfoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchUpdateInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveCampaignRewardReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveCampaignRewardRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SearchUserReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SearchUserRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SellItemReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SellItemRepPacket packet)
        {
        }
        /// <summary>
        /// Receives the 28-byte heartbeat request, and the next overload the 40-byte heartbeat
        /// reply.
        /// </summary>
        public virtual void PacketTrigger(HeartBeatReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HeartBeatRepPacket packet)
        {
        }
        public virtual void PacketTrigger(OperationReqPacket packet)
        {
        }
        public virtual void PacketTrigger(OperationRepPacket packet)
        {
        }
        public virtual void PacketTrigger(TweetRewardReqPacket packet)
        {
        }
        public virtual void PacketTrigger(TweetRewardRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RenewUserDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the renew reply after RenewData_AppendData has processed its mRenewData member.
        /// </summary>
        public virtual void PacketTrigger(RenewUserDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SendBravoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SendBravoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(MultiLogReqPacket packet)
        {
        }
        public virtual void PacketTrigger(MultiLogRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateTrainingBoostReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the training-boost update reply after BoostData_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(UpdateTrainingBoostRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateGamePointReqPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateGamePointRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchFriendDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the friend-data reply after FetchFriendData_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchFriendDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchShopDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the shop-data reply after FetchShopData_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchShopDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceivePresentReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceivePresentRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchPresentBoxReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the present-box reply after FetchPresentBox_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchPresentBoxRepPacket packet)
        {
        }
        public virtual void PacketTrigger(VerifyIABReqPacket packet)
        {
        }
        public virtual void PacketTrigger(VerifyIABRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchReplayDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the 27398-byte replay reply, the largest fixed length PullTrigger checks.
        /// </summary>
        public virtual void PacketTrigger(FetchReplayDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchGhostMatchInfoReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the ghost-match reply after FetchGhostMatchInfo_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchGhostMatchInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceivePresentAllReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the receive-all reply after ReceivePresentAll_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(ReceivePresentAllRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowCompleteReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowCompleteRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseMaskReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseMaskRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SetNickNameReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SetNickNameRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowCancelReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseGrowCancelRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ValidRaceRecordReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ValidRaceRecordRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ConsumeAPReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ConsumeAPRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RequestRaceRideReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RequestRaceRideRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRideReqDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchRideReqDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchVsUsersReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the vs-users reply after FetchVsUsers_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchVsUsersRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UpdateQuestDataReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the quest-data update reply after UpdateQuestData_AppendData has run on its
        /// tail.
        /// </summary>
        public virtual void PacketTrigger(UpdateQuestDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(EntryWRReqPacket packet)
        {
        }
        public virtual void PacketTrigger(EntryWRRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWREntryRaceDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWREntryRaceDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWRResultReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWRResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWRResultReplayReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWRResultReplayRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWREntryReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchWREntryRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HastenGrowthReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HastenGrowthRepPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseMemoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(HorseMemoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RegisterDeviceIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RegisterDeviceIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseBandageReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseBandageRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseShadowRollReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseShadowRollRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ClubManagementReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ClubManagementRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchPedigreeDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchPedigreeDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ChangeUserIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ChangeUserIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(StartMiniGameReqPacket packet)
        {
        }
        public virtual void PacketTrigger(StartMiniGameRepPacket packet)
        {
        }
        public virtual void PacketTrigger(EndMiniGameReqPacket packet)
        {
        }
        public virtual void PacketTrigger(EndMiniGameRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseFarmIDReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SetHorseFarmIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CvCEntryReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CvCEntryRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CvCMatchingReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CvCMatchingRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchClubDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchClubDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchJoinReqUsersReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchJoinReqUsersRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SearchClubReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SearchClubRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchCvcResultReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchCvcResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(BbsPostReqPacket packet)
        {
        }
        public virtual void PacketTrigger(BbsPostRepPacket packet)
        {
        }
        public virtual void PacketTrigger(BbsFetchReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the board fetch reply after BBSMessage_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(BbsFetchRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchMasterLeagueInfoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchMasterLeagueInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchLeagueRewardReceivedInfoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchLeagueRewardReceivedInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GameConfigReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GameConfigRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UseItemForHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(UseItemForHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetMissionInfoReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the mission-info reply after MissionInfo_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetMissionInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveMissionRewardReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveMissionRewardRepPacket packet)
        {
        }
        public virtual void PacketTrigger(UserMissionStatusReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the mission-status reply after MissionInfoCore_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(UserMissionStatusRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetEventOverAllPointReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetEventOverAllPointRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetEventOverAllInfoReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the event info reply after EventOverAllRewardData_AppendData has run on its
        /// tail.
        /// </summary>
        public virtual void PacketTrigger(GetEventOverAllInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CheckPurchaseLimitReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CheckPurchaseLimitRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CvcRaceDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CvcRaceDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(CvcRaceResultReqPacket packet)
        {
        }
        public virtual void PacketTrigger(CvcRaceResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(specialCardReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the special-card reply after SpecialCardData_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(specialCardRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveAtvideoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceiveAtvideoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(systemFlagReqPacket packet)
        {
        }
        public virtual void PacketTrigger(systemFlagRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchVsDataResultReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the vs-result reply after FetchVsDataResult_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(FetchVsDataResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchReplayVsDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchReplayVsDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchPointReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchPointRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchProgramReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the datamatch program reply after GetDatamatchProgram_AppendData has run on its
        /// tail.
        /// </summary>
        public virtual void PacketTrigger(GetDatamatchProgramRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchDeckReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the datamatch deck reply after GetDatamatchDeck_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetDatamatchDeckRepPacket packet)
        {
        }
        public virtual void PacketTrigger(RegistDatamatchDeckReqPacket packet)
        {
        }
        public virtual void PacketTrigger(RegistDatamatchDeckRepPacket packet)
        {
        }
        public virtual void PacketTrigger(EntryDatamatchReqPacket packet)
        {
        }
        public virtual void PacketTrigger(EntryDatamatchRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchSettingReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the datamatch setting reply after GetDatamatchSetting_AppendData has run on its
        /// tail.
        /// </summary>
        public virtual void PacketTrigger(GetDatamatchSettingRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchHorseDataReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchHorseDataRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchHorseWarehouseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchHorseWarehouseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(SellHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(SellHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetRewardFixReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetRewardFixRepPacket packet)
        {
        }
        public virtual void PacketTrigger(TutorialInfoReqPacket packet)
        {
        }
        public virtual void PacketTrigger(TutorialInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(TutorialCommitReqPacket packet)
        {
        }
        public virtual void PacketTrigger(TutorialCommitRepPacket packet)
        {
        }
        public virtual void PacketTrigger(EntrystatusReqPacket packet)
        {
        }
        public virtual void PacketTrigger(EntrystatusRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetEventOverAllRegionPointReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the region-point reply after GetEventOverAllRegionPointData_AppendData has run
        /// on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetEventOverAllRegionPointRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ResetDatamatchDeckReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ResetDatamatchDeckRepPacket packet)
        {
        }
        public virtual void PacketTrigger(MixHorseReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the mix reply after MixHorse_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(MixHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetMixHorseReceipeReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the recipe reply after MixHorseReceipe_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetMixHorseReceipeRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetPendingObjectReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetPendingObjectRepPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceivePendingObjectReqPacket packet)
        {
        }
        public virtual void PacketTrigger(ReceivePendingObjectRepPacket packet)
        {
        }
        public virtual void PacketTrigger(arousal_cardReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the arousal_card reply after arousal_card_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(arousal_cardRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetLoterieIDReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the lottery-id reply after GetLoterieID_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetLoterieIDRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetUserPassportReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the passport reply after GetUserPassport_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetUserPassportRepPacket packet)
        {
        }
        public virtual void PacketTrigger(PurchasePassportReqPacket packet)
        {
        }
        public virtual void PacketTrigger(PurchasePassportRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetUserGamePointReqPacket packet)
        {
        }
        public virtual void PacketTrigger(GetUserGamePointRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetDatamatchYellReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the datamatch yell reply after GetDatamatchYell_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetDatamatchYellRepPacket packet)
        {
        }
        public virtual void PacketTrigger(YellDatamatchHorseReqPacket packet)
        {
        }
        public virtual void PacketTrigger(YellDatamatchHorseRepPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchYelledRaceResultReqPacket packet)
        {
        }
        public virtual void PacketTrigger(FetchYelledRaceResultRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetYellHistoryReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the yell-history reply after GetYellHistory_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetYellHistoryRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetEPBonusInfoReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the bonus-info reply after GetEPBonusInfo_AppendData has run on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetEPBonusInfoRepPacket packet)
        {
        }
        public virtual void PacketTrigger(GetSpecialGiftSettingReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the special-gift setting reply after GetSpecialGiftSetting_AppendData has run
        /// on its tail.
        /// </summary>
        public virtual void PacketTrigger(GetSpecialGiftSettingRepPacket packet)
        {
        }
        public virtual void PacketTrigger(Get_Kakuhen_InfoReqPacket packet)
        {
        }
        /// <summary>
        /// Receives the last variable-length reply type, after Get_Kakuhen_Info_AppendData has run
        /// on its tail.
        /// </summary>
        public virtual void PacketTrigger(Get_Kakuhen_InfoRepPacket packet)
        {
        }


    }
}
