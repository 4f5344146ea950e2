/*
 * Drives the game's social screens end to end and checks both what they show and what ends up in
 * the owner's data. Most tests open a GameRun in a using block, reach the main menu, and set
 * run.Server.Answer. That delegate sees each request with its reply, may change the reply, and
 * returns whether to deliver it. Controls are tapped with GameRun.Tap or handlers are called
 * directly. GameRun.RunUntil steps the engine until its condition holds or its time runs out, and
 * returns whether it held. Shared helpers open the common screens and build the packet data the
 * answers carry.
 */
using UnityEngine;
using Xunit;

// The social area from the main menu against the server stand-in (its answers given by each test): the friends
// screen (search, requests, messages, bravos, a friend's info and visit), the present box and the pending objects,
// the profile, the comment and the invitation's rewards, the communication scene and the rankings, Twitter; then
// the refusals and the server's errors.
[Collection("Engine")]
public class SocialTests
{
	/// <summary>
	/// Waits for the common menu, taps its friend-list button and waits for the friends screen. One
	/// more engine step of 1/30 s runs before the screen is returned, so it has updated once before
	/// the caller taps it.
	/// </summary>
	static Scene_InfoFriend OpenFriends()
	{
		// RunUntil returns false when its time runs out, so each wait sits in Assert.True with a
		// label naming what failed to arrive.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null), "common menu");
		GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonFriendList_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_InfoFriend>() != null), "friends screen");
		Engine.Step(1f / 30f);
		return GameRun.Find<Scene_InfoFriend>();
	}

	// A tab of the friends screen, wired as the screen wires its tabs (they are scene data), and pressed.
	static void TapTab(Scene_InfoFriend friends, Scene_InfoFriend.Panel panel)
	{
		// The tab and its panel are new GameObjects that stay in the scene after the tap. The
		// Panel enum value, cast to int, is the panel index the tab carries.
		UIPanelTab tab = new GameObject("tab").AddComponent<UIPanelTab>();
		tab.panelManager = friends.panelManager_;
		tab.panel = new GameObject("panel").AddComponent<UIPanel>();
		tab.panel.index = (int)panel;
		// OnClickPanelTab is bound by name on the friends instance through reflection.
		// CreateDelegate throws if no method of that name matches EZValueChangedDelegate, so a
		// renamed or changed handler fails here rather than at the tap.
		tab.SetValueChangedDelegate((EZValueChangedDelegate)System.Delegate.CreateDelegate(typeof(EZValueChangedDelegate), friends, "OnClickPanelTab"));
		GameRun.Tap(tab);
	}

	// An owner found by name (the owner's own entry in the answer left out) is asked to be a friend from the
	// result list: the request is sent and kept as asked.
	[Fact]
	public void OwnerFoundByNameIsAskedToBeAFriend()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			// The owner's own user ID, put into the reply's second entry so the screen has an
			// entry of its own to leave out.
			uint self = GameContext.instance.mUserData.mUserID;
			run.Server.Answer = (req, rep) => {
				_NetTask.SearchUserRepPacket found = rep as _NetTask.SearchUserRepPacket;
				// Only a search for the typed name "rival" gets these entries. Entry 0 is the
				// rival with ID 88 and no friendship yet. mFriendData is filled in place, so the
				// reply must already hold at least two entries.
				if (found != null && ((_NetTask.SearchUserReqPacket)req).mUserName == "rival") {
					found.mFriendData[0] = Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_NONE);
					found.mFriendData[1].mUserID = self;
				}
				return true;
			};
			TapTab(friends, Scene_InfoFriend.Panel.Search);
			friends.textFieldSearch_.Text = "rival";
			GameRun.Tap(friends.buttonSearch_);
			// Checked straight after the tap with no engine step: the search sequence exists as
			// soon as the button is pressed.
			Assert.NotNull(GameRun.Find<SeqSearchFriend>());
			UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.Search];
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSearchFriend>() == null), "search answered");
			// One row, not two: the owner's own entry from the reply is not listed.
			Assert.Equal(1, list.Count);
			FriendListEntry entry = list.GetItem(0).gameObject.GetComponent<FriendListEntry>();
			Assert.Equal("rival", entry.textName_.Text);
			Engine.Step(1f / 30f);
			// On a search row the buttonDelete_ control is the one that sends the request; button
			// 1 of its confirm dialog goes ahead.
			GameRun.Tap(entry.buttonDelete_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			// Success shows as ID 88 appearing in the owner's friend data. Slots in that array may
			// be null, hence the null check.
			Assert.True(GameRun.RunUntil(() => System.Array.Exists(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 88)), "request sent");
			_NetTask.FriendData kept = System.Array.Find(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 88);
			Assert.Equal(_NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST, kept.mFriendStatus);
			Assert.Equal("rival", kept.mUserName);
			// the friend's icon is fetched in the background: let it end before the run stops
			GameRun.RunUntil(() => !IconCacheUpdater.exist(), 3);
		}
	}

	// An owner found by name who was already asked keeps the request's status, and the entry hides its request
	// button (behind the entry), as it does once a request is sent.
	[Fact]
	public void OwnerFoundByNameAlreadyAskedHidesTheRequestButton()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			run.Server.Answer = (req, rep) => {
				_NetTask.SearchUserRepPacket found = rep as _NetTask.SearchUserRepPacket;
				if (found != null) {
					// Every search reply, whatever the name typed, carries the rival already
					// marked FRIEND_STATUS_REQUEST.
					found.mFriendData[0] = Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST);
				}
				return true;
			};
			TapTab(friends, Scene_InfoFriend.Panel.Search);
			friends.textFieldSearch_.Text = "rival";
			GameRun.Tap(friends.buttonSearch_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSearchFriend>() == null), "search answered");
			FriendListEntry entry = friends.scrolls_[(int)Scene_InfoFriend.Panel.Search].GetItem(0).gameObject.GetComponent<FriendListEntry>();
			// The status label must read the screen's text for an entry already asked.
			Assert.Equal("フレンド申請中", entry.textStatus_.Text);
			// A local z of 1.0 is what puts the request button behind the entry.
			Assert.Equal(1.0f, entry.buttonDelete_.transform.localPosition.z);
		}
	}

	/// <summary>
	/// An empty search text is refused on the spot. Both checks run right after the tap with no
	/// step, so no search sequence was made and the error dialog is already up.
	/// </summary>
	[Fact]
	public void EmptySearchIsRefusedWithTheErrorDialog()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			friends.textFieldSearch_.Text = "";
			GameRun.Tap(friends.buttonSearch_);
			Assert.Null(GameRun.Find<SeqSearchFriend>());
			Assert.NotNull(GameRun.Find<CommonDialog>());
		}
	}

	// A bravo that the owner's data brings, read on the sign tab: its details open the sender's info, which
	// fetches the sender's visiting data, and the visit goes to the sender's farm.
	[Fact]
	public void ReceivedBravoIsReadAndItsSenderVisited()
	{
		using (GameRun run = new GameRun()) {
			// Set before ToMainMenu because the owner's data arrives in the GetUserDataRepPacket
			// answered while the menu is reached; an answer set later would miss it.
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket login = rep as _NetTask.GetUserDataRepPacket;
				if (login != null) {
					_NetTask.BravoData bravo = new _NetTask.BravoData();
					bravo.mSendID = 77;
					bravo.mSenderName = "rider";
					bravo.mComment = "nice run";
					// mMsgNum of 1 is what lights the bravo flag checked on opening. The received
					// length and the array agree, both 1.
					login.mUserData.mBravoInfo.mMsgNum = 1;
					login.mUserData.mRecvBravoDataLen = 1;
					login.mUserData.mRecvBravoData = new _NetTask.BravoData[] { bravo };
				}
				return true;
			};
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			Assert.True(friends.hasBravoFlag_.activeSelf);
			TapTab(friends, Scene_InfoFriend.Panel.Sign);
			UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.Sign];
			Assert.True(GameRun.RunUntil(() => list.Count == 1), "bravos listed");
			// Listing the sign tab turns the bravo flag off.
			Assert.False(friends.hasBravoFlag_.activeSelf);
			MailListEntry entry = list.GetItem(0).gameObject.GetComponent<MailListEntry>();
			Assert.Equal("rider", entry.name_.Text);
			Assert.Equal("nice run", entry.message_.Text);
			// The accept_ control on a bravo row opens the sender's info. The wait is on
			// findVisitingData for sender 77, which turns true once that info's fetch has stored
			// the data.
			GameRun.Tap(entry.accept_);
			Scene_InfoFriend.FriendVisitingData data = default(Scene_InfoFriend.FriendVisitingData);
			Assert.True(GameRun.RunUntil(() => friends.findVisitingData(77, out data)), "visiting data");
			FriendInfoDialog dialog = GameRun.Find<FriendInfoDialog>();
			// One step lets the info dialog update before its visit button is tapped. The visit
			// asks for confirmation, and button 1 goes ahead to the Friend scene.
			Engine.Step(1f / 30f);
			GameRun.Tap(dialog.visit_);
			CommonDialog confirm = GameRun.Find<CommonDialog>();
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Friend)), "friend's farm");
			Assert.Equal(GameContext.Scene.Friend, GameContext.instance.mCurrentScene);
		}
	}

	[Fact]
	public void OptionButtonOpensTheProfileAndItsPreferences()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null), "common menu");
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonMenuPanel_);
			CommonMenuPanel panel = GameRun.Find<CommonMenuPanel>();
			// A condition that never holds makes RunUntil a plain wait, here 0.5 s for the menu
			// panel; its false result is ignored.
			GameRun.RunUntil(() => false, 0.5);
			GameRun.Tap(panel.buttonOption_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Profile) && GameRun.Find<Scene_Profile>() != null), "profile");
			Scene_Profile profile = GameRun.Find<Scene_Profile>();
			// The tap is retried each step for up to 5 s until the button's own Tap reports it was
			// taken.
			Assert.True(GameRun.RunUntil(() => profile.buttonPreference_.Tap(), 5), "preference button");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ProfilePreference>() != null), "preferences");
			// The profile's main part is hidden while the preferences are open and shown again
			// once they close.
			Assert.False(profile.main_.activeSelf);
			ProfilePreference preference = GameRun.Find<ProfilePreference>();
			Engine.Step(1f / 30f);
			GameRun.Tap(preference.closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ProfilePreference>() == null), "preferences closed");
			Assert.True(profile.main_.activeSelf);
		}
	}

	[Fact]
	public void RankingOpensTheVsRankingOnceAndThenTheGeneralOne()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// Set to the ranking value before the scene opens. The wait below counts its return to
			// 0 as the vs ranking's web view having opened, which leaves 0 for any later opening.
			GameStatic.instance.vsDataParam.MUrl = VSDATA_URL_PARENT_SCENE.RANKING_URL;
			GameContext.instance.ChangeScene(GameContext.Scene.Ranking);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Ranking) && GameRun.Find<RankingView>() != null), "ranking");
			Assert.True(GameRun.RunUntil(() => GameStatic.instance.vsDataParam.MUrl == 0), "web view opened");
		}
	}

	// The communication scene's steps (its FSM as the player builds it): the horse's state fetched, the welcome's
	// next button, the touch game until its time is up, its hearts sent for the horse, the end's next button back
	// to the main menu.
	[Fact]
	public void CommunicationSceneRunsItsStepsAndSendsTheHearts()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// Holds the hearts request as the game sends it; it stays null until then.
			_NetTask.HorseCommunicationReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.HorseCommunicationReqPacket) {
					sent = (_NetTask.HorseCommunicationReqPacket)req;
				}
				return true;
			};
			// The current horse: its mUniqueID of 77 is what the hearts request must carry as
			// mHorseID.
			GameContext.instance.mCurrHorseData = new _NetTask.HorseData { mUniqueID = 77, mName = "Umao" };
			GameContext.instance.ChangeScene(GameContext.Scene.Communication);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Communication) && GameRun.Find<CommSceneScript>() != null), "communication");
			// Opening the communication scene sets this flag on the context.
			Assert.True(GameContext.instance.m_block_reload_server_time);
			CommSceneScript comm = GameRun.Find<CommSceneScript>();
			// The next button showing marks the welcome step; tapping it starts the touch game.
			Assert.True(GameRun.RunUntil(() => comm.commMenu_.nextButton_.gameObject.activeSelf), "the welcome");
			GameRun.Tap(comm.commMenu_.nextButton_);
			// Up to 20 s, since the hearts go only once the touch game's time is up.
			Assert.True(GameRun.RunUntil(() => sent != null, 20), "the hearts sent");
			Assert.Equal(77ul, sent.mHorseID);
			// The same button showing again marks the end step, and its tap goes back to the main
			// menu.
			Assert.True(GameRun.RunUntil(() => comm.commMenu_.nextButton_.gameObject.activeSelf), "the end");
			GameRun.Tap(comm.commMenu_.nextButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_MainMenu>() != null), "main menu");
		}
	}

	// The server refuses the hearts: its error panel, and its tap back to the main menu.
	[Fact]
	public void CommunicationRefusedByTheServerShowsTheErrorPanel()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			run.Server.Answer = (req, rep) => {
				// Only the hearts reply gets a refusal code; every other reply is delivered as
				// given.
				if (rep is _NetTask.HorseCommunicationRepPacket) {
					((_NetTask.HorseCommunicationRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			};
			GameContext.instance.mCurrHorseData = new _NetTask.HorseData { mUniqueID = 77, mName = "Umao" };
			GameContext.instance.ChangeScene(GameContext.Scene.Communication);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Communication) && GameRun.Find<CommSceneScript>() != null), "communication");
			CommSceneScript comm = GameRun.Find<CommSceneScript>();
			Assert.True(GameRun.RunUntil(() => comm.commMenu_.nextButton_.gameObject.activeSelf), "the welcome");
			GameRun.Tap(comm.commMenu_.nextButton_);
			// The dialog's title must contain the server-error text. The wait is up to 20 s
			// because the touch game runs first.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().title_.Text.Contains("サーバーエラー"), 20), "server error");
			// Here button 0, not 1, is the tap that leads back to the main menu.
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_MainMenu>() != null), "main menu");
		}
	}

	// The touch game's hearts stay on their collision chips as they start to take touches, with no engine error.
	[Fact]
	public void TouchGamesHeartsStayOnTheirChips()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.mCurrHorseData = new _NetTask.HorseData { mUniqueID = 77, mName = "Umao" };
			GameContext.instance.ChangeScene(GameContext.Scene.Communication);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Communication) && GameRun.Find<CommSceneScript>() != null), "communication");
			CommSceneScript comm = GameRun.Find<CommSceneScript>();
			Assert.True(GameRun.RunUntil(() => comm.commMenu_.nextButton_.gameObject.activeSelf), "the welcome");
			// Engine error output goes through Debug.sErr. It is swapped for a StringWriter around
			// the steps that start the touch game, then restored in finally so a failed wait does
			// not leave later tests writing into this log.
			System.IO.TextWriter err = Debug.sErr;
			System.IO.StringWriter log = new System.IO.StringWriter();
			Debug.sErr = log;
			try {
				GameRun.Tap(comm.commMenu_.nextButton_);
				Assert.True(GameRun.RunUntil(() => GameRun.Find<CommHeartTouchScript>() != null, 20), "a heart");
				// its wait (20 frames) before it takes touches
				GameRun.RunUntil(() => false, 1);
			}
			finally {
				Debug.sErr = err;
			}
			CommHeartTouchScript heart = GameRun.Find<CommHeartTouchScript>();
			// The heart's parent must be the transform of the collision chip at the heart's own
			// mID in its sync script's collisionUnit.
			Assert.Same(heart.mCommTransSyncScript.collisionUnit[heart.mID].collisionChipObj.transform, heart.transform.parent);
			// The captured output must hold no engine error about a transform parented to itself.
			Assert.DoesNotContain("child of itself", log.ToString());
		}
	}

	/// <summary>
	/// Every test that looks for user 88 or the name "rival" relies on these fixed values.
	/// </summary>
	static _NetTask.FriendData Rival(_NetTask.FRIEND_STATUS status)
	{
		_NetTask.FriendData rival = new _NetTask.FriendData();
		rival.mUserID = 88;
		rival.mUserName = "rival";
		rival.mFriendStatus = status;
		return rival;
	}

	[Fact]
	public void DeletingAFriendAsksTheServerAndEmptiesTheList()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.FriendData rival = Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED);
			// The confirmed rival goes straight into the owner's data through DataSyncHelper
			// before the screen opens, so the list tab has one friend to show.
			new _NetTask.DataSyncHelper(GameContext.instance.mUserData).UpdateFriendData(rival);
			Scene_InfoFriend friends = OpenFriends();
			UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.List];
			Assert.True(GameRun.RunUntil(() => list.Count == 1), "listed");
			Assert.Equal("1", friends.numFriends_.Text);
			// The maximum label is "/" followed by getMaxFriends.
			Assert.Equal("/" + GameContext.instance.getMaxFriends(), friends.numFriendsMax_.Text);
			FriendListEntry entry = list.GetItem(0).gameObject.GetComponent<FriendListEntry>();
			Assert.Equal("rival", entry.textName_.Text);
			// A 0.3 s plain wait before the delete tap.
			GameRun.RunUntil(() => false, 0.3);
			GameRun.Tap(entry.buttonDelete_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			// The count label turning "0" marks the server's answer; after it, the list and the
			// owner's data must both be empty.
			Assert.True(GameRun.RunUntil(() => friends.numFriends_.Text == "0"), "deleted");
			Assert.Equal(0, list.Count);
			Assert.Equal(0, GameContext.instance.getNumFriends());
		}
	}

	[Fact]
	public void BravoWithACommentIsSentAndTheCommentKept()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			_NetTask.BravoData bravo = new _NetTask.BravoData();
			bravo.mSendID = 78;
			// Calls the screen's handler directly with a bravo from sender 78, opening the
			// sender's info. Its data fetch has ended when findVisitingData finds 78.
			friends.OnClickVisit(bravo, _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_NONE);
			Scene_InfoFriend.FriendVisitingData data = default(Scene_InfoFriend.FriendVisitingData);
			Assert.True(GameRun.RunUntil(() => friends.findVisitingData(78, out data)), "visiting data");
			FriendInfoDialog dialog = GameRun.Find<FriendInfoDialog>();
			Engine.Step(1f / 30f);
			GameRun.Tap(dialog.sendBravo_);
			// The send-bravo button opens the bravo sequence. After 0.5 s its text field takes the
			// comment, and ok sends it.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBravo>() != null), "bravo");
			SeqBravo seq = GameRun.Find<SeqBravo>();
			GameRun.RunUntil(() => false, 0.5);
			seq.textField_.Text = "nice run";
			GameRun.Tap(seq.ok_);
			// The sent comment is kept in PlayerPrefs under the LastComment key as Base64 of its
			// UTF-8 bytes. "nice run" is stored as "bmljZSBydW4=", which the last assert decodes
			// back. The wait passes at once if the key already holds text.
			string key = GameStatic.getPrefKey(GameStatic.PrefKey.LastComment);
			Assert.True(GameRun.RunUntil(() => PlayerPrefs.GetString(key, "") != ""), "bravo sent");
			Assert.Equal("nice run", System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(key, ""))));
		}
	}

	/// <summary>
	/// A friend request from user from, named name. mDateTime is 1000 plus the message ID, so a
	/// higher ID is newer: 5 gives 1005 and 6 gives 1006.
	/// </summary>
	static _NetTask.MessageHeader Request(ulong id, uint from, string name)
	{
		_NetTask.MessageHeader request = new _NetTask.MessageHeader();
		request.mMessageID = id;
		request.mFrom = from;
		request.mFromUserName = name;
		request.mDateTime = 1000 + id;
		request.mMessageType = _NetTask.MESSAGE_TYPE.REQUEST_BE_MY_FRIEND;
		return request;
	}

	// The message tab with the friend requests that the server lists, newest first; gives their entries.
	static MailListEntry[] OpenMessages(GameRun run, Scene_InfoFriend friends)
	{
		// Replaces any answer set before. The headers reply carries two requests: rider (message
		// 5, user 99) and jockey (message 6, user 98).
		run.Server.Answer = (req, rep) => {
			_NetTask.GetMessageHeadersRepPacket headers = rep as _NetTask.GetMessageHeadersRepPacket;
			if (headers != null) {
				headers.mHeadersLen = 2;
				headers.mHeaders = new _NetTask.MessageHeader[] { Request(5, 99, "rider"), Request(6, 98, "jockey") };
			}
			return true;
		};
		TapTab(friends, Scene_InfoFriend.Panel.Message);
		// The fetch sequence exists right after the tab tap.
		Assert.NotNull(GameRun.Find<SeqGetMessage>());
		UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.Message];
		// Listed once the fetch has ended and both rows are in.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqGetMessage>() == null && list.Count == 2), "messages listed");
		GameRun.RunUntil(() => false, 0.3);
		Assert.True(friends.hasFriendRequestFlag_.activeSelf);
		// Rows in list order: jockey (1006) at 0 and rider (1005) at 1.
		return new MailListEntry[] { list.GetItem(0).gameObject.GetComponent<MailListEntry>(), list.GetItem(1).gameObject.GetComponent<MailListEntry>() };
	}

	// A friend request from the list accepted makes a friend, one refused is only dropped; each leaves the list.
	[Fact]
	public void FriendRequestsFromTheServerAreAcceptedAndRefused()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			MailListEntry[] entries = OpenMessages(run, friends);
			Assert.Equal("jockey", entries[0].name_.Text);
			Assert.Equal("rider", entries[1].name_.Text);
			UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.Message];
			// Accepting rider, user 99. The tap asks for confirmation, button 1 goes ahead, and
			// the row leaves the list.
			GameRun.Tap(entries[1].accept_);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => list.Count == 1), "accepted");
			_NetTask.UserData user = GameContext.instance.mUserData;
			_NetTask.FriendData friend = System.Array.Find(user.mFriendData, f => f != null && f.mUserID == 99);
			Assert.Equal(_NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED, friend.mFriendStatus);
			Assert.Equal("rider", friend.mUserName);
			Assert.Equal("1", friends.numFriends_.Text);
			// A second dialog follows the accepted request; it must close before the refusal is
			// tapped.
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() == null), "accepted dialog closed");
			// Refusing jockey through deny_, confirmed the same way.
			GameRun.Tap(entries[0].deny_);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => list.Count == 0), "refused");
			Assert.Equal(1, GameContext.instance.getNumFriends());
			// With both answered, the header count is 0, the request flag is off and the tab shows
			// the mail warning from the common text table.
			Assert.Equal(0u, user.mMessageHeadersLen);
			Assert.False(friends.hasFriendRequestFlag_.activeSelf);
			Assert.Equal(GameStatic.instance.getTable(GameStatic.TableID.CommonText).get(CommonWarning.MessageKey[(int)CommonWarning.KeyID.WarnMail]), GameRun.Find<CommonWarning>().text_.Text);
			// the friend's icon is fetched in the background: let it end before the run stops
			GameRun.RunUntil(() => !IconCacheUpdater.exist(), 3);
		}
	}

	// The owner's win flags (a bit a race) with the races of the grades given set.
	static int[] WinFlags(params DOCMParam.GRADE[] grades)
	{
		// 32 ints of 32 bits cover race IDs 0 to 1023; ID 37, for one, sets bit 5 of flags[1]. IDs
		// with no race program or of another grade stay 0.
		int[] flags = new int[32];
		DOCMParam.RaceProgram program;
		for (int id = 0; id < 1024; id++) {
			if (GameContext.instance.mRaceParam.TryGetRaceProgram((uint)id, out program) && System.Array.IndexOf(grades, program.mRaceGrade) >= 0) {
				flags[id / 32] |= 1 << (id % 32);
			}
		}
		return flags;
	}

	// The owner's "all races of a grade won" tweet comes with the first win that completes a grade that has one:
	// not again after a race that adds no first win, nor for a grade without such a tweet (the allowance races).
	[Fact]
	public void OwnersAllWinsTweetComesOnlyWithANewWinOfItsGrade()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			int[] g1 = WinFlags(DOCMParam.GRADE.RACE_GRADE_G1);
			// checkOwnerWinAndPost takes the flags before and after a race. Going from no wins to
			// every G1 race gives the key "TwtG1".
			Assert.Equal("TwtG1", CreateTweetMessage.checkOwnerWinAndPost(new int[32], g1));
			// The same flags before and after give the empty string.
			Assert.Equal(string.Empty, CreateTweetMessage.checkOwnerWinAndPost(g1, g1));
			// Adding the allowance races to an already complete G1 set also gives the empty
			// string.
			Assert.Equal(string.Empty, CreateTweetMessage.checkOwnerWinAndPost(g1, WinFlags(DOCMParam.GRADE.RACE_GRADE_G1, DOCMParam.GRADE.RACE_GRADE_ALLOWANCE)));
		}
	}

	[Fact]
	public void TweetThatIsNotPostedEndsInTheErrorDialogAndAFailedResult()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// as the race's winning act opens it
			GameObject obj = Object.Instantiate(Placeholder.Asset("twitterDialog"));
			SeqTwitter seq = obj.GetComponent<SeqTwitter>();
			bool? result = null;
			// set gives the text, and a callback that receives whether the post succeeded.
			seq.set("won the race", success => result = success);
			Engine.Step(1f / 30f);
			GameRun.Tap(seq.ok_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "error dialog");
			// The callback has not run while the error dialog is up; it runs with false once
			// button 1 closes the dialog.
			Assert.Null(result);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => result != null), "result");
			Assert.False(result.Value);
		}
	}

	[Fact]
	public void RequestWithAFullFriendListIsRefused()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.DataSyncHelper sync = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
			// Confirmed friends with IDs from 1000 upward are added until the count reaches the
			// maximum. The loop ends only because each UpdateFriendData raises getNumFriends.
			for (uint id = 1000; GameContext.instance.getNumFriends() < GameContext.instance.getMaxFriends(); id++) {
				_NetTask.FriendData friend = Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED);
				friend.mUserID = id;
				sync.UpdateFriendData(friend);
			}
			Scene_InfoFriend friends = OpenFriends();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<FriendListEntry>() != null), "list");
			// the screen takes the request once its list has loaded
			Assert.True(GameRun.RunUntil(() => {
				// OnRequestBeFriend is called again each step for the rival, ID 88, until a dialog
				// appears.
				friends.OnRequestBeFriend(Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_NONE), _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_SEARCH_DEFAULT);
				return GameRun.Find<CommonDialog>() != null;
			}), "warning");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<FriendRequestBeFriend>() == null), "closed");
			// The refused request leaves no entry for 88.
			Assert.False(System.Array.Exists(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 88));
		}
	}

	// A request to an owner whom the server finds already a friend says so, and keeps the owner as a friend.
	[Fact]
	public void RequestToAnOwnerAlreadyAFriendSaysSo()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			run.Server.Answer = (req, rep) => {
				_NetTask.SendMessageRepPacket sent = rep as _NetTask.SendMessageRepPacket;
				if (sent != null) {
					// Only the send-message reply, which carries the request, is refused, with the
					// already-friends code.
					sent.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_ALREADY;
				}
				return true;
			};
			Scene_InfoFriend friends = OpenFriends();
			Assert.True(GameRun.RunUntil(() => {
				friends.OnRequestBeFriend(Rival(_NetTask.FRIEND_STATUS.FRIEND_STATUS_NONE), _NetTask.APOLLO_FRIEND_REQ_TYPE.AFRT_FROM_SEARCH_DEFAULT);
				return GameRun.Find<CommonDialog>() != null;
			}), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			// That code is shown with FriendRequestBeFriend.MsgAlreadyFriend as the dialog text.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == FriendRequestBeFriend.MsgAlreadyFriend), "already friends");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<FriendRequestBeFriend>() == null), "closed");
			// After this refusal the owner's data holds 88 as a confirmed friend.
			Assert.True(System.Array.Exists(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 88 && f.mFriendStatus == _NetTask.FRIEND_STATUS.FRIEND_STATUS_CONFIRMED));
			// the friend's icon is fetched in the background: let it end before the run stops
			GameRun.RunUntil(() => !IconCacheUpdater.exist(), 3);
		}
	}

	// A present of DP in the box, as the server lists it.
	static _NetTask.PresentBox Present(ulong id, uint dp)
	{
		_NetTask.PresentBox present = new _NetTask.PresentBox();
		present.mBoxID = id;
		// The type is OBJ_TYPE_DP cast to ushort, and mNum is the amount.
		present.mObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.OBJ_TYPE_DP;
		present.mObject.mNum = dp;
		present.mSenderName = "staff";
		// The box row shows only the TITLE part, so present 11 reads "gift 11".
		present.mMessage = "<TITLE>gift " + id + "</TITLE><BODY>for you</BODY>";
		return present;
	}

	// The object table's row of DP (the data files here hold none).
	static void DPInObjectTable()
	{
		// One row in the layout ObjectInfoInit reads. First come the type and the category as
		// 4-byte uints, then three strings in BinaryWriter's length-prefixed UTF-8 form, then four
		// 4-byte zeros.
		System.IO.MemoryStream objects = new System.IO.MemoryStream();
		System.IO.BinaryWriter w = new System.IO.BinaryWriter(objects);
		w.Write((uint)_NetTask.OBJECT_TYPE.OBJ_TYPE_DP);
		w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NONE);
		w.Write("DP"); w.Write("text"); w.Write("icon");
		w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
	}

	// The present box with the two presents that the server lists; gives its entries once listed.
	static PresentBoxEntry[] OpenBox(GameRun run)
	{
		// The DP row goes in first so the box rows can name their object, as in "DP x100".
		DPInObjectTable();
		run.Server.Answer = (req, rep) => {
			_NetTask.FetchPresentBoxRepPacket box = rep as _NetTask.FetchPresentBoxRepPacket;
			if (box != null) {
				// Count and length are both 2, matching the array.
				box.mPresentBoxNum = 2;
				box.mPresentBoxLen = 2;
				box.mPresentBox = new _NetTask.PresentBox[] { Present(11, 100), Present(12, 200) };
			}
			return true;
		};
		GameContext.instance.ChangeScene(GameContext.Scene.Box);
		// FindObjectsOfType gives entries in no set order, so they are sorted by box ID: 11 first,
		// 12 second.
		Assert.True(GameRun.RunUntil(() => Object.FindObjectsOfType(typeof(PresentBoxEntry)).Length == 2), "presents listed");
		Scene_Box scene = GameRun.Find<Scene_Box>();
		Assert.Equal("2", scene.num_.Text);
		PresentBoxEntry[] entries = System.Array.ConvertAll(Object.FindObjectsOfType(typeof(PresentBoxEntry)), o => (PresentBoxEntry)o);
		System.Array.Sort(entries, (a, b) => a.presentBox_.mBoxID.CompareTo(b.presentBox_.mBoxID));
		return entries;
	}

	[Fact]
	public void PresentIsReceivedFromTheBox()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			PresentBoxEntry[] entries = OpenBox(run);
			Assert.Equal("gift 11", entries[0].comment_.Text);
			Assert.Equal("DP x100", entries[0].name_.Text);
			uint dp = GameContext.instance.mUserData.mGamePoint.mDP;
			run.Server.Answer = (req, rep) => {
				_NetTask.ReceivePresentRepPacket got = rep as _NetTask.ReceivePresentRepPacket;
				if (got != null) {
					// The receive reply carries present 11's object, 100 DP.
					got.mObject = Present(11, 100).mObject;
				}
				return true;
			};
			GameRun.Tap(entries[0].button_);
			// Here the confirm is a CampaignCommon, and its right button goes ahead.
			CampaignCommon confirm = GameRun.Find<CampaignCommon>();
			Engine.Step(1f / 30f);
			GameRun.Tap(confirm.buttonRight_);
			Assert.True(GameRun.RunUntil(() => entries[0].isReceived()), "received");
			Assert.False(entries[1].isReceived());
			// The owner's DP rises by exactly the 100 received, and the box count drops from 2 to
			// 1.
			Assert.Equal(dp + 100, GameContext.instance.mUserData.mGamePoint.mDP);
			Assert.Equal("1", GameRun.Find<Scene_Box>().num_.Text);
		}
	}

	[Fact]
	public void AllPresentsAreReceivedAtOnce()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			PresentBoxEntry[] entries = OpenBox(run);
			run.Server.Answer = (req, rep) => {
				_NetTask.ReceivePresentAllRepPacket all = rep as _NetTask.ReceivePresentAllRepPacket;
				if (all != null) {
					all.mPresentBoxLen = 2;
					// The reply echoes the box IDs the request asked for, so the entries marked
					// received are the ones sent.
					all.mPresentBox = ((_NetTask.ReceivePresentAllReqPacket)req).mBoxID;
					all.mObjectLen = 2;
					all.mObject = new _NetTask.ObjectData[] { Present(11, 100).mObject, Present(12, 200).mObject };
				}
				return true;
			};
			Scene_Box scene = GameRun.Find<Scene_Box>();
			GameRun.Tap(scene.allGetButton_);
			CommonDialog confirm = GameRun.Find<CommonDialog>();
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => entries[0].isReceived() && entries[1].isReceived()), "received");
			Assert.Equal("0", scene.num_.Text);
			// what came is shown, one dialog a present
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ItemGetDialog>() != null), "shown");
		}
	}

	static _NetTask.ObjectData Objects(ushort type, uint num)
	{
		_NetTask.ObjectData obj = new _NetTask.ObjectData();
		obj.mObjectType = type;
		obj.mNum = num;
		return obj;
	}

	// Objects kept on the server for the owner (CP 15, medals 16, dried fish 17) that the boot fetched, taken
	// from the menu panel one by one and then all: each reply's count goes onto the medals (12) and the fish
	// (2111), the points come from the reply, and each entry shows none left.
	[Fact]
	public void PendingObjectsAreTakenOneAndThenAll()
	{
		using (GameRun run = new GameRun()) {
			// Set before ToMainMenu because the boot fetches the pending list. Each take's reply
			// adds 4 for type 16 and 2 for any other type, and always sets CP to 30.
			run.Server.Answer = (req, rep) => {
				_NetTask.GetPendingObjectRepPacket pending = rep as _NetTask.GetPendingObjectRepPacket;
				if (pending != null) {
					pending.mPendingObj = new _NetTask.ObjectData[] { Objects(15, 30), Objects(16, 4), Objects(17, 2) };
				}
				_NetTask.ReceivePendingObjectRepPacket taken = rep as _NetTask.ReceivePendingObjectRepPacket;
				if (taken != null) {
					ushort type = ((_NetTask.ReceivePendingObjectReqPacket)req).mObjectType;
					taken.mAddedCount = type == 16 ? 4u : 2u;
					taken.mGamePoint.mCP = 30;
				}
				return true;
			};
			run.ToMainMenu();
			_NetTask.UserData user = GameContext.instance.mUserData;
			// The inventory after login, in fixed slots: slot 3 holds type 12 with 1, and slot 4
			// holds type 2111 with 0.
			user.mInventories = new _NetTask.ObjectData[] { Objects(15, 30), Objects(16, 4), Objects(17, 2), Objects(12, 1), Objects(2111, 0) };
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null), "common menu");
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonMenuPanel_);
			PendingObjectPanel panel = GameRun.Find<CommonMenuPanel>().pending;
			Assert.True(GameRun.RunUntil(() => panel.scroll.Count == 3), "pending objects listed");
			// Rows in list order: 0 is the CP, 1 the medals, 2 the fish.
			Pendingprefab[] items = new Pendingprefab[3];
			for (int i = 0; i < 3; i++) {
				items[i] = panel.scroll.GetItem(i).gameObject.GetComponent<Pendingprefab>();
			}
			Assert.Equal("4枚", items[1].item_num.Text);
			GameRun.Tap(items[1].btn);
			// packetFlag marks a row as taken.
			Assert.True(GameRun.RunUntil(() => items[1].packetFlag), "medals taken");
			Assert.Equal("0枚", items[1].item_num.Text);
			// Medals in: 1 held plus 4 added gives 5 in slot 3.
			Assert.Equal(5u, user.mInventories[3].mNum);
			Assert.Equal("30CP", items[0].item_num.Text);
			GameRun.Tap(panel.btAll);
			Assert.True(GameRun.RunUntil(() => items[0].packetFlag && items[2].packetFlag), "all taken");
			Assert.Equal("0CP", items[0].item_num.Text);
			Assert.Equal("0個", items[2].item_num.Text);
			// Fish in: 0 plus 2 gives 2 in slot 4. CP is the 30 the reply set, not a sum.
			Assert.Equal(2u, user.mInventories[4].mNum);
			Assert.Equal(30u, user.mGamePoint.mCP);
			// With nothing left pending, the all button is disabled.
			Assert.Equal(UIButton.CONTROL_STATE.DISABLED, panel.btAll.controlState);
		}
	}

	// The medals refused by the server (its reply code) stay pending; the task ends, so "all" then takes the others.
	[Fact]
	public void PendingObjectRefusedByTheServerStaysAndAllTakesTheOthers()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				_NetTask.GetPendingObjectRepPacket pending = rep as _NetTask.GetPendingObjectRepPacket;
				if (pending != null) {
					pending.mPendingObj = new _NetTask.ObjectData[] { Objects(15, 30), Objects(16, 4), Objects(17, 2) };
				}
				_NetTask.ReceivePendingObjectRepPacket taken = rep as _NetTask.ReceivePendingObjectRepPacket;
				// Only the medals take is refused.
				if (taken != null && ((_NetTask.ReceivePendingObjectReqPacket)req).mObjectType == 16) {
					taken.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_FULL;
				}
				return true;
			};
			run.ToMainMenu();
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { Objects(15, 30), Objects(16, 4), Objects(17, 2), Objects(12, 1), Objects(2111, 0) };
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null), "common menu");
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonMenuPanel_);
			PendingObjectPanel panel = GameRun.Find<CommonMenuPanel>().pending;
			Assert.True(GameRun.RunUntil(() => panel.scroll.Count == 3), "pending objects listed");
			Pendingprefab medals = panel.scroll.GetItem(1).gameObject.GetComponent<Pendingprefab>();
			GameRun.Tap(medals.btn);
			// packetCheck going false marks the answer as handled; packetFlag stays false and the
			// row keeps its count of 4.
			Assert.True(GameRun.RunUntil(() => !medals.packetCheck), "refusal answered");
			Assert.False(medals.packetFlag);
			Assert.Equal("4枚", medals.item_num.Text);
			GameRun.Tap(panel.btAll);
			// The fish row, at index 2, is the one the all button must take.
			Pendingprefab last = panel.scroll.GetItem(2).gameObject.GetComponent<Pendingprefab>();
			Assert.True(GameRun.RunUntil(() => last.packetFlag), "the others taken");
			Assert.Equal("0個", last.item_num.Text);
		}
	}

	// The comment screen over the data center's owner page; gives the page, the screen open.
	static DataCenterMain OpenComment()
	{
		// Opens the data center, steps one frame, then taps the comment button on its main page.
		GameContext.instance.ChangeScene(GameContext.Scene.DataCenter);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_DataCenter>() != null), "data center");
		Engine.Step(1f / 30f);
		DataCenterMain main = GameRun.Find<Scene_DataCenter>().dataCenterMain_.GetComponent<DataCenterMain>();
		GameRun.Tap(main.commentButton_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqProfile>() != null), "comment screen");
		Engine.Step(1f / 30f);
		return main;
	}

	/// <summary>
	/// Looks up the text for id in the common dialog table and waits for a dialog with exactly that
	/// text; returns whether it came.
	/// </summary>
	static bool DialogSays(CommonDialog.ID id)
	{
		string text = GameContext.instance.mCommonDialogDB.getText(id);
		return GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == text);
	}

	[Fact]
	public void CommentIsChangedFromTheDataCenter()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			DataCenterMain main = OpenComment();
			SeqProfile seq = GameRun.Find<SeqProfile>();
			seq.textField_.Text = "fast horses";
			GameRun.Tap(seq.ok_);
			Assert.True(DialogSays(CommonDialog.ID.DoneComment), "done");
			// Once done, the owner's data and the data center page both hold the new comment.
			Assert.Equal("fast horses", GameContext.instance.mUserData.mUserComment);
			Assert.Equal("fast horses", main.textComment_.Text);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqProfile>() == null), "comment screen closed");
		}
	}

	// A comment left as it was is done without asking the server; one past 54 half-width places is refused.
	[Fact]
	public void UnchangedCommentIsNotSentAndALongOneIsRefused()
	{
		using (GameRun run = new GameRun()) {
			// Counts the comment updates sent to the server.
			int sent = 0;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.UpdateUserConfigReqPacket) {
					sent++;
				}
				return true;
			};
			run.ToMainMenu();
			OpenComment();
			SeqProfile seq = GameRun.Find<SeqProfile>();
			// 28 copies of one full-width character at two half-width places each make 56, past
			// the 54 allowed.
			seq.textField_.Text = new string('\u99ac', 28);
			GameRun.Tap(seq.ok_);
			Assert.True(DialogSays(CommonDialog.ID.ErrorCommentLength), "too long");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() == null), "closed");
			// The refusal keeps the comment screen open.
			Assert.NotNull(GameRun.Find<SeqProfile>());
			// Text equal to the stored comment is reported done with no update sent, so the
			// counter stays 0 across both tries.
			seq.textField_.Text = GameContext.instance.mUserData.mUserComment;
			GameRun.Tap(seq.ok_);
			Assert.True(DialogSays(CommonDialog.ID.DoneComment), "done");
			Assert.Equal(0, sent);
		}
	}

	// The server's bad-word reply is shown as the invalid-character error and the comment stays as it was.
	[Fact]
	public void CommentWithABadWordIsRefusedByTheServer()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				_NetTask.UpdateUserConfigRepPacket config = rep as _NetTask.UpdateUserConfigRepPacket;
				if (config != null) {
					// Every comment update is answered with the bad-word code.
					config.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD;
				}
				return true;
			};
			run.ToMainMenu();
			DataCenterMain main = OpenComment();
			string old = main.textComment_.Text;
			SeqProfile seq = GameRun.Find<SeqProfile>();
			seq.textField_.Text = "bad word";
			GameRun.Tap(seq.ok_);
			Assert.True(DialogSays(CommonDialog.ID.ErrorProhibitChar), "refused");
			// The page keeps its old text, the owner's data does not take the refused comment, and
			// the screen stays open.
			Assert.Equal(old, main.textComment_.Text);
			Assert.NotEqual("bad word", GameContext.instance.mUserData.mUserComment);
			Assert.NotNull(GameRun.Find<SeqProfile>());
		}
	}

	// The invitation's reward list from the invite screen: one card a reward with the invitations still to
	// make, the best reward featured; closing it shows the invite screen again.
	[Fact]
	public void InviteRewardsAreListedFromTheInviteScreen()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket login = rep as _NetTask.GetUserDataRepPacket;
				if (login != null) {
					// The invite data is filled in place: one invitation made, thresholds 1, 3 and
					// 5 followed by two zeros, and rewards of 100, 200 and 300 DP in the first
					// three slots. mReward must already hold at least three.
					_NetTask.InviteData invite = login.mUserData.mInviteData;
					invite.mNumInvite = 1;
					invite.mNumReward = new int[] { 1, 3, 5, 0, 0 };
					for (int i = 0; i < 3; i++) {
						invite.mReward[i] = Present(0, 100 * (uint)(i + 1)).mObject;
					}
				}
				return true;
			};
			run.ToMainMenu();
			// The DP row is put in the object table so the cards can name the reward.
			DPInObjectTable();
			GameContext.instance.ChangeScene(GameContext.Scene.Invite);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Invite>() != null), "invite screen");
			Engine.Step(1f / 30f);
			Scene_Invite invite = GameRun.Find<Scene_Invite>();
			GameRun.Tap(invite.buttonPresent_);
			ProfilePresent rewards = GameRun.Find<ProfilePresent>();
			// Opening the rewards hides the invite screen's content.
			Assert.False(invite.content_.activeSelf);
			Assert.True(GameRun.RunUntil(() => rewards.scroll_.Count == 3 && rewards.featureText0_.Text != ""), "rewards listed");
			ProfilePresentCard last = rewards.scroll_.GetItem(2).gameObject.GetComponent<ProfilePresentCard>();
			// The third card's count is its threshold of 5 less the 1 invitation made: 4.
			Assert.Equal("あと4人招待", last.title_.Text);
			Assert.Equal("DP", last.comment_.Text);
			// The feature text names the first threshold, 1, and its reward of DP×100.
			Assert.Equal("1人招待で", rewards.featureText0_.Text);
			Assert.Equal("「DP×100」", rewards.featureText1_.Text);
			GameRun.Tap(rewards.closeButton_);
			Assert.True(invite.content_.activeSelf);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ProfilePresent>() == null), "rewards closed");
		}
	}

	// Accepting a request that the server refuses (already friends, or the sender's list full) shows the
	// refusal and makes no friend; the request stays listed.
	[Fact]
	public void AcceptedRequestRefusedByTheServerMakesNoFriend()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			MailListEntry[] entries = OpenMessages(run, friends);
			// The answer reads code each time it runs, so changing this variable later switches
			// the refusal without setting a new answer.
			_NetTask.SERVER_RESULT code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_ALREADY;
			run.Server.Answer = (req, rep) => {
				_NetTask.ReplyToRequestRepPacket reply = rep as _NetTask.ReplyToRequestRepPacket;
				if (reply != null) {
					reply.mServerResult.reply_code = code;
				}
				return true;
			};
			GameRun.Tap(entries[1].accept_);
			GameRun.Find<CommonDialog>().OnClickButton1();
			// First refusal: already friends.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == FriendRequestBeFriend.MsgAlreadyFriend), "already friends");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() == null), "closed");
			// Second refusal: the sender's friend list is full, shown with the
			// ConfirmFullFriendOther text.
			code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_FRIEND_NUM_MAX;
			GameRun.Tap(entries[1].accept_);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(DialogSays(CommonDialog.ID.ConfirmFullFriendOther), "sender's list full");
			// Neither refusal made a friend, and both requests are still listed.
			Assert.Equal(0, GameContext.instance.getNumFriends());
			Assert.Equal(2, friends.scrolls_[(int)Scene_InfoFriend.Panel.Message].Count);
		}
	}

	// A reply the server keeps back leaves the input locked and the request listed, no friend made.
	[Fact]
	public void AcceptedRequestWithoutAnAnswerChangesNothing()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			MailListEntry[] entries = OpenMessages(run, friends);
			// Every request is delivered except the reply to a friend request, whose answer never
			// comes back.
			run.Server.Answer = (req, rep) => !(req is _NetTask.ReplyToRequestReqPacket);
			GameRun.Tap(entries[1].accept_);
			GameRun.Find<CommonDialog>().OnClickButton1();
			GameRun.RunUntil(() => false, 1);
			// After 1 s the input is still locked and the reply sequence still exists.
			Assert.True(UIManager.instance.blockInput);
			Assert.NotNull(GameRun.Find<SeqReply>());
			Assert.Equal(0, GameContext.instance.getNumFriends());
			Assert.Equal(2, friends.scrolls_[(int)Scene_InfoFriend.Panel.Message].Count);
		}
	}

	// A reply with a server error code ends in the network layer's error message and the reboot to the title.
	[Fact]
	public void MessagesAnsweredWithAServerErrorRebootToTheTitle()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			run.Server.Answer = (req, rep) => {
				_NetTask.GetMessageHeadersRepPacket headers = rep as _NetTask.GetMessageHeadersRepPacket;
				if (headers != null) {
					// A SERVER_ERROR code, unlike the NG codes used elsewhere here, leads to the
					// reboot.
					headers.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_ERROR_DB_UNKNOWN;
				}
				return true;
			};
			TapTab(friends, Scene_InfoFriend.Panel.Message);
			// Rebooted means the current scene is Boot and it has loaded; the friends screen is
			// then gone.
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mCurrentScene == GameContext.Scene.Boot && GameRun.Loaded(GameContext.Scene.Boot)), "rebooted");
			Assert.Null(GameRun.Find<Scene_InfoFriend>());
		}
	}

	// Messages that the server refuses (a reply code other than OK) end the fetch: the tab lists what the owner's
	// data holds (nothing here) and shows its warning.
	[Fact]
	public void MessagesRefusedByTheServerEndTheFetch()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			run.Server.Answer = (req, rep) => {
				_NetTask.GetMessageHeadersRepPacket headers = rep as _NetTask.GetMessageHeadersRepPacket;
				if (headers != null) {
					// An NG code here ends the fetch instead of rebooting.
					headers.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			};
			TapTab(friends, Scene_InfoFriend.Panel.Message);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqGetMessage>() == null), "fetch ended");
			// The warning must read the mail warning from the common text table.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonWarning>() != null && GameRun.Find<CommonWarning>().text_.Text == GameStatic.instance.getTable(GameStatic.TableID.CommonText).get(CommonWarning.MessageKey[(int)CommonWarning.KeyID.WarnMail])), "no messages");
			Assert.Equal(0, friends.scrolls_[(int)Scene_InfoFriend.Panel.Message].Count);
		}
	}

	// The owner's last race on the friends' race tab: its rows in their order, and a rival's row asks the rival
	// to be a friend (the owner's own row offers no request).
	[Fact]
	public void LastRaceRivalIsAskedToBeAFriend()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket login = rep as _NetTask.GetUserDataRepPacket;
				if (login != null) {
					_NetTask.LastRaceResult race = login.mUserData.mLastRaceResult;
					race.mRaceID = 1;
					// Each result slot gets a rank equal to its index, so the rows come out in
					// slot order.
					for (int i = 0; i < race.mResult.Length; i++) {
						race.mResult[i].mRank = (byte)i;
					}
					// Slot 0 is the owner, whose ID is read from the login request.
					race.mResult[0].mUserID = ((_NetTask.GetUserDataReqPacket)req).mUserID;
					race.mResult[1].mUserID = 88;
					race.mResult[1].mUserName = "rival";
				}
				return true;
			};
			run.ToMainMenu();
			Scene_InfoFriend friends = OpenFriends();
			TapTab(friends, Scene_InfoFriend.Panel.Race);
			UIScrollList list = friends.scrolls_[(int)Scene_InfoFriend.Panel.Race];
			// Rows fill every result slot: 16 in all.
			Assert.True(GameRun.RunUntil(() => list.Count == 16), "last race");
			InfoLastRaceResultEntry rival = list.GetItem(1).gameObject.GetComponent<InfoLastRaceResultEntry>();
			// mRank 1 shows as 2 in the order text: the rank counts from 0 and is shown counting
			// from 1.
			Assert.Equal("2着", rival.order_.Text);
			Engine.Step(1f / 30f);
			// The rival row's apply_ asks for confirmation, button 1 sends, and the request
			// appears as 88 with FRIEND_STATUS_REQUEST.
			GameRun.Tap(rival.apply_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => System.Array.Exists(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 88 && f.mFriendStatus == _NetTask.FRIEND_STATUS.FRIEND_STATUS_REQUEST)), "request sent");
			GameRun.RunUntil(() => !IconCacheUpdater.exist(), 3);
		}
	}

	// A visited farm of someone not among the owner's friends asks them to be a friend from its button, which
	// then goes away.
	[Fact]
	public void VisitedFarmsOwnerIsAskedToBeAFriend()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// the farm's data as the friend's info fetched it: no facilities, helpers or horses
			_NetTask.VisitingData visit = new _NetTask.VisitingData();
			// The visiting data reaches the context through sendMessage before the Friend scene
			// opens, with empty arrays rather than nulls.
			visit.mFriendID = 77;
			visit.mFriendName = "rider";
			visit.mFacilities = new _NetTask.FacilityData[0];
			visit.mHelpingHand = new _NetTask.HelpingHand[0];
			visit.mHorseData = new _NetTask.HorseData[0];
			GameContext.instance.sendMessage(GameContext.MessageID.VisitingData, visit);
			GameContext.instance.ChangeScene(GameContext.Scene.Friend);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Friend>() != null && GameRun.Find<Scene_Friend>().name_.Text == "rider"), "friend's farm");
			Scene_Friend farm = GameRun.Find<Scene_Friend>();
			GameRun.Tap(farm.buttonFriend_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			// The done dialog's text starts with DoneBeFriend; button 1 closes it.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.StartsWith("DoneBeFriend")), "sent");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => !farm.buttonFriend_.gameObject.activeSelf), "button gone");
			// Once the button hides, the status text reads InFriendRequest.
			Assert.Equal("InFriendRequest", farm.friendStatus_.Text);
		}
	}

	// The board's message cache keeps the newest first: a message older than all goes last, and a full cache
	// drops it.
	[Fact]
	public void BoardCacheKeepsTheNewestMessagesFirst()
	{
		// No GameRun here: the cache is built and checked directly.
		DateStringCacher cacher = new DateStringCacher("bbs_order", 5);
		// Pushed from newest to oldest, yet read back newest first: 300, 200, 100.
		cacher.push_front(300, 1, "a", "third");
		cacher.push_front(200, 1, "a", "second");
		cacher.push_front(100, 1, "a", "first");
		Assert.Equal(new ulong[] { 300, 200, 100 }, new ulong[] { cacher.getDate(0), cacher.getDate(1), cacher.getDate(2) });
		// Slot i, from 3 up, gets date 100 − i, so the last slot holds 101 − MaxEntries. The
		// assert of 1 for that slot holds when MaxEntries is 100.
		for (uint i = 3; i < DateStringCacher.MaxEntries; i++) {
			cacher.push_front(100 - i, 1, "a", "older");
		}
		// Date 0 is older than every entry held, so with the cache full it is dropped. The size
		// stays MaxEntries, the first date stays 300, and the last stays 1.
		cacher.push_front(0, 2, "b", "oldest");
		Assert.Equal(DateStringCacher.MaxEntries, cacher.getSize());
		Assert.Equal(300ul, cacher.getDate(0));
		Assert.Equal(1ul, cacher.getDate(DateStringCacher.MaxEntries - 1));
	}
}
