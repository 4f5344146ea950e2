/*
 * Shows a swipeable banner strip that advances on its own, with the banner list fetched from the
 * server as plain text. initialize starts proc, which parses each line into a BannerInfo, sorts
 * the entries by order_ and starts download, which fetches the banner images one at a time. Update
 * advances to the next banner after five idle seconds and, every 180 seconds, retries either the
 * whole list fetch or any failed image. Two banner objects take turns on screen: moveToNext slides
 * them and swap exchanges them, so afterwards banner_ holds the visible one. The flags inMove_,
 * inCheck_ and inDownload_ keep these coroutines from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BannerScroll : MonoBehaviour
{
	/// <summary>
	/// MoveTime is the length of one slide in seconds, AutoMoveTime is the idle time before an
	/// automatic advance, and CheckTime is the interval between retry checks.
	/// </summary>
	private static readonly float MoveTime = 0.4f;
	private static readonly float AutoMoveTime = 5.0f;
	private static readonly float CheckTime = 180.0f;

	/// <summary>
	/// The pointer must travel more than this distance, in ray-origin units, before a release
	/// counts as a swipe.
	/// </summary>
	private static readonly float Threshold = 10f;

	/// <summary>
	/// These codes are read from the feed's type= field. setBannerButton gives each code its own
	/// click handler, and any other code leaves the button with no handler. Type_Event also makes
	/// download use the event image endpoint.
	/// </summary>
	private const int Type_Event = 0;
	private const int Type_ShopSpecial = 10;
	private const int Type_ShopFood = 11;
	private const int Type_ShopFacility = 12;
	private const int Type_ShopItem = 13;
	private const int Type_ShopCP = 14;
	private const int Type_ShopMedal = 15;
	private const int Type_GatchaHorse = 20;
	private const int Type_GatchaFood = 21;
	private const int Type_GatchaSpecial = 22;
	private const int Type_GatchaOther = 23;
	private const int Type_Friend = 30;
	private const int Type_WIS = 40;
	private const int Type_NOAH = 50;

	/// <summary>
	/// The distance one slide moves a banner, which is also how far to the side the incoming banner
	/// sits.
	/// </summary>
	private const int BannerWidth = 460;

	/// <summary>
	/// These are the download states stored in BannerInfo.status_. download only starts entries in
	/// None or Error. nextBanner and prevBanner show the stored texture for NotFound, Success and
	/// InProgress, and the default texture for the rest.
	/// </summary>
	private const int Status_None = 0;
	private const int Status_NotFound = 1;
	private const int Status_Error = -1;
	private const int Status_Success = 2;
	private const int Status_InProgress = 3;

	public Texture2D defaultTexture_;
	public UIButton bannerButton_;
	public GameObject left_;
	public GameObject right_;
	public GameObject bannerPrefab_;

	/// <summary>
	/// Index into bannerInfos_ of the banner that is shown or sliding in. getNext and getPrev wrap
	/// it at both ends.
	/// </summary>
	private int current_;

	/// <summary>
	/// banner_ is the object on screen and nextBanner_ is the one that slides in. swap exchanges
	/// the two, together with their sprites, once a slide ends.
	/// </summary>
	private GameObject banner_;
	private GameObject nextBanner_;

	private SimpleSprite spriteBanner_;
	private SimpleSprite spriteNextBanner_;

	/// <summary>
	/// Holds one parsed feed line together with its download state. texture_ starts as
	/// defaultTexture_ until an image loads.
	/// </summary>
	private class BannerInfo
	{
		public int status_;
		public int id_;
		public int type_;
		public int order_;
		public string url_;
		public HTTP.Request request_;
		public Texture2D texture_;
	}
	/// <summary>
	/// Stays null until a list fetch gets a response. Update treats null as a sign that the fetch
	/// must be retried.
	/// </summary>
	private List<BannerInfo> bannerInfos_;

	/// <summary>
	/// time_ counts idle seconds toward the next automatic advance, and checkTime_ counts seconds
	/// toward the next retry check.
	/// </summary>
	private float time_;
	private float checkTime_;
	/// <summary>
	/// The pointer position at PRESS, which is compared with the position at release to classify a
	/// swipe.
	/// </summary>
	private float pressX_;
	private float pressY_;
	private bool pressed_;
	private bool inMove_;
	private bool inCheck_;
	private bool inDownload_;


	/// <summary>
	/// The resting world Y of this object, captured in createBanner. hideBanner and showBanner
	/// tween relative to this value.
	/// </summary>
	private float defaultY_ = -84f;

	/// <summary>
	/// Cleared only when the hide tween completes. Every click handler ignores input while this is
	/// false.
	/// </summary>
	private bool show_ = true;

	void Awake()
	{
		// The arrows stay hidden until proc has parsed at least one banner.
		left_.SetActive(false);
		right_.SetActive(false);
	}

    /// <summary>
    /// Creates the visible banner once, with the default texture and hidden, then starts proc.
    /// Update calls this again as a retry, and in that case the existing banner_ is reused.
    /// </summary>
    public void initialize()
    {
		if (null == banner_) {
			banner_ = createBanner();
			spriteBanner_ = banner_.GetComponent<SimpleSprite>();
			ObjectUtil.setTextureToSprite(spriteBanner_, defaultTexture_);
			banner_.SetActive(false);
		}

		GameContext ctx = GameContext.instance;
		string url = ctx.mEventServerURL + "doc_banner_fetch.php?" + GameContext.getRenew();
		StartCoroutine(proc(url));
		return;
    }

	void Update()
	{
		if (bannerInfos_ != null && 0 < bannerInfos_.Count) {
			if (!inMove_) {
				time_ += Time.deltaTime;
				// time_ only grows while no slide is running. nextBanner resets it, so the strip
				// advances once every AutoMoveTime seconds.
				if (AutoMoveTime < time_) {
					nextBanner();
				}
			}

			checkTime_ += Time.deltaTime;
			if (CheckTime < checkTime_) {
				checkTime_ = 0f;

				// Only one download pass runs at a time. A single pass restarts every Error entry,
				// so one Error entry is enough reason to start it.
				if (!inDownload_) {
					foreach (BannerInfo info in bannerInfos_) {
						if (info.status_ == Status_Error) {
							StartCoroutine(download(bannerInfos_));
							break;
						}
					}
				}
			}
		}
		else if (bannerInfos_ == null) {
			checkTime_ += Time.deltaTime;
			if (CheckTime < checkTime_) {
				checkTime_ = 0f;

				if (!inCheck_) {
					initialize();
				}
			}
		}
	}

	void OnDestroy()
	{
		// Stops the fetch, download and slide coroutines before the references they use are
		// dropped.
		StopAllCoroutines();

		if (bannerInfos_ == null) {
			return;
		}

		foreach (BannerInfo info in bannerInfos_) {
			info.request_ = null;
			info.texture_ = null;
		}

		if (null != bannerButton_) {
			Destroy(bannerButton_.gameObject);
			bannerButton_ = null;
		}
	}

	private static int compare(BannerInfo v0, BannerInfo v1)
	{
		// Sorts in ascending order_. For example, orders 3, 1, 2 sort to 1, 2, 3.
		return v0.order_ - v1.order_;
	}

	/// <summary>
	/// Fetches the banner list and, if it holds usable lines, arms the arrows, the button and both
	/// banner objects, then starts the image downloads. inCheck_ stays set for the whole run so
	/// Update does not start a second fetch.
	/// </summary>
	private IEnumerator proc(string url)
	{
		inCheck_ = true;

		HTTP.Request request = new HTTP.Request("GET", url);
		request.Send();

		// Polls once per frame until the request finishes.
		do {
			yield return null;
		} while (!request.isDone);

		// CHECK URL
		if (request.exception != null) {
			// error
			// RETRY
			inCheck_ = false;
			yield break;
		}

		int status = request.response.status;
		// Any status outside 200 to 399 removes the whole banner strip instead of retrying.
		if (status < 200 || 400 <= status) {
			// HTTP ERROR
			// destroy this
			Destroy(gameObject);
			inCheck_ = false;
			yield break;
		}

		string info = request.response.Text;


		// Assigned before parsing, so from here on Update no longer retries the list fetch.
		bannerInfos_ = new List<BannerInfo>();

		// Each non-empty line describes one banner. For example, "type=11 id=7 ord=2" gives type
		// 11, id 7, order 2 and an empty url. Tokens may come in any order, and unknown tokens are
		// ignored.
		string[] lines = info.Split('\n');
		foreach (string line in lines) {
			if (line.Length <= 0) {
				continue;
			}

			// param reset
			int type = -1;
			// These defaults mean a line is dropped unless both type and id parse. A missing ord
			// becomes 0.
			int id = -1;
			int order = 0;
			string url2 = string.Empty;

			// separate items
			string[] ss = line.Split(' ');
			foreach (string s in ss) {
				if (ss.Length <= 0) {
					continue;
				}

				// get
				if (s.StartsWith("type=")) {
					string v = s.Substring(5);
					if (!int.TryParse(v, out type)) {
						type = -1;
					}
				}
				else
					if (s.StartsWith("id=")) {
						string v = s.Substring(3);
						if (!int.TryParse(v, out id)) {
							id = -1;
						}
					}
					else
						if (s.StartsWith("ord=")) {
							string v = s.Substring(4);
							if (!int.TryParse(v, out order)) {
								order = 0;
							}
						}
						else
							if (s.StartsWith("url=")) {
								// The value is taken as is. Because tokens are split on spaces, it
								// cannot contain a space.
								url2 = s.Substring(4);
							}
			}

			// range check
			if (0 <= type && 0 <= id) {
				BannerInfo bannerInfo = new BannerInfo();
				bannerInfo.id_ = id;
				bannerInfo.type_ = type;
				bannerInfo.order_ = order;
				bannerInfo.url_ = url2;

				bannerInfo.status_ = Status_None;
				bannerInfo.texture_ = defaultTexture_;
				bannerInfos_.Add(bannerInfo);
			}
		}

		// With no usable banners, the strip removes itself.
		if (bannerInfos_.Count <= 0) {
			// FIN - hold status
			Destroy(gameObject);
		}
		else {
			left_.SetActive(true);
			right_.SetActive(true);

			current_ = 0;

			bannerButton_.AddInputDelegate(bannerInputDelegate);

			// initialize may already have made banner_. If so, it is only shown again here.
			if (null == banner_) {
				banner_ = createBanner();
				spriteBanner_ = banner_.GetComponent<SimpleSprite>();
				ObjectUtil.setTextureToSprite(spriteBanner_, defaultTexture_);
			}
			else {
				banner_.SetActive(true);
			}

			nextBanner_ = createBanner();
			spriteNextBanner_ = nextBanner_.GetComponent<SimpleSprite>();
			nextBanner_.SetActive(false);

			// Sorting happens before setBannerButton and download, so index 0 is the banner with
			// the lowest order_.
			bannerInfos_.Sort(compare);

			setBannerButton(bannerInfos_[current_]);

			StartCoroutine(download(bannerInfos_));
		}

		inCheck_ = false;
	}

	/// <summary>
	/// Classifies a release by its larger axis. For example, a press at (0,0) and a release at
	/// (25,5) is horizontal with 25 &gt; 10 and dx ≥ 0, so prevBanner runs. A release at (3,-15) is
	/// vertical with negative dy, so showBanner runs, while a positive dy hides the strip.
	/// </summary>
	private void bannerInputDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.PRESS:
			pressX_ = ptr.ray.origin.x;
			pressY_ = ptr.ray.origin.y;
			pressed_ = true;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			// Swipes made during a slide are ignored. pressed_ is cleared on every release either
			// way.
			if (pressed_ && !inMove_) {
				float dx = ptr.ray.origin.x - pressX_;
				float dy = ptr.ray.origin.y - pressY_;

				if (Mathf.Abs(dy) < Mathf.Abs(dx)) {
					if (Threshold < Mathf.Abs(dx)) {
						if (0f <= dx) {
							prevBanner();
						}
						else {
							nextBanner();
						}
					}
				}
				else {
					if (Threshold < Mathf.Abs(dy)) {
						if (0f <= dy) {
							hideBanner();
						}
						else {
							showBanner();
						}
					}
				}
			}
			pressed_ = false;
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
			// A tap only brings back a hidden strip. While the strip is shown, the button's click
			// handler reacts instead.
			if (pressed_ && !show_ && !inMove_) {
				showBanner();
			}
			pressed_ = false;
			break;
		}
	}

	private GameObject createBanner()
	{
		GameObject obj = (GameObject)Instantiate(bannerPrefab_);

		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		ObjectUtil.setLocalPosY(obj, -20.27649f);

		// defaultY_ is refreshed from this object's current world Y each time a banner is created.
		defaultY_ = transform.position.y;

		return obj;
	}

	private void swap()
	{
		GameObject tempObj = banner_;
		banner_ = nextBanner_;
		nextBanner_ = tempObj;

		SimpleSprite tempSprite = spriteBanner_;
		spriteBanner_ = spriteNextBanner_;
		spriteNextBanner_ = tempSprite;
	}

	/// <summary>
	/// Walks the list in order, sending one request at a time, and only for entries in None or
	/// Error, which are marked InProgress first. An exception sets the entry back to Error so
	/// Update retries it. An HTTP error status leaves it NotFound, which is never retried. Bytes
	/// that createBannerTexture cannot turn into a texture bring back the default texture and
	/// Error.
	/// </summary>
	private IEnumerator download(List<BannerInfo> infos)
	{
		if (!GameContext.Exists()) {
			yield break;
		}

		inDownload_ = true;

		for (int i = 0; i < infos.Count; i ++) {

			BannerInfo info = infos[i];

			if (info.status_ != Status_Error && info.status_ != Status_None) {
				continue;
			}

			info.status_ = Status_InProgress;

			if (null == info.request_) {
				GameContext ctx_2 = GameContext.instance;
				System.Text.StringBuilder sb_2 = GameStatic.getTempStrBuilder();
				sb_2.Append(ctx_2.mEventServerURL);

				// Event banners and all other types are fetched from different endpoints, and both
				// take the banner id.
				if (info.type_ == Type_Event) {
					sb_2.Append("doc_banner_event.php?");
				} else {
					sb_2.Append("doc_banner_other.php?");
				}

				sb_2.AppendFormat("id={0}&{1}",
					info.id_, GameContext.getRenew());
				string url = sb_2.ToString();

				info.request_ = new HTTP.Request("GET", url, true);
				info.request_.Send();
			}

			do {
				yield return null;
			} while (!info.request_.isDone);

			if (info.request_.exception != null) {
				info.status_ = Status_Error;
				info.request_ = null;
				continue;
			}

			// The status stays NotFound unless a texture is made below.
			info.status_ = Status_NotFound;

			int status = info.request_.response.status;
			if ((200 <= status) && (status < 400)) {
				// success
				byte[] bytes = info.request_.response.Bytes;
				if (bytes != null) {
					info.texture_ = ObjectUtil.createBannerTexture(bytes);

					if (info.texture_) {
						info.status_ = Status_Success;

						// When the finished banner is the current one, its texture goes to the
						// sprite that shows it. During a slide that is spriteNextBanner_, which
						// swap turns into spriteBanner_ when the slide ends.
						if (current_ == i) {
							if (inMove_) {
								ObjectUtil.setTextureToSprite(spriteNextBanner_, info.texture_);
							}
							else {
								ObjectUtil.setTextureToSprite(spriteBanner_, info.texture_);
							}
						}
					}
					else {
						info.texture_ = defaultTexture_;
						info.status_ = Status_Error;
					}
				}
			}

			yield return null;
		}

		inDownload_ = false;
	}

	private int getNext(int current)
	{
		// Wraps past the end. With 3 banners, index 2 gives 0.
		int max = bannerInfos_.Count;
		if (max <= ++current) {
			// loop
			current = 0;
		}
		return current;
	}

	/// <summary>
	/// Advances current_, rebinds the button, loads the incoming texture into the next sprite, and
	/// slides it in from the right. nextBanner runs from both Update and the input delegate.
	/// </summary>
	private void nextBanner()
	{
		// change index
		current_ = getNext(current_);

		time_ = 0f;

		BannerInfo info = bannerInfos_[current_];
		setBannerButton(info);

		if (info.status_ == Status_NotFound || info.status_ == Status_Success || info.status_ == Status_InProgress) {
			if (null != info.texture_) {
				ObjectUtil.setTextureToSprite(spriteNextBanner_, info.texture_);
			}
		}
		else {
			ObjectUtil.setTextureToSprite(spriteNextBanner_, defaultTexture_);
		}

		StartCoroutine(moveToNext(true));
	}

	/// <summary>
	/// Returns true once the list has parsed at least one banner, whatever the state of the image
	/// downloads.
	/// </summary>
	public bool GetIsBannerLoadComp()
	{
		bool bannerLoadFlag = false;
		if( bannerInfos_ != null )
		{
			if( bannerInfos_.Count > 0 )
			{
				bannerLoadFlag = true;
			}
			else
			{
				bannerLoadFlag = false;
			}
		}
		else
		{
			bannerLoadFlag = false;
		}
		return bannerLoadFlag;
	}

	private int getPrev(int current)
	{
		// Wraps before the start. With 3 banners, index 0 gives 2.
		int max = bannerInfos_.Count;
		if (--current < 0) {
			// loop
			current = max - 1;
		}
		return current;
	}

	/// <summary>
	/// Mirrors nextBanner but steps backward and slides the other way.
	/// </summary>
	private void prevBanner()
	{
		// change index
		current_ = getPrev(current_);

		time_ = 0f;

		setBannerButton(bannerInfos_[current_]);

		BannerInfo info = bannerInfos_[current_];
		if (info.status_ == Status_NotFound || info.status_ == Status_Success || info.status_ == Status_InProgress) {
			if (null != info.texture_) {
				ObjectUtil.setTextureToSprite(spriteNextBanner_, info.texture_);
			}
		}
		else {
			ObjectUtil.setTextureToSprite(spriteNextBanner_, defaultTexture_);
		}

		StartCoroutine(moveToNext(false));
	}

	/// <summary>
	/// Each call replaces the click handler, so the button acts for the current banner. The handler
	/// is bound before the slide ends, but handlers ignore clicks while inMove_ is set.
	/// </summary>
	private void setBannerButton(BannerInfo info)
	{
		switch (info.type_) {
		case Type_Event:
			bannerButton_.SetValueChangedDelegate(onClickBannerEvent);
			break;
		
		case Type_ShopSpecial:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopSpecial);
			break;
		
		case Type_ShopFood:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopFood);
			break;
		
		case Type_ShopFacility:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopFacility);
			break;
		
		case Type_ShopItem:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopItem);
			break;
		
		case Type_ShopCP:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopCP);
			break;
		
		case Type_ShopMedal:
			bannerButton_.SetValueChangedDelegate(onClickBannerShopMedal);
			break;
		
		case Type_GatchaHorse:
			bannerButton_.SetValueChangedDelegate(onClickBannerGatchaHorse);
			break;
		
		case Type_GatchaFood:
			bannerButton_.SetValueChangedDelegate(onClickBannerGatchaFood);
			break;
		
		case Type_GatchaSpecial:
			bannerButton_.SetValueChangedDelegate(onClickBannerGatchaSpecial);
			break;
		
		case Type_GatchaOther:
			bannerButton_.SetValueChangedDelegate(onClickBannerGatchaOther);
			break;
		
		case Type_Friend:
			bannerButton_.SetValueChangedDelegate(onClickBannerFriend);
			break;

		case Type_WIS:
			bannerButton_.SetValueChangedDelegate(onClickBannerWIS);
			break;

		case Type_NOAH:
			bannerButton_.SetValueChangedDelegate(onClickBannerNOAH);
			break;

		default:
			bannerButton_.SetValueChangedDelegate(null);
			break;
		}
	}

	#region Banner Click Events

	// Event:000
	private void onClickBannerEvent(IUIObject obj)
	{
		// Every handler returns early during a slide or while the strip is hidden.
		if (inMove_ || !show_) {
			return;
		}
		GameContext.openEventWeb();
	}

	// Shop:010
	private void onClickBannerShopSpecial(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Shop:011
	private void onClickBannerShopFood(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		// The Shop and Gatcha handlers post a fixed parameter, 0 to 4 for the shop, before loading
		// their scene additively.
		ctx.sendMessage(GameContext.MessageID.Param0, 0);

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Shop:012
	private void onClickBannerShopFacility(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Param0, 1);

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Shop:013
	private void onClickBannerShopItem(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Param0, 2);

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Shop:014
	private void onClickBannerShopCP(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Param0, 3);

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Shop:015
	private void onClickBannerShopMedal(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Param0, 4);

		GameContext.loadSceneAdditive(GameContext.Scene.Shop);
	}

	// Gatcha:020
	private void onClickBannerGatchaHorse(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
	}

	// Gatcha:021
	private void onClickBannerGatchaFood(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Gatcha, 1);

		GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
	}

	// Gatcha:022
	private void onClickBannerGatchaSpecial(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}


		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Gatcha, 2);

		GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
	}

	// Gatcha:023
	private void onClickBannerGatchaOther(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.sendMessage(GameContext.MessageID.Gatcha, 3);

		GameContext.loadSceneAdditive(GameContext.Scene.Gatcha);
	}

	// Friend:030
	private void onClickBannerFriend(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		GameContext ctx = GameContext.instance;
		ctx.ChangeScene(GameContext.Scene.Invite);
	}

	// WIS:040
	private void onClickBannerWIS(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		// Uses the current banner's url_, which must parse as an absolute URI.
		if (string.IsNullOrEmpty(bannerInfos_[current_].url_)) {
			return;
		}

		System.Uri u;
		if (!System.Uri.TryCreate(bannerInfos_[current_].url_, System.UriKind.Absolute, out u)) {
			return;
		}

		string url = bannerInfos_[current_].url_;

		// The host decides where the URL opens: in the in-app web view or through
		// Application.OpenURL.
		bool insideWebUrl = u.Host.EndsWith(".game-portal.example", System.StringComparison.OrdinalIgnoreCase);

		int idx = url.IndexOf("__USER__");
		// For in-app URLs, everything from "__USER__" onward is replaced. For example,
		// "a?u=__USER__&x=1" becomes "a?u=" followed by getUserAndAccessTokenForURL's result, and
		// "&x=1" is dropped. A match at index 0 is not replaced.
		if (insideWebUrl && 0 < idx) {
			url = url.Substring(0, idx) + GameContext.getUserAndAccessTokenForURL();
		}

		if (insideWebUrl) {
			WebView.openWebView(
				url
				, false
				, false
				, null
				, null
				);
		}
		else {
			Application.OpenURL(url);
		}
	}

	// NOAH:050
	private void onClickBannerNOAH(IUIObject obj)
	{
		if (inMove_ || !show_) {
			return;
		}

		string uid = GameContext.instance.mUserData.mUserID.ToString();
		NoahUnity.Noah.Instance.Offer(
			uid,
			NoahUnity.Noah.Orientation.BottomLeft,
			null
			);
	}

	#endregion


	/// <summary>
	/// Sets inMove_ and places the incoming banner fully truncated. Over MoveTime it then moves
	/// both banners by sign × lerp(0, BannerWidth, r), revealing the incoming one while truncating
	/// the outgoing one. For example, with next and r = 0.5, x = -230, so banner_ sits at -230 and
	/// nextBanner_ at 230, each half truncated.
	/// </summary>
	private IEnumerator moveToNext(bool next)
	{
		inMove_ = true;
		yield return null;

		float offset = next ? BannerWidth : -BannerWidth;
		float sign = next ? -1.0f : +1.0f;

		ObjectUtil.setLocalPosX(banner_, 0f);
		ObjectUtil.setLocalPosX(nextBanner_, offset + 1500f);

		spriteBanner_.Untruncate();
		if (next) {
			spriteNextBanner_.TruncateRight(0f);
		}
		else {
			spriteNextBanner_.TruncateLeft(0f);
		}

		nextBanner_.SetActive(true);
		yield return null;

		float x = 0f;
		float time = 0f;
		while (time < MoveTime) {
			time = Mathf.Min(time, MoveTime);

			float r = time / MoveTime;

			x = sign * Mathf.Lerp(0f, BannerWidth, r);
			ObjectUtil.setLocalPosX(banner_, x);
			ObjectUtil.setLocalPosX(nextBanner_, x + offset);

			if (next) {
				spriteNextBanner_.TruncateRight(r);

				spriteBanner_.TruncateLeft(1f - r);
			}
			else {
				spriteNextBanner_.TruncateLeft(r);

				spriteBanner_.TruncateRight(1f - r);
			}

			yield return null;
			time += Time.deltaTime;
		}

		// Snaps both banners to their final positions, since the loop stops short of r = 1.
		ObjectUtil.setLocalPosX(banner_, -offset);
		ObjectUtil.setLocalPosX(nextBanner_, 0f);

		spriteNextBanner_.Untruncate();
		spriteBanner_.Untruncate();

		// The outgoing banner is hidden before swap, so after the swap nextBanner_ stays inactive
		// until the next slide.
		banner_.SetActive(false);

		swap();

		inMove_ = false;
		// Clears any press begun during the slide so it cannot turn into a swipe.
		pressed_ = false;
	}

	private void hideBanner()
	{
		// Tweens 60 units above defaultY_ over 0.5 s. show_ only clears when the tween completes,
		// so clicks still work while the strip is moving.
		float y = defaultY_ + 60f;
		iTween.MoveTo(this.gameObject, iTween.Hash("y", y, "time", 0.5f, "oncomplete", "hideComplete"));
	}

	private void hideComplete()
	{
		show_ = false;
	}

	private void showBanner()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("y", defaultY_, "time", 0.5f, "oncomplete", "showComplete"));
	}

	private void showComplete()
	{
		show_ = true;
	}

	void OnDisable()
	{
		showBanner();
	}
}
