/*
 * Fills the variable-length arrays of many network record and reply-packet types from a
 * BinaryReader, after each target's length fields have already been set. Every method repeats one
 * block per array: it allocates an array of the stated length, then calls FromBR once per slot, so
 * each element consumes the next bytes of the stream in turn. When PacketBase.IsGenuinServer()
 * reports true and a length is zero, one element is still read into a throwaway object, so the
 * reader moves past one record even though the array stays empty. Within each method the blocks
 * run in a fixed order, and that order is the byte layout the reader must match. The methods share
 * no state beyond the reader passed in.
 */
using UnityEngine;
using System.IO;

namespace _NetTask
{
	/// <summary>
	/// Holds static helpers only. Each method takes the object to fill and a reader positioned at
	/// the start of that object's array section. It returns with the reader just past the last
	/// record it consumed, so the caller can go on reading whatever follows.
	/// </summary>
	public class SerializeHelper
	{
		/// <summary>
		/// Reads twenty-two arrays for a UserData, from inventories through user passport info, in
		/// the order of the blocks below. Each length field such as mInventoriesLen must already
		/// hold its count before the call, because the counts come from userData and not from br.
		/// Example on the client: mInventoriesLen 2 and mFacilitiesLen 0 give a two-element
		/// inventory array filled by two FromBR calls, then an empty facility array that reads no
		/// bytes.
		/// </summary>
		public static void UserData_AppendData(UserData userData, BinaryReader br) {
			// Queried once per call, so all twenty-two blocks follow the same zero-count rule for
			// this call.
			bool bIsServer = PacketBase.IsGenuinServer();
			// The array is replaced before anything is read, so any previous contents are dropped.
			// A zero length gives an empty array, never null, so callers can rely on Length
			// instead of a null check.
			userData.mInventories = new ObjectData[userData.mInventoriesLen];
			// Zero count in server mode: one ObjectData is still parsed and then discarded, moving
			// br forward by one record while mInventories stays empty. On the client a zero count
			// reaches the loop below instead, which runs no times and reads nothing. The two modes
			// therefore consume different numbers of bytes for the same empty list.
			if(userData.mInventoriesLen == 0 && bIsServer)
			{
				// The local is never stored; its only effect is the bytes its FromBR call consumes
				// from br.
				ObjectData packet = new ObjectData();
				packet.FromBR(br);
			}
			else
			{
				// Each FromBR continues from where the previous element ended, so elements must be
				// read in index order. If one call throws, the exception leaves this method with
				// later slots still null and every later array still holding its previous value.
				for (int i = 0; i < userData.mInventoriesLen; ++i)
				{
					userData.mInventories[i] = new ObjectData();
					userData.mInventories[i].FromBR(br);
				}
			}
			// Facility records start directly after the last inventory record, with no separator.
			// This block, like every later one, uses the same zero-count rule.
			userData.mFacilities = new FacilityData[userData.mFacilitiesLen];
			if(userData.mFacilitiesLen == 0 && bIsServer)
			{
				FacilityData packet = new FacilityData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mFacilitiesLen; ++i)
				{
					userData.mFacilities[i] = new FacilityData();
					userData.mFacilities[i].FromBR(br);
				}
			}
			// In UserData the horse data comes third, before item horses and before helping hand.
			// VisitingData_AppendData puts horse data after helping hand.
			userData.mHorseData = new HorseData[userData.mHorseDataLen];
			if(userData.mHorseDataLen == 0 && bIsServer)
			{
				HorseData packet = new HorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mHorseDataLen; ++i)
				{
					userData.mHorseData[i] = new HorseData();
					userData.mHorseData[i].FromBR(br);
				}
			}
			userData.mItemHorse = new ItemHorseData[userData.mItemHorseLen];
			if(userData.mItemHorseLen == 0 && bIsServer)
			{
				ItemHorseData packet = new ItemHorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mItemHorseLen; ++i)
				{
					userData.mItemHorse[i] = new ItemHorseData();
					userData.mItemHorse[i].FromBR(br);
				}
			}
			userData.mFriendData = new FriendData[userData.mFriendDataLen];
			if(userData.mFriendDataLen == 0 && bIsServer)
			{
				FriendData packet = new FriendData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mFriendDataLen; ++i)
				{
					userData.mFriendData[i] = new FriendData();
					userData.mFriendData[i].FromBR(br);
				}
			}
			userData.mMessageHeaders = new MessageHeader[userData.mMessageHeadersLen];
			if(userData.mMessageHeadersLen == 0 && bIsServer)
			{
				MessageHeader packet = new MessageHeader();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mMessageHeadersLen; ++i)
				{
					userData.mMessageHeaders[i] = new MessageHeader();
					userData.mMessageHeaders[i].FromBR(br);
				}
			}
			userData.mShoppingInfo = new ShoppingInfo[userData.mShoppingInfoLen];
			if(userData.mShoppingInfoLen == 0 && bIsServer)
			{
				ShoppingInfo packet = new ShoppingInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mShoppingInfoLen; ++i)
				{
					userData.mShoppingInfo[i] = new ShoppingInfo();
					userData.mShoppingInfo[i].FromBR(br);
				}
			}
			userData.mShoppingMenu = new ShoppingMenu[userData.mShoppingMenuLen];
			if(userData.mShoppingMenuLen == 0 && bIsServer)
			{
				ShoppingMenu packet = new ShoppingMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mShoppingMenuLen; ++i)
				{
					userData.mShoppingMenu[i] = new ShoppingMenu();
					userData.mShoppingMenu[i].FromBR(br);
				}
			}
			userData.mGatchaInfo = new GatchaInfo[userData.mGatchaInfoLen];
			if(userData.mGatchaInfoLen == 0 && bIsServer)
			{
				GatchaInfo packet = new GatchaInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mGatchaInfoLen; ++i)
				{
					userData.mGatchaInfo[i] = new GatchaInfo();
					userData.mGatchaInfo[i].FromBR(br);
				}
			}
			userData.mGatchaObjMenu = new GatchaObjMenu[userData.mGatchaObjMenuLen];
			if(userData.mGatchaObjMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu packet = new GatchaObjMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mGatchaObjMenuLen; ++i)
				{
					userData.mGatchaObjMenu[i] = new GatchaObjMenu();
					userData.mGatchaObjMenu[i].FromBR(br);
				}
			}
			userData.mGatchaHorseMenu = new GatchaHorseMenu[userData.mGatchaHorseMenuLen];
			if(userData.mGatchaHorseMenuLen == 0 && bIsServer)
			{
				GatchaHorseMenu packet = new GatchaHorseMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mGatchaHorseMenuLen; ++i)
				{
					userData.mGatchaHorseMenu[i] = new GatchaHorseMenu();
					userData.mGatchaHorseMenu[i].FromBR(br);
				}
			}
			// The bonus menu reuses the GatchaObjMenu element type, so its records are parsed
			// exactly like the mGatchaObjMenu entries two blocks above, only into a separate
			// array.
			userData.mGatchaOmakeMenu = new GatchaObjMenu[userData.mGatchaOmakeMenuLen];
			if(userData.mGatchaOmakeMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu packet = new GatchaObjMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mGatchaOmakeMenuLen; ++i)
				{
					userData.mGatchaOmakeMenu[i] = new GatchaObjMenu();
					userData.mGatchaOmakeMenu[i].FromBR(br);
				}
			}
			userData.mTrainingBoostData = new TrainingBoostData[userData.mTrainingBoostDataLen];
			if(userData.mTrainingBoostDataLen == 0 && bIsServer)
			{
				TrainingBoostData packet = new TrainingBoostData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mTrainingBoostDataLen; ++i)
				{
					userData.mTrainingBoostData[i] = new TrainingBoostData();
					userData.mTrainingBoostData[i].FromBR(br);
				}
			}
			userData.mHelpingHand = new HelpingHand[userData.mHelpingHandLen];
			if(userData.mHelpingHandLen == 0 && bIsServer)
			{
				HelpingHand packet = new HelpingHand();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mHelpingHandLen; ++i)
				{
					userData.mHelpingHand[i] = new HelpingHand();
					userData.mHelpingHand[i].FromBR(br);
				}
			}
			userData.mQuestData = new QuestData[userData.mQuestDataLen];
			if(userData.mQuestDataLen == 0 && bIsServer)
			{
				QuestData packet = new QuestData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mQuestDataLen; ++i)
				{
					userData.mQuestData[i] = new QuestData();
					userData.mQuestData[i].FromBR(br);
				}
			}
			userData.mRecvBravoData = new BravoData[userData.mRecvBravoDataLen];
			if(userData.mRecvBravoDataLen == 0 && bIsServer)
			{
				BravoData packet = new BravoData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mRecvBravoDataLen; ++i)
				{
					userData.mRecvBravoData[i] = new BravoData();
					userData.mRecvBravoData[i].FromBR(br);
				}
			}
			userData.mAdvertiseInfo = new AdvertiseInfo[userData.mAdvertiseInfoLen];
			if(userData.mAdvertiseInfoLen == 0 && bIsServer)
			{
				AdvertiseInfo packet = new AdvertiseInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mAdvertiseInfoLen; ++i)
				{
					userData.mAdvertiseInfo[i] = new AdvertiseInfo();
					userData.mAdvertiseInfo[i].FromBR(br);
				}
			}
			userData.mGrowHorseData = new GrowHorseData[userData.mGrowHorseDataLen];
			if(userData.mGrowHorseDataLen == 0 && bIsServer)
			{
				GrowHorseData packet = new GrowHorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mGrowHorseDataLen; ++i)
				{
					userData.mGrowHorseData[i] = new GrowHorseData();
					userData.mGrowHorseData[i].FromBR(br);
				}
			}
			userData.mPassportInfo = new PassportInfo[userData.mPassportInfoLen];
			if(userData.mPassportInfoLen == 0 && bIsServer)
			{
				PassportInfo packet = new PassportInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mPassportInfoLen; ++i)
				{
					userData.mPassportInfo[i] = new PassportInfo();
					userData.mPassportInfo[i].FromBR(br);
				}
			}
			userData.mPassportItem = new PassportItem[userData.mPassportItemLen];
			if(userData.mPassportItemLen == 0 && bIsServer)
			{
				PassportItem packet = new PassportItem();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mPassportItemLen; ++i)
				{
					userData.mPassportItem[i] = new PassportItem();
					userData.mPassportItem[i].FromBR(br);
				}
			}
			userData.mPassportSchedule = new PassportSchedule[userData.mPassportScheduleLen];
			if(userData.mPassportScheduleLen == 0 && bIsServer)
			{
				PassportSchedule packet = new PassportSchedule();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mPassportScheduleLen; ++i)
				{
					userData.mPassportSchedule[i] = new PassportSchedule();
					userData.mPassportSchedule[i].FromBR(br);
				}
			}
			// This is the last array for UserData. Afterwards br sits just past the final
			// UserPassportInfo record, or past the discarded one when the count is zero in server
			// mode.
			userData.mUserPassportInfo = new UserPassportInfo[userData.mUserPassportInfoLen];
			if(userData.mUserPassportInfoLen == 0 && bIsServer)
			{
				UserPassportInfo packet = new UserPassportInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < userData.mUserPassportInfoLen; ++i)
				{
					userData.mUserPassportInfo[i] = new UserPassportInfo();
					userData.mUserPassportInfo[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Fills GetMessageHeadersRepPacket.mHeaders from packet.mHeadersLen with a single block of
		/// the shared pattern. For example, a count of 4 makes four MessageHeader.FromBR calls in
		/// order, and a count of 0 in server mode reads one header and leaves mHeaders empty.
		/// </summary>
		public static void MessageHeader_AppendData(GetMessageHeadersRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mHeaders = new MessageHeader[packet.mHeadersLen];
			if(packet.mHeadersLen == 0 && bIsServer)
			{
				MessageHeader headerpacket = new MessageHeader();
				headerpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mHeadersLen; ++i)
				{
					packet.mHeaders[i] = new MessageHeader();
					packet.mHeaders[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Reads three arrays for a VisitingData in the order facilities, helping hand, horse data.
		/// UserData puts horse data before helping hand, so a stream laid out for one of these
		/// methods does not line up with the other.
		/// </summary>
		public static void VisitingData_AppendData(VisitingData data, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			// As with every block, mFacilitiesLen must be set on data before the call, because the
			// method never reads a count from br.
			data.mFacilities = new FacilityData[data.mFacilitiesLen];
			if(data.mFacilitiesLen == 0 && bIsServer)
			{
				FacilityData packet = new FacilityData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < data.mFacilitiesLen; ++i)
				{
					data.mFacilities[i] = new FacilityData();
					data.mFacilities[i].FromBR(br);
				}
			}
			data.mHelpingHand = new HelpingHand[data.mHelpingHandLen];
			if(data.mHelpingHandLen == 0 && bIsServer)
			{
				HelpingHand packet = new HelpingHand();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < data.mHelpingHandLen; ++i)
				{
					data.mHelpingHand[i] = new HelpingHand();
					data.mHelpingHand[i].FromBR(br);
				}
			}
			data.mHorseData = new HorseData[data.mHorseDataLen];
			if(data.mHorseDataLen == 0 && bIsServer)
			{
				HorseData packet = new HorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < data.mHorseDataLen; ++i)
				{
					data.mHorseData[i] = new HorseData();
					data.mHorseData[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Fills mQuestData of a ProceedQuestRepPacket. UpdateQuestData_AppendData further down has
		/// the same shape and field names but takes a different packet type, so the two cannot be
		/// swapped at a call site.
		/// </summary>
		public static void ProceedQuest_AppendData(ProceedQuestRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mQuestData = new QuestData[packet.mQuestDataLen];
			if(packet.mQuestDataLen == 0 && bIsServer)
			{
				QuestData questpacket = new QuestData();
				questpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mQuestDataLen; ++i)
				{
					packet.mQuestData[i] = new QuestData();
					packet.mQuestData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills FetchBreedingHorseRepPacket.mHorseData with HorseData records. With mHorseDataLen
		/// 3 it makes three HorseData.FromBR calls in order.
		/// </summary>
		public static void BreedingHorse_AppendData(FetchBreedingHorseRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mHorseData = new HorseData[packet.mHorseDataLen];
			if(packet.mHorseDataLen == 0 && bIsServer)
			{
				HorseData horsepacket = new HorseData();
				horsepacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mHorseDataLen; ++i)
				{
					packet.mHorseData[i] = new HorseData();
					packet.mHorseData[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Fills ReceiveHelpingHandRepPacket.mHelpingHand with one block. In server mode a zero
		/// count still consumes one HelpingHand record from br.
		/// </summary>
		public static void ReceiveHelpingHand_AppendData(ReceiveHelpingHandRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mHelpingHand = new HelpingHand[packet.mHelpingHandLen];
			if(packet.mHelpingHandLen == 0 && bIsServer)
			{
				HelpingHand helpingpacket = new HelpingHand();
				helpingpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mHelpingHandLen; ++i)
				{
					packet.mHelpingHand[i] = new HelpingHand();
					packet.mHelpingHand[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads twenty arrays for a RenewData. The sequence is the UserData one without the
		/// facility and horse-data blocks, going from inventories straight to item horses. A stream
		/// laid out for UserData would therefore fall out of step here right after the first array.
		/// </summary>
		public static void RenewData_AppendData(RenewData renewdata, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			// Counts are read from renewdata's own length fields, so the caller must fill them
			// before calling. The array is rebuilt even when its length equals the old one.
			renewdata.mInventories = new ObjectData[renewdata.mInventoriesLen];
			if(renewdata.mInventoriesLen == 0 && bIsServer)
			{
				ObjectData packet = new ObjectData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mInventoriesLen; ++i)
				{
					renewdata.mInventories[i] = new ObjectData();
					renewdata.mInventories[i].FromBR(br);
				}
			}
			renewdata.mItemHorse = new ItemHorseData[renewdata.mItemHorseLen];
			if(renewdata.mItemHorseLen == 0 && bIsServer)
			{
				ItemHorseData packet = new ItemHorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mItemHorseLen; ++i)
				{
					renewdata.mItemHorse[i] = new ItemHorseData();
					renewdata.mItemHorse[i].FromBR(br);
				}
			}
			renewdata.mFriendData = new FriendData[renewdata.mFriendDataLen];
			if(renewdata.mFriendDataLen == 0 && bIsServer)
			{
				FriendData packet = new FriendData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mFriendDataLen; ++i)
				{
					renewdata.mFriendData[i] = new FriendData();
					renewdata.mFriendData[i].FromBR(br);
				}
			}
			renewdata.mMessageHeaders = new MessageHeader[renewdata.mMessageHeadersLen];
			if(renewdata.mMessageHeadersLen == 0 && bIsServer)
			{
				MessageHeader packet = new MessageHeader();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mMessageHeadersLen; ++i)
				{
					renewdata.mMessageHeaders[i] = new MessageHeader();
					renewdata.mMessageHeaders[i].FromBR(br);
				}
			}
			renewdata.mShoppingInfo = new ShoppingInfo[renewdata.mShoppingInfoLen];
			if(renewdata.mShoppingInfoLen == 0 && bIsServer)
			{
				ShoppingInfo packet = new ShoppingInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mShoppingInfoLen; ++i)
				{
					renewdata.mShoppingInfo[i] = new ShoppingInfo();
					renewdata.mShoppingInfo[i].FromBR(br);
				}
			}
			renewdata.mShoppingMenu = new ShoppingMenu[renewdata.mShoppingMenuLen];
			if(renewdata.mShoppingMenuLen == 0 && bIsServer)
			{
				ShoppingMenu packet = new ShoppingMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mShoppingMenuLen; ++i)
				{
					renewdata.mShoppingMenu[i] = new ShoppingMenu();
					renewdata.mShoppingMenu[i].FromBR(br);
				}
			}
			renewdata.mGatchaInfo = new GatchaInfo[renewdata.mGatchaInfoLen];
			if(renewdata.mGatchaInfoLen == 0 && bIsServer)
			{
				GatchaInfo packet = new GatchaInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mGatchaInfoLen; ++i)
				{
					renewdata.mGatchaInfo[i] = new GatchaInfo();
					renewdata.mGatchaInfo[i].FromBR(br);
				}
			}
			renewdata.mGatchaObjMenu = new GatchaObjMenu[renewdata.mGatchaObjMenuLen];
			if(renewdata.mGatchaObjMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu packet = new GatchaObjMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mGatchaObjMenuLen; ++i)
				{
					renewdata.mGatchaObjMenu[i] = new GatchaObjMenu();
					renewdata.mGatchaObjMenu[i].FromBR(br);
				}
			}
			renewdata.mGatchaHorseMenu = new GatchaHorseMenu[renewdata.mGatchaHorseMenuLen];
			if(renewdata.mGatchaHorseMenuLen == 0 && bIsServer)
			{
				GatchaHorseMenu packet = new GatchaHorseMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mGatchaHorseMenuLen; ++i)
				{
					renewdata.mGatchaHorseMenu[i] = new GatchaHorseMenu();
					renewdata.mGatchaHorseMenu[i].FromBR(br);
				}
			}
			// As in UserData, the bonus menu here is made of GatchaObjMenu elements, so it uses
			// that type's FromBR layout.
			renewdata.mGatchaOmakeMenu = new GatchaObjMenu[renewdata.mGatchaOmakeMenuLen];
			if(renewdata.mGatchaOmakeMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu packet = new GatchaObjMenu();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mGatchaOmakeMenuLen; ++i)
				{
					renewdata.mGatchaOmakeMenu[i] = new GatchaObjMenu();
					renewdata.mGatchaOmakeMenu[i].FromBR(br);
				}
			}
			renewdata.mTrainingBoostData = new TrainingBoostData[renewdata.mTrainingBoostDataLen];
			if(renewdata.mTrainingBoostDataLen == 0 && bIsServer)
			{
				TrainingBoostData packet = new TrainingBoostData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mTrainingBoostDataLen; ++i)
				{
					renewdata.mTrainingBoostData[i] = new TrainingBoostData();
					renewdata.mTrainingBoostData[i].FromBR(br);
				}
			}
			renewdata.mHelpingHand = new HelpingHand[renewdata.mHelpingHandLen];
			if(renewdata.mHelpingHandLen == 0 && bIsServer)
			{
				HelpingHand packet = new HelpingHand();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mHelpingHandLen; ++i)
				{
					renewdata.mHelpingHand[i] = new HelpingHand();
					renewdata.mHelpingHand[i].FromBR(br);
				}
			}
			renewdata.mQuestData = new QuestData[renewdata.mQuestDataLen];
			if(renewdata.mQuestDataLen == 0 && bIsServer)
			{
				QuestData packet = new QuestData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mQuestDataLen; ++i)
				{
					renewdata.mQuestData[i] = new QuestData();
					renewdata.mQuestData[i].FromBR(br);
				}
			}
			renewdata.mRecvBravoData = new BravoData[renewdata.mRecvBravoDataLen];
			if(renewdata.mRecvBravoDataLen == 0 && bIsServer)
			{
				BravoData packet = new BravoData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mRecvBravoDataLen; ++i)
				{
					renewdata.mRecvBravoData[i] = new BravoData();
					renewdata.mRecvBravoData[i].FromBR(br);
				}
			}
			renewdata.mAdvertiseInfo = new AdvertiseInfo[renewdata.mAdvertiseInfoLen];
			if(renewdata.mAdvertiseInfoLen == 0 && bIsServer)
			{
				AdvertiseInfo packet = new AdvertiseInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mAdvertiseInfoLen; ++i)
				{
					renewdata.mAdvertiseInfo[i] = new AdvertiseInfo();
					renewdata.mAdvertiseInfo[i].FromBR(br);
				}
			}
			renewdata.mGrowHorseData = new GrowHorseData[renewdata.mGrowHorseDataLen];
			if(renewdata.mGrowHorseDataLen == 0 && bIsServer)
			{
				GrowHorseData packet = new GrowHorseData();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mGrowHorseDataLen; ++i)
				{
					renewdata.mGrowHorseData[i] = new GrowHorseData();
					renewdata.mGrowHorseData[i].FromBR(br);
				}
			}
			renewdata.mPassportInfo = new PassportInfo[renewdata.mPassportInfoLen];
			if(renewdata.mPassportInfoLen == 0 && bIsServer)
			{
				PassportInfo packet = new PassportInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mPassportInfoLen; ++i)
				{
					renewdata.mPassportInfo[i] = new PassportInfo();
					renewdata.mPassportInfo[i].FromBR(br);
				}
			}
			renewdata.mPassportItem = new PassportItem[renewdata.mPassportItemLen];
			if(renewdata.mPassportItemLen == 0 && bIsServer)
			{
				PassportItem packet = new PassportItem();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mPassportItemLen; ++i)
				{
					renewdata.mPassportItem[i] = new PassportItem();
					renewdata.mPassportItem[i].FromBR(br);
				}
			}
			renewdata.mPassportSchedule = new PassportSchedule[renewdata.mPassportScheduleLen];
			if(renewdata.mPassportScheduleLen == 0 && bIsServer)
			{
				PassportSchedule packet = new PassportSchedule();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mPassportScheduleLen; ++i)
				{
					renewdata.mPassportSchedule[i] = new PassportSchedule();
					renewdata.mPassportSchedule[i].FromBR(br);
				}
			}
			// After this block br sits past the last user passport record. No further field of
			// renewdata is touched here.
			renewdata.mUserPassportInfo = new UserPassportInfo[renewdata.mUserPassportInfoLen];
			if(renewdata.mUserPassportInfoLen == 0 && bIsServer)
			{
				UserPassportInfo packet = new UserPassportInfo();
				packet.FromBR(br);
			}
			else
			{
				for (int i = 0; i < renewdata.mUserPassportInfoLen; ++i)
				{
					renewdata.mUserPassportInfo[i] = new UserPassportInfo();
					renewdata.mUserPassportInfo[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills UpdateTrainingBoostRepPacket.mTrainingBoostData with one block. Its element type
		/// is also the thirteenth array in UserData.
		/// </summary>
		public static void BoostData_AppendData(UpdateTrainingBoostRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mTrainingBoostData = new TrainingBoostData[packet.mTrainingBoostDataLen];
			if(packet.mTrainingBoostDataLen == 0 && bIsServer)
			{
				TrainingBoostData boostpacket = new TrainingBoostData();
				boostpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mTrainingBoostDataLen; ++i)
				{
					packet.mTrainingBoostData[i] = new TrainingBoostData();
					packet.mTrainingBoostData[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Reads two arrays: friend records first, then received bravo records. If a caller's
		/// stream has them the other way round, both arrays are parsed from the wrong bytes.
		/// </summary>
		public static void FetchFriendData_AppendData(FetchFriendDataRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mFriendData = new FriendData[packet.mFriendDataLen];
			if(packet.mFriendDataLen == 0 && bIsServer)
			{
				FriendData friendpacket = new FriendData();
				friendpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mFriendDataLen; ++i)
				{
					packet.mFriendData[i] = new FriendData();
					packet.mFriendData[i].FromBR(br);
				}
			}
			// Bravo records follow the friend records directly, so this block starts wherever the
			// last FriendData read ended, or after the discarded friend record in server mode.
			packet.mRecvBravoData = new BravoData[packet.mRecvBravoDataLen];
			if(packet.mRecvBravoDataLen == 0 && bIsServer)
			{
				BravoData friendpacket = new BravoData();
				friendpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mRecvBravoDataLen; ++i)
				{
					packet.mRecvBravoData[i] = new BravoData();
					packet.mRecvBravoData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads nine arrays for the shop reply: shopping info, shopping menu, gatcha info, object
		/// menu, horse menu, bonus menu, then three kakuhen arrays. The first six appear in the
		/// same relative order as in UserData. Example on the client: counts 1,0,0,0,0,0,0,0,0 read
		/// exactly one ShoppingInfo and leave the other eight arrays empty.
		/// </summary>
		public static void FetchShopData_AppendData(FetchShopDataRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mShoppingInfo = new ShoppingInfo[packet.mShoppingInfoLen];
			if(packet.mShoppingInfoLen == 0 && bIsServer)
			{
				ShoppingInfo shoppingInfopacket = new ShoppingInfo();
				shoppingInfopacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mShoppingInfoLen; ++i)
				{
					packet.mShoppingInfo[i] = new ShoppingInfo();
					packet.mShoppingInfo[i].FromBR(br);
				}
			}
			packet.mShoppingMenu = new ShoppingMenu[packet.mShoppingMenuLen];
			if(packet.mShoppingMenuLen == 0 && bIsServer)
			{
				ShoppingMenu shoppingMenupacket = new ShoppingMenu();
				shoppingMenupacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mShoppingMenuLen; ++i)
				{
					packet.mShoppingMenu[i] = new ShoppingMenu();
					packet.mShoppingMenu[i].FromBR(br);
				}
			}
			packet.mGatchaInfo = new GatchaInfo[packet.mGatchaInfoLen];
			if(packet.mGatchaInfoLen == 0 && bIsServer)
			{
				GatchaInfo info = new GatchaInfo();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaInfoLen; ++i)
				{
					packet.mGatchaInfo[i] = new GatchaInfo();
					packet.mGatchaInfo[i].FromBR(br);
				}
			}
			packet.mGatchaObjMenu = new GatchaObjMenu[packet.mGatchaObjMenuLen];
			if(packet.mGatchaObjMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu info = new GatchaObjMenu();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaObjMenuLen; ++i)
				{
					packet.mGatchaObjMenu[i] = new GatchaObjMenu();
					packet.mGatchaObjMenu[i].FromBR(br);
				}
			}
			packet.mGatchaHorseMenu = new GatchaHorseMenu[packet.mGatchaHorseMenuLen];
			if(packet.mGatchaHorseMenuLen == 0 && bIsServer)
			{
				GatchaHorseMenu info = new GatchaHorseMenu();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaHorseMenuLen; ++i)
				{
					packet.mGatchaHorseMenu[i] = new GatchaHorseMenu();
					packet.mGatchaHorseMenu[i].FromBR(br);
				}
			}
			// The bonus menu again reuses GatchaObjMenu elements.
			packet.mGatchaOmakeMenu = new GatchaObjMenu[packet.mGatchaOmakeMenuLen];
			if(packet.mGatchaOmakeMenuLen == 0 && bIsServer)
			{
				GatchaObjMenu info = new GatchaObjMenu();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaOmakeMenuLen; ++i)
				{
					packet.mGatchaOmakeMenu[i] = new GatchaObjMenu();
					packet.mGatchaOmakeMenu[i].FromBR(br);
				}
			}

			// The last three blocks repeat, in the same order, the arrays that
			// Get_Kakuhen_Info_AppendData reads for its own packet type.
			packet.mGatchaKakuhenInfo = new GatchaKakuhenInfo[packet.mGatchaKakuhenInfoLen];
			if(packet.mGatchaKakuhenInfoLen == 0 && bIsServer)
			{
				GatchaKakuhenInfo info = new GatchaKakuhenInfo();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaKakuhenInfoLen; ++i)
				{
					packet.mGatchaKakuhenInfo[i] = new GatchaKakuhenInfo();
					packet.mGatchaKakuhenInfo[i].FromBR(br);
				}
			}
			packet.mKakuhenOmakeInfo = new KakuhenOmakeInfo[packet.mKakuhenOmakeInfoLen];
			if(packet.mKakuhenOmakeInfoLen == 0 && bIsServer)
			{
				KakuhenOmakeInfo info = new KakuhenOmakeInfo();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mKakuhenOmakeInfoLen; ++i)
				{
					packet.mKakuhenOmakeInfo[i] = new KakuhenOmakeInfo();
					packet.mKakuhenOmakeInfo[i].FromBR(br);
				}
			}
			packet.mUserKakuhenInfo = new UserKakuhenInfo[packet.mUserKakuhenInfoLen];
			if(packet.mUserKakuhenInfoLen == 0 && bIsServer)
			{
				UserKakuhenInfo info = new UserKakuhenInfo();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mUserKakuhenInfoLen; ++i)
				{
					packet.mUserKakuhenInfo[i] = new UserKakuhenInfo();
					packet.mUserKakuhenInfo[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills FetchPresentBoxRepPacket.mPresentBox with full PresentBox records.
		/// ReceivePresentAll_AppendData has a field of the same name that holds plain ulong values
		/// instead.
		/// </summary>
		public static void FetchPresentBox_AppendData(FetchPresentBoxRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mPresentBox = new PresentBox[packet.mPresentBoxLen];
			if(packet.mPresentBoxLen == 0 && bIsServer)
			{
				PresentBox presentBox = new PresentBox();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mPresentBoxLen; ++i)
				{
					packet.mPresentBox[i] = new PresentBox();
					packet.mPresentBox[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills mMatchInfo with MatchInfo records. FetchVsUsers_AppendData reads the same element
		/// type into a different packet.
		/// </summary>
		public static void FetchGhostMatchInfo_AppendData(FetchGhostMatchInfoRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mMatchInfo = new MatchInfo[packet.mMatchInfoLen];
			if(packet.mMatchInfoLen == 0 && bIsServer)
			{
				MatchInfo info = new MatchInfo();
				info.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mMatchInfoLen; ++i)
				{
					packet.mMatchInfo[i] = new MatchInfo();
					packet.mMatchInfo[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads four arrays in order: item horses, objects, present box values, horse data. Only
		/// the third is not built from FromBR records.
		/// </summary>
		public static void ReceivePresentAll_AppendData(ReceivePresentAllRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mItemHorse = new ItemHorseData[packet.mItemHorseLen];
			if(packet.mItemHorseLen == 0 && bIsServer)
			{
				ItemHorseData itemHorse = new ItemHorseData();
				itemHorse.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mItemHorseLen; ++i)
				{
					packet.mItemHorse[i] = new ItemHorseData();
					packet.mItemHorse[i].FromBR(br);
				}
			}
			packet.mObject = new ObjectData[packet.mObjectLen];
			if(packet.mObjectLen == 0 && bIsServer)
			{
				ObjectData objData= new ObjectData();
				objData.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mObjectLen; ++i)
				{
					packet.mObject[i] = new ObjectData();
					packet.mObject[i].FromBR(br);
				}
			}
			// mPresentBox holds plain 64-bit values read with BinaryReader.ReadUInt64, 8
			// little-endian bytes each. With mPresentBoxLen 3 this block consumes 24 bytes, and
			// the horse data after it starts right after them.
			packet.mPresentBox = new ulong[packet.mPresentBoxLen];
			if(packet.mPresentBoxLen == 0 && bIsServer)
			{
				// Server mode with a zero count: 8 bytes are read into a local that is then
				// dropped. This is the same one-element skip the object blocks perform.
				ulong itemHorse = 0;
				itemHorse = br.ReadUInt64();
			}
			else
			{
				for (int i = 0; i < packet.mPresentBoxLen; ++i)
				{
					// Each value is stored as read, with no conversion or checking.
					packet.mPresentBox[i] = br.ReadUInt64();
				}
			}
			// Horse data comes last in this packet, after the present box values.
			packet.mHorseData = new HorseData[packet.mHorseDataLen];
			if(packet.mHorseDataLen == 0 && bIsServer)
			{
				HorseData horseData = new HorseData();
				horseData.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mHorseDataLen; ++i)
				{
					packet.mHorseData[i] = new HorseData();
					packet.mHorseData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Same single-block pattern as FetchGhostMatchInfo_AppendData, over the same MatchInfo
		/// element type, but for FetchVsUsersRepPacket.
		/// </summary>
		public static void FetchVsUsers_AppendData(FetchVsUsersRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mMatchInfo = new MatchInfo[packet.mMatchInfoLen];
			if(packet.mMatchInfoLen == 0 && bIsServer)
			{
				MatchInfo visitingInfo = new MatchInfo();
				visitingInfo.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mMatchInfoLen; ++i)
				{
					packet.mMatchInfo[i] = new MatchInfo();
					packet.mMatchInfo[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills UpdateQuestDataRepPacket.mQuestData. The layout per element is whatever
		/// QuestData.FromBR reads, the same as in ProceedQuest_AppendData.
		/// </summary>
		public static void UpdateQuestData_AppendData(UpdateQuestDataRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mQuestData = new QuestData[packet.mQuestDataLen];
			if(packet.mQuestDataLen == 0 && bIsServer)
			{
				QuestData questpacket = new QuestData();
				questpacket.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mQuestDataLen; ++i)
				{
					packet.mQuestData[i] = new QuestData();
					packet.mQuestData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills mRacePrograms with RaceInformation records. The region directive only groups the
		/// body for editors and does not change behavior.
		/// </summary>
		public static void FetchRacePrograms_AppendData(FetchRaceProgramsRepPacket packet, BinaryReader br){
			#region Body
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mRacePrograms = new RaceInformation[packet.mRaceProgramsLen];
			if(packet.mRaceProgramsLen == 0 && bIsServer)
			{
				RaceInformation raceProgram = new RaceInformation();
				raceProgram.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mRaceProgramsLen; ++i)
				{
					packet.mRacePrograms[i] = new RaceInformation();
					packet.mRacePrograms[i].FromBR(br);
				}
			}
			#endregion
		}
		/// <summary>
		/// Fills BbsFetchRepPacket.mMsg with BBSMessage records, one FromBR call per count in
		/// mMsgLen.
		/// </summary>
		public static void BBSMessage_AppendData(BbsFetchRepPacket packet, BinaryReader br) {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mMsg = new BBSMessage[packet.mMsgLen];
			if(packet.mMsgLen == 0 && bIsServer)
			{
				BBSMessage message = new BBSMessage();
				message.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mMsgLen; ++i)
				{
					packet.mMsg[i] = new BBSMessage();
					packet.mMsg[i].FromBR(br);
				}
			}

		}
		/// <summary>
		/// Fills mOverAllRewardData with EventOverAllRewardData records using the shared zero-count
		/// rule.
		/// </summary>
		public static void EventOverAllRewardData_AppendData(GetEventOverAllInfoRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mOverAllRewardData = new EventOverAllRewardData[packet.mOverAllRewardDataLen];
			if (packet.mOverAllRewardDataLen == 0 && bIsServer) {
				EventOverAllRewardData prsnt = new EventOverAllRewardData();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mOverAllRewardDataLen; ++i) {
					packet.mOverAllRewardData[i] = new EventOverAllRewardData();
					packet.mOverAllRewardData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills specialCardRepPacket.mSpecialCardData. The packet type name starts in lower case,
		/// unlike most others here.
		/// </summary>
		public static void SpecialCardData_AppendData(specialCardRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mSpecialCardData = new SpecialCardData[packet.mSpecialCardDataLen];
			if (packet.mSpecialCardDataLen == 0 && bIsServer) {
				SpecialCardData prsnt = new SpecialCardData();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mSpecialCardDataLen; ++i) {
					packet.mSpecialCardData[i] = new SpecialCardData();
					packet.mSpecialCardData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetMissionInfoRepPacket.mMissionInfos with MissionInfo records.
		/// </summary>
		public static void MissionInfo_AppendData(GetMissionInfoRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mMissionInfos = new MissionInfo[packet.mMissionInfosLen];
			if (packet.mMissionInfosLen == 0 && bIsServer) {
				MissionInfo presentBox = new MissionInfo();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mMissionInfosLen; ++i) {
					packet.mMissionInfos[i] = new MissionInfo();
					packet.mMissionInfos[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills UserMissionStatusRepPacket with MissionInfoCore records, sized by
		/// mMissionInfoCoreLen.
		/// </summary>
		public static void MissionInfoCore_AppendData(UserMissionStatusRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();
			// The count field is mMissionInfoCoreLen but the array is mMissionStatus. The names
			// differ, so searching for one will not find the other.
			packet.mMissionStatus = new MissionInfoCore[packet.mMissionInfoCoreLen];
			if (packet.mMissionInfoCoreLen == 0 && bIsServer) {
				MissionInfoCore presentBox = new MissionInfoCore();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mMissionInfoCoreLen; ++i) {
					packet.mMissionStatus[i] = new MissionInfoCore();
					packet.mMissionStatus[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetDatamatchProgramRepPacket.mProgram with DMatchProgram records.
		/// </summary>
		public static void GetDatamatchProgram_AppendData(GetDatamatchProgramRepPacket packet,BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mProgram = new DMatchProgram[packet.mProgramLen];
			if(packet.mProgramLen == 0 && bIsServer)
			{
				DMatchProgram dmatchPrm = new DMatchProgram();
				dmatchPrm.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mProgramLen; ++i)
				{
					packet.mProgram[i] = new DMatchProgram();
					packet.mProgram[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads four arrays in order: decks, entry info, entry status, locked horses. A zero count
		/// on any of them in server mode still consumes one record of that type before the next
		/// block starts.
		/// </summary>
		public static void GetDatamatchDeck_AppendData(GetDatamatchDeckRepPacket packet,BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mDeck = new DMatchDeck[packet.mDeckLen];
			if(packet.mDeckLen == 0 && bIsServer)
			{
				DMatchDeck dmatchdeck = new DMatchDeck();
				dmatchdeck.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mDeckLen; ++i)
				{
					packet.mDeck[i] = new DMatchDeck();
					packet.mDeck[i].FromBR(br);
				}
			}

			// Entry records start right after the last deck record.
			packet.mEntryInfo = new DMatchEntry[packet.mEntryInfoLen];
			if(packet.mEntryInfoLen == 0 && bIsServer)
			{
				DMatchEntry dmatchentry = new DMatchEntry();
				dmatchentry.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mEntryInfoLen; ++i)
				{
					packet.mEntryInfo[i] = new DMatchEntry();
					packet.mEntryInfo[i].FromBR(br);
				}
			}

			// Entry status uses its own element type, DMatchEntryStatus, distinct from the
			// DMatchEntry records just read.
			packet.mEntryStatus = new DMatchEntryStatus[packet.mEntryStatusLen];
			if(packet.mEntryStatusLen == 0 && bIsServer)
			{
				DMatchEntryStatus dmatchentry = new DMatchEntryStatus();
				dmatchentry.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mEntryStatusLen; ++i)
				{
					packet.mEntryStatus[i] = new DMatchEntryStatus();
					packet.mEntryStatus[i].FromBR(br);
				}
			}

			// Despite the ID in its name, each element is a full DMatchLockedHorse record parsed
			// by its own FromBR, not a bare number read from br.
			packet.mLockedHorseID = new DMatchLockedHorse[packet.mLockedHorseIDLen];
			if(packet.mLockedHorseIDLen == 0 && bIsServer)
			{
				DMatchLockedHorse lockedhorse = new DMatchLockedHorse();
				lockedhorse.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mLockedHorseIDLen; ++i)
				{
					packet.mLockedHorseID[i] = new DMatchLockedHorse();
					packet.mLockedHorseID[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads two arrays, groups then rewards, for GetDatamatchSettingRepPacket.
		/// </summary>
		public static void GetDatamatchSetting_AppendData(GetDatamatchSettingRepPacket packet,BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mGroup = new DMatchGroup[packet.mGroupLen];
			if(packet.mGroupLen == 0 && bIsServer)
			{
				DMatchGroup dmatchGroup = new DMatchGroup();
				dmatchGroup.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGroupLen; ++i)
				{
					packet.mGroup[i] = new DMatchGroup();
					packet.mGroup[i].FromBR(br);
				}
			}

			// Reward records follow the last group record directly.
			packet.mReward = new DMatchReward[packet.mRewardLen];
			if(packet.mRewardLen == 0 && bIsServer)
			{
				DMatchReward dmatchGroup = new DMatchReward();
				dmatchGroup.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mRewardLen; ++i)
				{
					packet.mReward[i] = new DMatchReward();
					packet.mReward[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills mVsDataResult with VsDataResult records, one block.
		/// </summary>
		public static void FetchVsDataResult_AppendData(FetchVsDataResultRepPacket packet, BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mVsDataResult = new VsDataResult[packet.mVsDataResultLen];
			if(packet.mVsDataResultLen == 0 && bIsServer)
			{
				VsDataResult visitingInfo = new VsDataResult();
				visitingInfo.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mVsDataResultLen; ++i)
				{
					packet.mVsDataResult[i] = new VsDataResult();
					packet.mVsDataResult[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills mRegionRewardData with EventOverAllRegionRewardData records.
		/// </summary>
		public static void GetEventOverAllRegionPointData_AppendData(GetEventOverAllRegionPointRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			// Here the count field is EventOverAllRegionRewardDataLen, without the m prefix used
			// by the other length fields, while the array itself is mRegionRewardData.
			packet.mRegionRewardData = new EventOverAllRegionRewardData[packet.EventOverAllRegionRewardDataLen];
			if (packet.EventOverAllRegionRewardDataLen == 0 && bIsServer) {
				EventOverAllRegionRewardData prsnt = new EventOverAllRegionRewardData();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.EventOverAllRegionRewardDataLen; ++i) {
					packet.mRegionRewardData[i] = new EventOverAllRegionRewardData();
					packet.mRegionRewardData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetMixHorseReceipeRepPacket.mReceipe with MixHorseReceipe records.
		/// </summary>
		public static void MixHorseReceipe_AppendData(GetMixHorseReceipeRepPacket packet, BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mReceipe = new MixHorseReceipe[packet.mReceipeLen];
			if(packet.mReceipeLen == 0 && bIsServer)
			{
				MixHorseReceipe presentBox = new MixHorseReceipe();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mReceipeLen; ++i)
				{
					packet.mReceipe[i] = new MixHorseReceipe();
					packet.mReceipe[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills MixHorseRepPacket from mHorseIDLen.
		/// </summary>
		public static void MixHorse_AppendData(MixHorseRepPacket packet, BinaryReader br)
		{
			bool bIsServer = PacketBase.IsGenuinServer();
			// Although named as IDs, the elements are full ItemHorseData records, parsed the same
			// way as UserData.mItemHorse entries.
			packet.mHorseID = new ItemHorseData[packet.mHorseIDLen];
			if(packet.mHorseIDLen == 0 && bIsServer)
			{
				ItemHorseData presentBox = new ItemHorseData();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mHorseIDLen; ++i)
				{
					packet.mHorseID[i] = new ItemHorseData();
					packet.mHorseID[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetLoterieIDRepPacket.mLoterieID with LoterieID records parsed by their own
		/// FromBR.
		/// </summary>
		public static void GetLoterieID_AppendData(GetLoterieIDRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();
			packet.mLoterieID = new LoterieID[packet.mLoterieIDLen];
			if (packet.mLoterieIDLen == 0 && bIsServer) {
				LoterieID presentBox = new LoterieID();
				presentBox.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mLoterieIDLen; ++i) {
					packet.mLoterieID[i] = new LoterieID();
					packet.mLoterieID[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills arousal_cardRepPacket.mArousalCardData with ArousalCardData records.
		/// </summary>
		public static void arousal_card_AppendData(arousal_cardRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mArousalCardData = new ArousalCardData[packet.mArousalCardDataLen];
			if (packet.mArousalCardDataLen == 0 && bIsServer) {
				ArousalCardData prsnt = new ArousalCardData();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mArousalCardDataLen; ++i) {
					packet.mArousalCardData[i] = new ArousalCardData();
					packet.mArousalCardData[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills mEPBonus with EventBonusConfig records. The field name and the element type name
		/// differ.
		/// </summary>
		public static void GetEPBonusInfo_AppendData(GetEPBonusInfoRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mEPBonus = new EventBonusConfig[packet.mEPBonusLen];
			if (packet.mEPBonusLen == 0 && bIsServer) {
				EventBonusConfig prsnt = new EventBonusConfig();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mEPBonusLen; ++i) {
					packet.mEPBonus[i] = new EventBonusConfig();
					packet.mEPBonus[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetUserPassportRepPacket.mUserPassportInfo. The element type is the same as the
		/// last array in UserData and RenewData, so all three read identical records.
		/// </summary>
		public static void GetUserPassport_AppendData(GetUserPassportRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mUserPassportInfo = new UserPassportInfo[packet.mUserPassportInfoLen];
			if (packet.mUserPassportInfoLen == 0 && bIsServer) {
				UserPassportInfo prsnt = new UserPassportInfo();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mUserPassportInfoLen; ++i) {
					packet.mUserPassportInfo[i] = new UserPassportInfo();
					packet.mUserPassportInfo[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetYellHistoryRepPacket.mUserYell with DMatchUserYell records.
		/// </summary>
		public static void GetYellHistory_AppendData(GetYellHistoryRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mUserYell = new DMatchUserYell[packet.mUserYellLen];
			if (packet.mUserYellLen == 0 && bIsServer) {
				DMatchUserYell protPtr = new DMatchUserYell();
				protPtr.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mUserYellLen; ++i) {
					packet.mUserYell[i] = new DMatchUserYell();
					packet.mUserYell[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Fills GetDatamatchYellRepPacket.mYell with DMatchYell records, a different element type
		/// from the yell history above.
		/// </summary>
		public static void GetDatamatchYell_AppendData(GetDatamatchYellRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mYell = new DMatchYell[packet.mYellLen];
			if (packet.mYellLen == 0 && bIsServer) {
				DMatchYell protPtr = new DMatchYell();
				protPtr.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mYellLen; ++i) {
					packet.mYell[i] = new DMatchYell();
					packet.mYell[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads two arrays, settings then targets. The target block starts wherever the last
		/// SpecialGiftSetting read ended.
		/// </summary>
		public static void GetSpecialGiftSetting_AppendData(GetSpecialGiftSettingRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mSetting = new SpecialGiftSetting[packet.mSettingLen];
			if (packet.mSettingLen == 0 && bIsServer) {
				SpecialGiftSetting prsnt = new SpecialGiftSetting();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mSettingLen; ++i) {
					packet.mSetting[i] = new SpecialGiftSetting();
					packet.mSetting[i].FromBR(br);
				}
			}
			// In server mode a zero mTargetLen still consumes one SpecialGiftTarget record. This
			// matters only if the caller reads more from br after this method.
			packet.mTarget = new SpecialGiftTarget[packet.mTargetLen];
			if (packet.mTargetLen == 0 && bIsServer) {
				SpecialGiftTarget protPtr = new SpecialGiftTarget();
				protPtr.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mTargetLen; ++i) {
					packet.mTarget[i] = new SpecialGiftTarget();
					packet.mTarget[i].FromBR(br);
				}
			}
		}
		/// <summary>
		/// Reads the three kakuhen arrays in the same order as the tail of
		/// FetchShopData_AppendData: gatcha kakuhen info, bonus info, user info.
		/// </summary>
		public static void Get_Kakuhen_Info_AppendData(Get_Kakuhen_InfoRepPacket packet,BinaryReader br)  {
			bool bIsServer = PacketBase.IsGenuinServer();			
			packet.mGatchaKakuhenInfo = new GatchaKakuhenInfo[packet.mGatchaKakuhenInfoLen];
			if (packet.mGatchaKakuhenInfoLen == 0 && bIsServer) {
				GatchaKakuhenInfo prsnt = new GatchaKakuhenInfo();
				prsnt.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mGatchaKakuhenInfoLen; ++i) {
					packet.mGatchaKakuhenInfo[i] = new GatchaKakuhenInfo();
					packet.mGatchaKakuhenInfo[i].FromBR(br);
				}
			}
			packet.mKakuhenOmakeInfo = new KakuhenOmakeInfo[packet.mKakuhenOmakeInfoLen];
			if (packet.mKakuhenOmakeInfoLen == 0 && bIsServer) {
				KakuhenOmakeInfo protPtr = new KakuhenOmakeInfo();
				protPtr.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mKakuhenOmakeInfoLen; ++i) {
					packet.mKakuhenOmakeInfo[i] = new KakuhenOmakeInfo();
					packet.mKakuhenOmakeInfo[i].FromBR(br);
				}
			}
			packet.mUserKakuhenInfo = new UserKakuhenInfo[packet.mUserKakuhenInfoLen];
			if (packet.mUserKakuhenInfoLen == 0 && bIsServer) {
				UserKakuhenInfo protPtr = new UserKakuhenInfo();
				protPtr.FromBR(br);
			}
			else
			{
				for (int i = 0; i < packet.mUserKakuhenInfoLen; ++i) {
					packet.mUserKakuhenInfo[i] = new UserKakuhenInfo();
					packet.mUserKakuhenInfo[i].FromBR(br);
				}
			}
		}
	}
}
