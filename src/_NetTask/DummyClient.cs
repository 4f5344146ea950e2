/*
 * Turns each server reply packet into state that a caller can poll: the last reply received and
 * whether its result code meant success. Every PacketTrigger override follows the same path. It
 * stores the packet in mReply, then casts mServerResult.reply_code to int. A value of 1 or more
 * sets mResponse to true, and anything lower goes to OnResultError, which maps the code onto the
 * inherited mError field. The user-data and renew replies also copy the packet's new access token
 * into TaskBase.AccessToken on success. Callers read GetResponse and GetResult after a reply has
 * been delivered, and nothing in this class sets either field back between requests.
 */
using UnityEngine;

namespace _NetTask
{
	/// <summary>
	/// Client that keeps only the latest reply and a success flag, with no per-request bookkeeping.
	/// One instance therefore suits one request at a time: a second reply simply replaces mReply,
	/// and a success flag already set by an earlier reply stays set.
	/// </summary>
	public class DummyClient : ClientPlug
	{	
		/// <summary>
		/// Success flag. It starts false and only the success branch of a handler writes it, always
		/// with true. A failed reply leaves it as it was, so after one good reply it reads true for
		/// the rest of this object's life as far as this class goes.
		/// </summary>
		private bool mResponse;
		/// <summary>
		/// Latest reply packet of any type, stored before its result code is checked. It is null
		/// until the first handler runs, and it holds failed replies as well as good ones.
		/// </summary>
		private PacketBase mReply;
		
		/// <summary>
		/// Host and port go straight to ClientPlug, and no other setup runs. The two fields start
		/// at their defaults, false and null, so GetResponse is false and GetResult is null until a
		/// handler runs.
		/// </summary>
		public DummyClient(string host, int port) : base(host, port)
		{ }
		

		/// <summary>
		/// Translates a server result code into the base class's NETWORK_ERROR value by writing
		/// mError. It returns nothing and touches neither mResponse nor mReply, so callers see a
		/// failure through mError together with an unchanged mResponse. Every handler's failure
		/// branch calls it, once per reply.
		/// </summary>
		private void OnResultError(SERVER_RESULT result)
		{	switch(result)
			{
	     	// Each listed server code has its own NETWORK_ERROR member, so a caller can tell a
	     	// version problem, a bad token, a busy server, a ban, maintenance and the rest apart
	     	// by reading mError.
	     	case SERVER_RESULT.SERVER_ERROR_VERSION_INVALID:
				mError = ClientPlug.NETWORK_ERROR.VERSION_INVALID;
				break;
			case SERVER_RESULT.SERVER_ERROR_ACCESS_TOKEN_INVALID:
				mError = ClientPlug.NETWORK_ERROR.TOKEN_INVALID;
				break;
			case SERVER_RESULT.SERVER_ERROR_SERVER_TOOBUSY:
				mError = ClientPlug.NETWORK_ERROR.SERVER_TOOBUSY;
				break;
			case SERVER_RESULT.SERVER_ERROR_ACCOUNT_BANNED:
				mError = ClientPlug.NETWORK_ERROR.ACCOUNT_BANNED;
				break;
			case SERVER_RESULT.SERVER_ERROR_SERVER_MAINTENANCE:
				mError = ClientPlug.NETWORK_ERROR.SERVER_MAINTENANCE;
				break;
			// The server's time-out result is reported under the CONN_TIMEOUT name rather than a
			// separate server-side member.
			case SERVER_RESULT.SERVER_ERROR_TIME_OUT:
				mError = ClientPlug.NETWORK_ERROR.CONN_TIMEOUT;
				break;
			case SERVER_RESULT.SERVER_ERROR_DEVICE_NOT_SUPPORTED:
				mError = ClientPlug.NETWORK_ERROR.DEVICE_NOT_SUPPORTED;
				break;
			case SERVER_RESULT.SERVER_ERROR_INVALID_PLATFORM:
				mError = ClientPlug.NETWORK_ERROR.INVALID_PLATFORM;
				break;
			// Any code not listed above, including enum values added later, falls here. That means
			// a new failure code from the server surfaces as SERVER_FATAL until a case is added
			// for it.
			default:
				mError = ClientPlug.NETWORK_ERROR.SERVER_FATAL;
				break;
			}
		}
		
		/// <summary>
		/// Reports only whether some reply so far has had a code of 1 or more. It says nothing
		/// about which reply that was, so a caller that sends several requests on one instance
		/// needs to check GetResult too.
		/// </summary>
		public bool GetResponse()
		{ 	return mResponse; 
		}

		//BEGIN_PACKET_TRIGGER
		public override void PacketTrigger(CreateUserIDRepPacket packet){
			// The packet is kept before the check, so a caller can still inspect a failed reply
			// through GetResult, for example to read fields the server filled in alongside an
			// error code.
			mReply = packet;
			// Success test shared by every handler. The enum is cast to int and compared against
			// 1: codes 1, 2 or higher all count as success, while 0 and any negative value go to
			// the error branch. Different success codes are not told apart here.
			if(1 <= (int)packet.mServerResult.reply_code){
				// Only this branch ever writes mResponse. The error branch leaves it as it was, so
				// a failure after an earlier success still reads true from GetResponse.
				mResponse = true;
			}
			else{
			    // On failure only mError changes, through OnResultError. mReply has already been
			    // set above.
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_user_id
		public override void PacketTrigger(GetUserIDRepPacket packet){
			// The ID fetch reply goes through the same store-then-test sequence as the creation
			// reply above. Any ID data the packet carries is left on it for the caller to read
			// through GetResult.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//create_horse
		public override void PacketTrigger(CreateHorseRepPacket packet){
			// The stored reference is the packet object itself, so whatever the caller reads later
			// comes straight from the object that was passed in.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//naming_horse
		public override void PacketTrigger(NameHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//facility_construction
		public override void PacketTrigger(FacilityConstructionRepPacket packet){
			// Like most handlers, this one reads only mServerResult from its packet. Every other
			// field stays untouched for the caller.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_user_data
		public override void PacketTrigger(GetUserDataRepPacket packet){
			// One of only two handlers that do more than set the two fields. Besides the usual
			// store and test, it updates the shared access token.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				// The flag is set before the token is copied. The token copy runs only on success,
				// so an error reply leaves TaskBase.AccessToken unchanged.
				mResponse = true;
			      // Writes through the type name, so the token is shared state outside this
			      // instance. Later requests built through TaskBase can pick up the value that the
			      // server returned in mNewAccessToken.
			      _NetTask.TaskBase.AccessToken = packet.mNewAccessToken;
			}
			else{{
			    // The doubled braces only wrap the call in an extra block, so this error path
			    // behaves like the single-brace branches in the other handlers.
			    OnResultError(packet.mServerResult.reply_code);
			 }}
		}

		//shopping_buy
		public override void PacketTrigger(ShoppingBuyRepPacket packet){
			// A purchase reply with a failing code still ends up in mReply. Reading GetResponse
			// alone is therefore the way to know whether to trust the purchase data in it.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//horse_training
		public override void PacketTrigger(HorseTrainingRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_breeding_horse
		public override void PacketTrigger(FetchBreedingHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_race_init_data
		public override void PacketTrigger(FetchRaceInitDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//send_race_data
		public override void PacketTrigger(SendRaceResultRepPacket packet){
			// Race result submission has the same rule: a code of 1 or more means success, and
			// anything lower writes mError without touching mResponse.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//move_facility
		public override void PacketTrigger(MoveFacilityRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_race_programs
		public override void PacketTrigger(FetchRaceProgramsRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//cutoff_horse
		public override void PacketTrigger(RetireHorseRepPacket packet){
			// The handler's type name and its label comment use different words. The override is
			// picked by the packet type, RetireHorseRepPacket, not by the comment.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_message_headers
		public override void PacketTrigger(GetMessageHeadersRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_message_body
		public override void PacketTrigger(GetMessageBodyRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//send_message
		public override void PacketTrigger(SendMessageRepPacket packet){
			// Message sending keeps the latest packet only. If two send replies arrive, GetResult
			// returns the second one.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//remove_message
		public override void PacketTrigger(RemoveMessageRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//delete_friend
		public override void PacketTrigger(DeleteFriendRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//reply_to_request
		public override void PacketTrigger(ReplyToRequestRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//feed_process
		public override void PacketTrigger(FeedRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//race_review
		public override void PacketTrigger(RaceReviewRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//gacha
		public override void PacketTrigger(DrawGatchaRepPacket packet){
			// The draw result is stored before the check. Callers reading the drawn items should
			// check GetResponse first, because an error reply is stored the same way.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//recover_ap
		public override void PacketTrigger(RecoverAPRepPacket packet){
			// Same test as the rest: for example, a reply_code whose int value is 1 takes the
			// success branch, and one whose value is 0 goes to OnResultError.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//training_booster
		public override void PacketTrigger(TrainingBoostRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//breeding_booster
		public override void PacketTrigger(BreedingBoostRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_net_race_param
		public override void PacketTrigger(FetchNetRaceParamRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_net_race_init_data
		public override void PacketTrigger(FetchNetRaceInitDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_visiting_data
		public override void PacketTrigger(FetchVisitingDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//remove_facility
		public override void PacketTrigger(RemoveFacilityRepPacket packet){
			// Facility removal keeps no separate state. Only mReply and, depending on the code,
			// mResponse or mError change.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_race_review_param
		public override void PacketTrigger(FetchRaceReviewParamRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_feed_Param
		public override void PacketTrigger(FetchFeedParamRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_communication_param
		public override void PacketTrigger(FetchCommunicationParamRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//complete_communication
		public override void PacketTrigger(HorseCommunicationRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//proceed_quest
		public override void PacketTrigger(ProceedQuestRepPacket packet){
			// For quest replies the comparison runs on the int cast of reply_code, so the outcome
			// depends only on the numeric value the server sent, whatever its enum name.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //send_helping_hand
		public override void PacketTrigger(SendHelpingHandRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //receive_helping_hand
		public override void PacketTrigger(ReceiveHelpingHandRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //update_user_config
		public override void PacketTrigger(UpdateUserConfigRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //use_item
		public override void PacketTrigger(UseItemRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //place_decoration
		public override void PacketTrigger(PlaceDecorationRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

	        //reset_password
		public override void PacketTrigger(ResetPasswordRepPacket packet){
			// Password reset goes through the same mapping. A rejected token, for instance,
			// surfaces as TOKEN_INVALID in mError if the server sends that specific code.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_achievement
		public override void PacketTrigger(AchievementRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}
		
		//send_log
		public override void PacketTrigger(LogRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_update_info
		public override void PacketTrigger(FetchUpdateInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//receive_campaign_reward
		public override void PacketTrigger(ReceiveCampaignRewardRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//search_user
		public override void PacketTrigger(SearchUserRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_iap_id
		public override void PacketTrigger(FetchIapIDRepPacket packet){
			// A purchase-ID fetch that fails leaves mResponse as it was. A caller reusing this
			// instance after a successful request would still see true.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//verify_iap_reciept
		public override void PacketTrigger(VerifyIapRecieptRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//sell_item
		public override void PacketTrigger(SellItemRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//operation
		public override void PacketTrigger(OperationRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//renew_user_data
		public override void PacketTrigger(RenewUserDataRepPacket packet){
			// The second of the two handlers that update the shared token. The steps match the
			// user-data handler above.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				// The flag is set first, then the token is copied. Both happen only when the code
				// is 1 or more.
				mResponse = true;
			      // Replaces the shared token with the one from this reply. An error reply skips
			      // the assignment and leaves the current token in place.
			      _NetTask.TaskBase.AccessToken = packet.mNewAccessToken;
			}
			else{
			    // Errors here do not clear or change TaskBase.AccessToken. Only mError is written.
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//tweet_reward
		public override void PacketTrigger(TweetRewardRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//send_bravo
		public override void PacketTrigger(SendBravoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//update_training_boost
		public override void PacketTrigger(UpdateTrainingBoostRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//update_game_point
		public override void PacketTrigger(UpdateGamePointRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_friend_data
		public override void PacketTrigger(FetchFriendDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_shop_data
		public override void PacketTrigger(FetchShopDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//receive_present
		public override void PacketTrigger(ReceivePresentRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_present_box
		public override void PacketTrigger(FetchPresentBoxRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//verify_iab
		public override void PacketTrigger(VerifyIABRepPacket packet){
			// Verification replies are stored and tested like any other. This class applies no
			// checks specific to verification beyond the result code.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_replay_data
		public override void PacketTrigger(FetchReplayDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_ghost_match_info
		public override void PacketTrigger(FetchGhostMatchInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//receive_present_all
		public override void PacketTrigger(ReceivePresentAllRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//horse_grow
		public override void PacketTrigger(HorseGrowRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//horse_grow_complete
		public override void PacketTrigger(HorseGrowCompleteRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//set_nick_name
		public override void PacketTrigger(SetNickNameRepPacket packet){
			// Nickname replies follow the shared pattern. OnResultError maps any failing code the
			// same way regardless of which request produced it.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//set_horse_mask
		public override void PacketTrigger(SetHorseMaskRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//horse_grow_cancel
		public override void PacketTrigger(HorseGrowCancelRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//valid_race_record
		public override void PacketTrigger(ValidRaceRecordRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//consume_ap
		public override void PacketTrigger(ConsumeAPRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_viewed_users
		public override void PacketTrigger(FetchVsUsersRepPacket packet){
			// The label comment and the type name differ here too. The override is bound to
			// FetchVsUsersRepPacket.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//update_dairy_quest_data
		public override void PacketTrigger(UpdateQuestDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//entry_ghost_mode
		public override void PacketTrigger(EntryWRRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_wr_entry_race_data
		public override void PacketTrigger(FetchWREntryRaceDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_wr_result
		public override void PacketTrigger(FetchWRResultRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//hasten_growth
		public override void PacketTrigger(HastenGrowthRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//horse_memo
		public override void PacketTrigger(HorseMemoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//register_deviceID
		public override void PacketTrigger(RegisterDeviceIDRepPacket packet){
			// Device registration changes nothing beyond the two shared fields. It reads no device
			// data from the reply here.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//set_horse_bandage
		public override void PacketTrigger(SetHorseBandageRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//set_horse_shadow_roll
		public override void PacketTrigger(SetHorseShadowRollRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//club_management
		public override void PacketTrigger(ClubManagementRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_pedigree_data
		public override void PacketTrigger(FetchPedigreeDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//change_user_id
		public override void PacketTrigger(ChangeUserIDRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//start_mini_game
		public override void PacketTrigger(StartMiniGameRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//end_mini_game
		public override void PacketTrigger(EndMiniGameRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//set_horse_farm_id
		public override void PacketTrigger(SetHorseFarmIDRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//cvc_entry
		public override void PacketTrigger(CvCEntryRepPacket packet){
			// Entry and matching replies, here and in the next handler, each replace mReply in
			// turn. If both arrive before the caller polls, only the later one can be read.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//cvc_matching
		public override void PacketTrigger(CvCMatchingRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_club_data
		public override void PacketTrigger(FetchClubDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_join_req_users
		public override void PacketTrigger(FetchJoinReqUsersRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//search_club
		public override void PacketTrigger(SearchClubRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_cvc_result
		public override void PacketTrigger(FetchCvcResultRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//bbs_post
		public override void PacketTrigger(BbsPostRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_bbs
		public override void PacketTrigger(BbsFetchRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_master_league_info
		public override void PacketTrigger(FetchMasterLeagueInfoRepPacket packet){
			// League info follows the same rule: keep the packet, then choose the success or error
			// branch on the int value of reply_code.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_league_reward_received_info
		public override void 
        PacketTrigger(FetchLeagueRewardReceivedInfoRepPacket packet){
			// The signature is split over two lines, but the body matches the other handlers step
			// for step.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_game_config
		public override void PacketTrigger(GameConfigRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//use_item_for_horse
		public override void PacketTrigger(UseItemForHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_mission_info
		public override void PacketTrigger(GetMissionInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//receive_mission_reward
		public override void PacketTrigger(ReceiveMissionRewardRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//user_mission_status
		public override void PacketTrigger(UserMissionStatusRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_event_over_all_point
		public override void PacketTrigger(GetEventOverAllPointRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_eventOverAll_info
		public override void PacketTrigger(GetEventOverAllInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//check_purchase_limit
		public override void PacketTrigger(CheckPurchaseLimitRepPacket packet){
			// A purchase-limit check that fails sets mError only. The limit data, if any, stays on
			// the packet in mReply.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_Cvc_race_data
		public override void PacketTrigger(CvcRaceDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//send_Cvc_race_result
		public override void PacketTrigger(CvcRaceResultRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//special_card
		public override void PacketTrigger(specialCardRepPacket packet){
			// Packet type names with a leading lower-case letter, like this one, are handled no
			// differently. Only the result code is read.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//at_video_check
		public override void PacketTrigger(ReceiveAtvideoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//update_user_triger
		public override void PacketTrigger(systemFlagRepPacket packet){
			// The label comment and the type name differ. The override is bound to
			// systemFlagRepPacket.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_vs_data_result
		public override void PacketTrigger(FetchVsDataResultRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_replay_vs_data
		public override void PacketTrigger(FetchReplayVsDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_point
		public override void PacketTrigger(GetDatamatchPointRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_program
		public override void PacketTrigger(GetDatamatchProgramRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_deck
		public override void PacketTrigger(GetDatamatchDeckRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//regist_datamatch_deck
		public override void PacketTrigger(RegistDatamatchDeckRepPacket packet){
			// Deck registration keeps the standard order of steps: store, compare with 1, then set
			// the flag or map the error.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//entry_datamatch
		public override void PacketTrigger(EntryDatamatchRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_setting
		public override void PacketTrigger(GetDatamatchSettingRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_horse_data
		public override void PacketTrigger(GetDatamatchHorseDataRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_horse_warehouse
		public override void PacketTrigger(FetchHorseWarehouseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//sell_horse
		public override void PacketTrigger(SellHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_reward_fix
		public override void PacketTrigger(GetRewardFixRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//tutorial_info
		public override void PacketTrigger(TutorialInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//tutorial_commit
		public override void PacketTrigger(TutorialCommitRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//entrystatus
		public override void PacketTrigger(EntrystatusRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_event_over_all_region_point
		public override void PacketTrigger(
        GetEventOverAllRegionPointRepPacket packet)
		{
			// The signature is split across lines. The handler body is the usual store-then-test
			// sequence.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//reset_datamatch_deck
		public override void PacketTrigger(ResetDatamatchDeckRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_mix_horse_receipe
		public override void PacketTrigger(GetMixHorseReceipeRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//mix_horse
		public override void PacketTrigger(MixHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_pending_object
		public override void PacketTrigger(GetPendingObjectRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//receive_pending_object
		public override void PacketTrigger(ReceivePendingObjectRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_loterie_id
		public override void PacketTrigger(GetLoterieIDRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//arousal_card
		public override void PacketTrigger(arousal_cardRepPacket packet){
			// The packet type name uses underscores, unlike most. The body is identical to the
			// other handlers.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_epbonus_info
		public override void PacketTrigger(GetEPBonusInfoRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_user_game_point
		public override void PacketTrigger(GetUserGamePointRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_user_passport
		public override void PacketTrigger(GetUserPassportRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//purchase_passport
		public override void PacketTrigger(PurchasePassportRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_yell_history
		public override void PacketTrigger(GetYellHistoryRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//fetch_vs_yelled_race_result
		public override void PacketTrigger(FetchYelledRaceResultRepPacket packet)
		{
			// The opening brace is on its own line here, with no effect on behaviour. The same
			// shared success test applies.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//yell_datamatch_horse
		public override void PacketTrigger(YellDatamatchHorseRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_datamatch_yell
		public override void PacketTrigger(GetDatamatchYellRepPacket packet){
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_special_gift_setting
		public override void PacketTrigger(GetSpecialGiftSettingRepPacket packet)
		{
			// Gift setting replies take the same path. A code that OnResultError does not list
			// becomes SERVER_FATAL.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//get_kakuhen_info
		public override void PacketTrigger(Get_Kakuhen_InfoRepPacket packet){
			// This is the last handler before GetResult, which returns mReply exactly as the most
			// recent handler stored it, or null if none has run.
			mReply = packet;
			if(1 <= (int)packet.mServerResult.reply_code){
				mResponse = true;
			}
			else{
			    // As in every handler, failure writes mError and leaves mResponse and the stored
			    // packet for the caller to inspect.
			    OnResultError(packet.mServerResult.reply_code);
			} 
		}

		//END_PACKET_TRIGGER
		
		
		public PacketBase GetResult()
		{ 	return mReply;
		}
	}
}
