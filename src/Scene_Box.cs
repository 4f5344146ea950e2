/*
 * Drives a paged present-box screen. Start wires the buttons, plays background music and starts
 * load, which fetches one page from the server, syncs the user data and fills the scroll list in
 * batches. A row calls receive to open a confirm dialog. That dialog's callbacks check capacity
 * limits, then run receivePresent, releasePresent or SellHorsePacket. The all-get button runs
 * allGet after its own confirm dialog. The lock_ flag, set through setLock, blocks reload, paging,
 * all-get and receive while a request or rebuild runs, and task_ holds the request in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _NetTask;

using UnityEngine;

/// <summary>
/// Each PresentBoxEntry created in load is handed this instance, so its click can call receive
/// back.
/// </summary>
public class Scene_Box : CategoryIconHolder
{
		public UIButton closeButton_;
		public UIButton reloadButton_;
		public UIButton allGetButton_;
		public UIButton pageNextButton_;
		public UIButton pagePrevButton_;
		public UIScrollList scrollList_;
		public SpriteText num_;
		public SpriteText warnText_;
		public GameObject entryPrefab_;
		public GameObject campaignCommonPrefab_;
		public GameObject bgmPrefab_;
		public Camera mainCamera_;

		/// <summary>
		/// Zero-based index of the page to fetch; calcNumPages clamps it to the last page when the
		/// box shrinks.
		/// </summary>
		private int page_;
		/// <summary>
		/// Derived from mPresentBoxNum by calcNumPages and never below one, so the page clamps stay
		/// in range.
		/// </summary>
		private int numPages_;
		/// <summary>
		/// Confirm dialog of the all-get flow, destroyed by OnClickAllGetConfirm or by a tap on its
		/// mask.
		/// </summary>
		private GameObject dialog_;
		/// <summary>
		/// Request being pumped by load, receivePresent or releasePresent; while it is non-null,
		/// paging clicks are ignored, and OnDestroy terminates it.
		/// </summary>
		private TaskBase task_;
		/// <summary>
		/// Count of owned item horses, recomputed after every action that can add or remove them
		/// and compared with getMaxItemHorses before receiving.
		/// </summary>
		private int numSRAHorses_;
		/// <summary>
		/// True while a request or list rebuild runs; every click handler except close and the page
		/// buttons checks it first.
		/// </summary>
		private bool lock_;
		/// <summary>
		/// Row whose dialog is open; set in receive and cleared on cancel, on the stable-limit and
		/// item-horse-limit errors, and when a receive or release finishes.
		/// </summary>
		private PresentBoxEntry target_;
		private AudioFadeEffect bgm_;

		private const int NUMHORSE_DEFAULT = 0;
		private	const string ButtonNameOK = "受取";
		private const string ButtonNameCancel = "キャンセル";
	
		private List<HorseWarehouseEntry> sellHorseList = new List<HorseWarehouseEntry>();
		// 売却馬リスト

		private const int NumPerPage = 30;

		private	void	Awake()
		{
				GameContext.unloadAssets();
		}

		/// <summary>
		/// Runs as a coroutine: setup and the first load start at once, but the close handler and
		/// camera switch are attached only after the LevelLoader wipe has finished.
		/// </summary>
		private IEnumerator Start()
		{
				reloadButton_.SetValueChangedDelegate(
						new EZValueChangedDelegate(OnClickReload)
						);
				allGetButton_.SetValueChangedDelegate(
						new EZValueChangedDelegate(OnClickAllGet)
						);
				pageNextButton_.SetValueChangedDelegate(
						new EZValueChangedDelegate(onClickNext)
						);
				pagePrevButton_.SetValueChangedDelegate(
						new EZValueChangedDelegate(onClickPrev)
						);

				AudioDB db = GameContext.instance.mAudioDB;

				// Close plays the cancel sound; the other four buttons share one OK sound
				// instance.
				closeButton_.soundOnClick = db.get(
						AudioDB.Category.System, (int)AudioDB.System.cancel
						);
				AudioSource okSound = db.get(
						AudioDB.Category.System, (int)AudioDB.System.ok
						);
				reloadButton_.soundOnClick = okSound;
				allGetButton_.soundOnClick = okSound;
				pageNextButton_.soundOnClick = okSound;
				pagePrevButton_.soundOnClick = okSound;


				calcSRAHorses();

				// ＢＧＭ
				GameObject obj = Instantiate(
						bgmPrefab_
						) as GameObject;
				obj.transform.parent = transform;
				bgm_ = obj.GetComponent<AudioFadeEffect>();
				bgm_.play();

				setNumText();
				// 過剰スクロールを防止する。
				setLock(true);

				// load runs alongside the wipe and unlocks the screen itself when it finishes.
				StartCoroutine(load());

				LevelLoader.startWipeOut();
				while (LevelLoader.exist())	yield return(0);

				closeButton_.SetValueChangedDelegate(new EZValueChangedDelegate(OnClickClose));

				GameContext context = GameContext.instance;
				context.setMainCamera(mainCamera_);
				context.mGUICamera.gameObject.SetActive(false);	// 文字が欠けるのでアクティブ化
				context.mGUICamera.gameObject.SetActive(true);
		}

		/// <summary>
		/// Terminates a request still pending when the scene is left mid-load, mid-receive or
		/// mid-release.
		/// </summary>
		protected  override void OnDestroy()
		{
				if(task_ != null)
				{
						task_.Term();
						task_ = null;
				}
		}

		/// <summary>
		/// Counts slots that are non-null with a non-zero mUniqueID; e.g. slots [null, id 0, id 7,
		/// id 9] give 2.
		/// </summary>
		private void calcSRAHorses()
		{
				numSRAHorses_ = 0;

				foreach(ItemHorseData item in GameContext.instance.mUserData.mItemHorse)
				{
						if(item == null || item.mUniqueID == 0)
						{
								continue;
						}
						numSRAHorses_++;
				}
		}

		/// <summary>
		/// With 3 pages, page 0 shows only next, page 1 shows both, page 2 shows only prev; with 1
		/// page neither shows.
		/// </summary>
		private void setLockPageButton()
		{
				if(page_ <= 0)
				{
						pagePrevButton_.gameObject.SetActive(false);
				}
				else
				{
						pagePrevButton_.gameObject.SetActive(true);
				}
				if(numPages_ - 1 <= page_)
				{
						pageNextButton_.gameObject.SetActive(false);
				}
				else
				{
						pageNextButton_.gameObject.SetActive(true);
				}
		}

		/// <summary>
		/// Locking disables reload and hides both page buttons; unlocking restores them from page_.
		/// The all-get button is recomputed in both cases because it reads lock_.
		/// </summary>
		private void setLock(bool value)
		{
				lock_ = value;

				ObjectUtil.enableButton(!value, reloadButton_);
				if(value)
				{
						pagePrevButton_.gameObject.SetActive(false);
						pageNextButton_.gameObject.SetActive(false);
				}
				else
				{
						setLockPageButton();
				}
				setAllGetButton();
		}

		private void setAllGetButton()
		{
				uint numPresents = GameContext.instance.mUserData.mPresentBoxNum;
				// Needs all three: unlocked, at least one row in the list, and a non-zero present
				// count from user data.
				bool enabled = (
						!lock_ &&
						0 < scrollList_.Count &&
						numPresents != 0
						);
				ObjectUtil.enableButton(enabled, allGetButton_);
		}

		/// <summary>
		/// Ceiling division by 30 with a minimum of one page: 0 presents give 1 page, 30 give 1, 31
		/// give 2. page_ is clamped afterwards, so receiving enough presents to drop a page moves
		/// the view back to the new last page.
		/// </summary>
		private void calcNumPages()
		{
				int numPresents = (int)GameContext.instance.mUserData.mPresentBoxNum;
				numPages_ = numPresents / NumPerPage;
				int mod = (int)(numPresents - numPages_ * NumPerPage);
				if(0 < mod || numPresents == 0)
				{
						numPages_++;
				}
				if(numPages_ <= page_)
				{
						page_ = numPages_ - 1;
				}
				setLockPageButton();
		}

		private void setNumText()
		{
				uint numPresents = GameContext.instance.mUserData.mPresentBoxNum;
				num_.Text = numPresents.ToString();
		}

		/// <summary>
		/// Shows the CommonText entry under key WarnPresent only when the list is empty, otherwise
		/// clears it.
		/// </summary>
		private void setWarnText()
		{
				if(scrollList_.Count <= 0)
				{
						warnText_.Text = GameStatic.instance.getTable(GameStatic.TableID.CommonText).get("WarnPresent");
				}
				else
				{
						warnText_.Text = string.Empty;
				}
		}

		/// <summary>
		/// Fetches page page_. The task is pumped once per frame until STAT_DONE, and
		/// DataSyncHelper applies the reply only when reply_code is OK. The list is then rebuilt
		/// from the reply's boxes, skipping null entries and box ID 0.
		/// </summary>
		private IEnumerator load()
		{
				calcNumPages();
		
				UserData user = GameContext.instance.mUserData;

				FetchPresentBoxReqPacket packet = new FetchPresentBoxReqPacket();
				packet.mUserID = user.mUserID;
				packet.mPageNum = page_;

				task_ = new TaskBase(packet);
				FetchPresentBoxRepPacket result = null;
				bool loop = true;
				do
				{
						task_.Proc();

						TaskBase.TASK_STAT stat = task_.GetStat();
						if (stat == TaskBase.TASK_STAT.STAT_DONE)
						{
								result = task_.GetResult() as FetchPresentBoxRepPacket;
								if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
								{
										FetchPresentBoxReqPacket request =
												task_.GetRequest() as FetchPresentBoxReqPacket;
										DataSyncHelper syncHelper = new DataSyncHelper(user);
										syncHelper.Update(request, result);
								}
								loop = false;
						}
						yield return (0);
				} while (loop);

				task_.Term();
				task_ = null;

				// With no reply packet, the old rows stay as they were and the screen just
				// unlocks.
				if(result == null)
				{
						setLock(false);
						yield break;
				}
				setNumText();
				// The present count text is refreshed from the synced user data before the rows
				// are rebuilt.
				scrollList_.ClearList(true);

				CustomSlider slider = scrollList_.GetComponent<CustomSlider>();
				slider.setSliderSize();
				int count = 0;
				foreach(PresentBox present in result.mPresentBox)
				{
						if(present == null || present.mBoxID == 0)
						{
								continue;
						}
						GameObject entry = Instantiate(
								entryPrefab_
								) as GameObject;
						PresentBoxEntry personalEntry = entry.GetComponent<PresentBoxEntry>();
						personalEntry.set(
								present,
								this
								);
						scrollList_.AddItem(entry);

						// カーソルの範囲が変化しないように調整する。
						count++;
						// Every eleventh row resets the counter, resizes the slider and yields one
						// frame, so a page of 30 rows is instantiated over three frames.
						if(10 < count)
						{
								count = 0;
								slider.setSliderSize();
								yield return(0);
						}
				}
				// A final resize covers the rows added after the last batch.
				slider.setSliderSize();

				setWarnText();
				setLock(false);
		}

		/// <summary>
		/// Sends one request for every row not yet received, with UI input locked for the whole
		/// exchange. Each box ID is written at its row's list index, so received rows leave their
		/// slot unwritten.
		/// </summary>
		private IEnumerator allGet()
		{
				UserData user = GameContext.instance.mUserData;

				ReceivePresentAllReqPacket packet = new ReceivePresentAllReqPacket();
				packet.mUserID = user.mUserID;
				UIManager.instance.LockInput();
				for(int i=0; i < scrollList_.Count; ++i)
				{
						IUIListObject listObject = scrollList_.GetItem(i);
						PresentBoxEntry entry = listObject.gameObject.GetComponent<PresentBoxEntry>();
						if(entry.isReceived())
						{
								continue;
						}
						packet.mBoxID[i] = entry.presentBox_.mBoxID;
				}
				TaskBase task = new TaskBase(packet);
				// Pumped once per frame until task.End(), not by polling STAT_DONE as the other
				// requests do.
				while(!task.End())
				{
						task.Proc();
						yield return null;
				}
				task.Term();
				ReceivePresentAllRepPacket result = (ReceivePresentAllRepPacket)task.GetResult();
				DataSyncHelper syncHelper = new DataSyncHelper(user);
				syncHelper.Update(packet, result);

				task_ = null;
				if(result == null)
				{
						UIManager.instance.UnlockInput();
						setLock(false);
						yield break;
				}

				setNumText();
				// Marks each unreceived row whose box ID appears in the reply's mPresentBox list,
				// yielding a frame after every row checked.
				for(int i=0; i < scrollList_.Count; ++i)
				{
						IUIListObject listObject = scrollList_.GetItem(i);
						PresentBoxEntry entry = listObject.gameObject.GetComponent<PresentBoxEntry>();
						if(entry.isReceived())
						{
								continue;
						}
						foreach(ulong boxID in result.mPresentBox)
						{
								if(boxID == entry.presentBox_.mBoxID)
								{
										entry.receieved();
										break;
								}
						}
						yield return(0);
				}
				UIManager.instance.UnlockInput();
				// 受け取ったものを一つずつ見せる
				new GameObject("SeqGetPresents").AddComponent<SeqGetPresents>().start(result);
				scrollList_.ScrollListTo(scrollList_.ScrollPosition);

				// SRAが増えているかもしれないので取得しなおす。
				calcSRAHorses();

				setWarnText();
				setLock(false);
		}

		// Eventハンドラ
		private void OnClickClose(IUIObject obj)
		{
				// Stops the music across the scene change, destroys any map manager object and
				// runs GC before switching to Main.
				if(null != bgm_)
				{
						bgm_.stopOverScene();
				}

				if(MapManagerScript.exists())
				{
						Destroy(MapManagerScript.getInstance().gameObject);
				}
				GameContext.GC();
				GameContext.instance.ChangeScene(GameContext.Scene.Main);
		}

		private void OnClickReload(IUIObject obj)
		{
				// Ignored while a request or list rebuild holds the lock.
				if(lock_)	return;

				setLock(true);
				StartCoroutine(load());
		}

		private void OnClickAllGet(IUIObject obj)
		{
				if(lock_)	return;

				GameContext context = GameContext.instance;
				CommonDialog.CommonDialogDB db = context.mCommonDialogDB;
				// The dialog's buttons go to OnClickAllGetConfirm, and a tap on its mask goes to
				// onClickMask; both destroy dialog_.
				dialog_ = db.createDialog(
						CommonDialog.ID.PresentRecieveAll,
						OnClickAllGetConfirm,
						true,
						-22.0f
						);

				AudioSource sound = GameContext.instance.mAudioDB.get(
						AudioDB.Category.System,
						(int)AudioDB.System.kokuchi
						);
				ObjectUtil.PlayOneShot(sound);

				CommonDialog.addMaskClickDelegate(dialog_,
						new EZValueChangedDelegate(onClickMask)
						);
		}

		private void onClickNext(IUIObject obj)
		{
				// Clamped to the last page, so a click there, or while task_ is set, does nothing.
				// Otherwise the page changes before load runs.
				int pageNo = Mathf.Min(page_+1, numPages_-1);
				if(pageNo == page_)
				{
						return;
				}
				if(task_ != null)
				{
						return;
				}
				page_ = pageNo;

				setLock(true);
				StartCoroutine(load());
		}

		private void onClickPrev(IUIObject obj)
		{
				// Clamped at 0, mirroring onClickNext; page 0 or a pending task makes the click a
				// no-op.
				int pageNo = Mathf.Max(page_-1, 0);
				if(pageNo == page_)
				{
						return;
				}
				if(task_ != null)
				{
						return;
				}
				page_ = pageNo;

				setLock(true);
				StartCoroutine(load());
		}

		private void OnClickAllGetConfirm(GameObject dialog, int buttonNo)
		{
				// Negative button numbers leave the dialog open.
				if(buttonNo < 0) return;

				ObjectUtil.destroyGameObject(ref dialog_);

				// Noだったら処理しない
				if(buttonNo == 1 && !lock_)
				{
						setLock(true);
						StartCoroutine(allGet());
				}
				return;
		}

		private void onClickMask(
				IUIObject obj
				)
		{
				ObjectUtil.destroyGameObject(ref dialog_);
		}

		// 呼び出されるコールバック系
		public void receive(PresentBoxEntry entry)
		{
				// Ignored while locked. Builds a campaign dialog at z -22, with its title and body
				// taken from the TITLE and BODY parts of the box message.
				if(lock_)	return;

				GameContext context = GameContext.instance;

				GameObject obj = Instantiate(
						campaignCommonPrefab_
						) as GameObject;
				obj.transform.localPosition = new Vector3(
						0.0f, 0.0f, -22.0f
						);

				string title = MsgParser.getString(
						entry.presentBox_.mMessage,
						"TITLE"
						);

				string body = MsgParser.getString(
						entry.presentBox_.mMessage,
						"BODY"
						);

				// Stored so the dialog callbacks know which row they act on.
				target_ = entry;
				int obj_type = target_.presentBox_.mObject.mObjectType;

				CampaignCommon campaign = obj.GetComponent<CampaignCommon>();

				HorseData releaseHorse;
				// Gacha race horses get the release callback and an extra sell button, so that
				// dialog can report button 2; all other presents use the plain receive callback.
				if (ObjectUtil.isGatchaRaceHorse(obj_type, context.mItemHorseDataParam, out releaseHorse))
				{				
						campaign.set(
								obj_type,
								(int)entry.presentBox_.mObject.mNum,
								0,
								title,
								body,
								ButtonNameOK,
								OnClickReleaseConfirm
						);

						campaign.addButton2("売却");
				}
				else
				{
						campaign.set(
								obj_type,
								(int)entry.presentBox_.mObject.mNum,
								0,
								title,
								body,
								ButtonNameOK,
								OnClickReceiveConfirm
						);

				}

				AudioDB db = context.mAudioDB;
				// Left becomes cancel and right becomes OK, each with its matching system sound,
				// whatever campaign.set put there.
				UIButton left = campaign.button_;
				UIButton right = campaign.buttonRight_;
				// 文字を設定
				left.spriteText.Text = ButtonNameCancel;
				right.spriteText.Text = ButtonNameOK;
				// サウンドの設定
				left.soundOnClick = db.get(
										AudioDB.Category.System,
										(int)AudioDB.System.cancel
				);
				right.soundOnClick = db.get(
										AudioDB.Category.System,
										(int)AudioDB.System.ok
				);
		}

		/// <summary>
		/// Button 1 closes without action. Button 0 receives after a capacity check for the object
		/// type, and any other number clears target_. Each failed check opens an error dialog whose
		/// OnClickReceive callback only closes it.
		/// </summary>
		private void OnClickReceiveConfirm(GameObject dialog, int buttonNo)
		{
				Destroy(dialog);
				if(buttonNo == 1)
				{
						return;
				}
				if(buttonNo == 0)
				{
						GameContext context = GameContext.instance;
						CommonDialog.CommonDialogDB db = context.mCommonDialogDB;
						int obj_type = target_.presentBox_.mObject.mObjectType;
						if(ObjectUtil.isItemHorse(obj_type))
						{
								HorseData dummy;

								if (context.mItemHorseDataParam.TryGetItemHorseData(
										    ObjectUtil.itemIDToItemHorseID(obj_type),
										    out dummy
								    ) && dummy.IsGatchaRaceHorse())
								{
										// Active horses are non-empty, unretired entries of
										// mHorseData; the limit is the number of facilities with
										// mType 111.
										int numActiveHorses = 0;
										foreach (var item in context.mUserData.mHorseData)
										{
												if (null == item ||
												    0 == item.mUniqueID ||
												    0 != item.mRetired)
												{
														continue;
												}
												++numActiveHorses;
										}
										int max = 0;
										foreach (var fac in context.mUserData.mFacilities)
										{
												if (null != fac && 111 == fac.mType)
												{
														++max;
												}
										}
										// Example: 3 such facilities, 2 active horses and a
										// present of 2 give 4 > 3, so the stable error shows.
										if (max < (int)target_.presentBox_.mObject.mNum + numActiveHorses)
										{
												if (null != target_)
												{
														target_ = null;
												}
												
												db.createDialog(
														CommonDialog.ID.ErrorMaxStables,
														OnClickReceive,
														true,
														-22.0f
														);
												return;
										}
								}
								else
								{
										// Other item horses are checked against getMaxItemHorses
										// using the cached numSRAHorses_; e.g. 48 held plus 3
										// against a max of 50 fails.
										int total = numSRAHorses_ + (int)target_.presentBox_.mObject.mNum;
										int max = GameContext.instance.getMaxItemHorses();
										if (max < total)
										{
												if (null != target_)
												{
														target_ = null;
												}
												db.createDialog(
														CommonDialog.ID.ErrorMaxSRA,
														OnClickReceive,
														true,
														-22.0f
												);
												return;
										}
								}
						}
						else if(target_.presentBox_.mObject.mObjectType == 5)
						{
								// Type 5 adds to mExAP, capped at 999, and type 6 below adds to
								// mGP, capped at 99999. E.g. 990 + 20 = 1010 opens the FullAT
								// dialog; unlike the horse checks, target_ is kept.
								uint total = (context.mUserData.mGamePoint.mExAP + target_.presentBox_.mObject.mNum);
								if( total > 999 )
								{
										db.createDialog(
												CommonDialog.ID.FullAT,
												OnClickReceive,
												true,
												-22.0f
												);
										return;
								}
						}
						else if(target_.presentBox_.mObject.mObjectType == 6)
						{
								uint total = (context.mUserData.mGamePoint.mGP + target_.presentBox_.mObject.mNum);
								if( total > 99999 )
								{
										db.createDialog(
												CommonDialog.ID.FullGP,
												OnClickReceive,
												true,
												-22.0f
												);
										return;
								}
						}

						// All checks passed: lock, then send the receive request for target_.
						setLock(true);
						StartCoroutine(receivePresent(target_));
				}
				else
				{
						if(null != target_)
						{
								target_ = null;
						}
				}
		}

		/// <summary>
		/// Callback of the gacha horse dialog. Button 2, the added sell button, opens a sale
		/// confirmation listing mSellDP and mSellMileage; any other button takes the normal receive
		/// path.
		/// </summary>
		private void OnClickReleaseConfirm(GameObject dialog, int buttonNo)
		{
			if (2 == buttonNo)
			{
				Destroy(dialog);

				// アイテム
				GameContext context = GameContext.instance;
				int obj_type = target_.presentBox_.mObject.mObjectType;
				HorseData release_horse;

				// When the object is not a gacha race horse, button 2 is forwarded to
				// OnClickReceiveConfirm, where it only clears target_.
				if (!ObjectUtil.isGatchaRaceHorse(obj_type, context.mItemHorseDataParam, out release_horse))
				{
					// アイテム時は所持確認時の動作へ
					OnClickReceiveConfirm(dialog, buttonNo);
					return;
				}

				// 動作設定
				CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
				// The horse is handed to the dialog DB before the confirmation is created.
				db.setParam(release_horse);

				string r_title = "確認";
				string r_msg = "\n下記で売却してよろしいでしょうか？\n\n\n";
				r_msg += "DP : " + target_.presentBox_.mSellDP;
				r_msg += "\nウマコメダル : " + target_.presentBox_.mSellMileage;
				
				// The confirmation's buttons are routed to onClickSellHorse.
				CommonDialog.createInstance(true, true, false, r_title, r_msg, onClickSellHorse, null, null, true, -10.0f, true);

			}
			else
			{
			// 受け取り
			OnClickReceiveConfirm(dialog, buttonNo);
			}
	}

		/// <summary>
		/// Button 1 starts releasePresent for target_, and other non-negative buttons clear
		/// target_; negative numbers leave the dialog open.
		/// </summary>
		private void onClickReleaseConfirm2(GameObject dialog, int buttonNo)
		{
				// Yesだったら処理する。
				if(0 <= buttonNo)
				{
						ObjectUtil.destroyGameObject(ref dialog);

						if(1 == buttonNo)
						{
								setLock(true);
								StartCoroutine(releasePresent(target_));

						}
						else
						{
								target_ = null;
						}
				}
				return;
		}

		/// <summary>
		/// Button 1 starts the sale, which destroys this dialog itself; button 0 only closes it.
		/// </summary>
		private void onClickSellHorse(
			GameObject dialog,
			int buttonNo
		)
		{
			if (1 == buttonNo)
			{
				StartCoroutine(SellHorsePacket(target_, dialog));
				
			}
			else if (0 == buttonNo)
			{
				Destroy(dialog.gameObject);
			}
		}

		/// <summary>
		/// Uses the same per-frame polling as load, with input locked until the reply arrives. Only
		/// an OK reply marks the row received and refreshes the count and the item-horse total;
		/// target_ and the lock are cleared either way.
		/// </summary>
		private IEnumerator receivePresent(PresentBoxEntry entry)
		{
				UserData user = GameContext.instance.mUserData;

				ReceivePresentReqPacket packet = new ReceivePresentReqPacket();
				packet.mUserID = user.mUserID;
				packet.mBoxID = entry.presentBox_.mBoxID;
				UIManager.instance.LockInput();
				task_ = new TaskBase(packet);
				ReceivePresentRepPacket result = null;
				bool loop = true;
				do
				{
						task_.Proc();

						TaskBase.TASK_STAT stat = task_.GetStat();
						if (stat == TaskBase.TASK_STAT.STAT_DONE)
						{
								result = task_.GetResult() as ReceivePresentRepPacket;
								if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
								{
										ReceivePresentReqPacket request =
												task_.GetRequest() as ReceivePresentReqPacket;
										DataSyncHelper syncHelper = new DataSyncHelper(user);
										syncHelper.Update(request, result);
								}
								loop = false;
						}
						yield return (0);
					Debug.Log("loop=" + loop.ToString());
				} while (loop);
				UIManager.instance.UnlockInput();

				ObjectUtil.destroyTask(ref task_);
				if(result != null && result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
						entry.receieved();
						setNumText();
						calcSRAHorses();
				}
				target_ = null;
				setLock(false);
		}

		/// <summary>
		/// Shared close handler for the error and DoneRelease dialogs; negative button numbers are
		/// ignored.
		/// </summary>
		private void OnClickReceive(GameObject dialog, int buttonNo)
		{
				if(0 <= buttonNo)
				{
						Destroy(dialog);
				}
		}

		/// <summary>
		/// Sends the receive request with mDeleteRequest set to 1. On an OK reply for a gacha race
		/// horse, a DoneRelease dialog is shown with that horse. The row is then found by its
		/// GameObject and removed from the list.
		/// </summary>
		private IEnumerator releasePresent(PresentBoxEntry entry)
		{
				GameContext context = GameContext.instance;

				ReceivePresentReqPacket packet = new ReceivePresentReqPacket();
				packet.mUserID = context.mUserData.mUserID;
				packet.mBoxID = entry.presentBox_.mBoxID;
				packet.mDeleteRequest = 1;

				task_ = new TaskBase(packet);
				ReceivePresentRepPacket result = null;
				bool loop = true;
				do
				{
						task_.Proc();

						TaskBase.TASK_STAT stat = task_.GetStat();
						if (stat == TaskBase.TASK_STAT.STAT_DONE)
						{
								result = task_.GetResult() as ReceivePresentRepPacket;
								if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
								{
										ReceivePresentReqPacket request =
												task_.GetRequest() as ReceivePresentReqPacket;
										DataSyncHelper syncHelper = new DataSyncHelper(context.mUserData);
										syncHelper.Update(request, result);

										int obj_type = target_.presentBox_.mObject.mObjectType;

										HorseData release_horse;
										if (ObjectUtil.isGatchaRaceHorse(obj_type, context.mItemHorseDataParam, out release_horse))
										{
											CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
											db.setParam(release_horse);
											db.createDialog(
												CommonDialog.ID.DoneRelease,
												OnClickReceive
												);
										}
								}

								loop = false;
						}
						yield return (0);
				} while (loop);
				ObjectUtil.destroyTask(ref task_);
				if(result != null && result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
						for(int i=0; i< scrollList_.Count; ++i)
						{
								if(entry.gameObject == scrollList_.GetItem(i).gameObject)
								{
										scrollList_.RemoveItem(i,true);
										break;
								}
						}
						setNumText();
						calcSRAHorses();

				}
				target_ = null;
				setLock(false);
		}

		/// <summary>
		/// Sells the row's box ID, placed in slot 0 of a 32-slot array, with input locked. A
		/// missing or failed reply ends the coroutine with the row left in place. On success it
		/// shows a completion dialog and replaces mGamePoint with the reply's. It then adds
		/// mMileageNum to the inventory entry of object type 12. Nulling testTask ends the loop,
		/// after which the row is removed.
		/// </summary>
		private IEnumerator	SellHorsePacket(PresentBoxEntry entry, GameObject dialog)
		{
			Destroy(dialog);

			SellHorseReqPacket request = new SellHorseReqPacket();
			request.mUserID = GameContext.instance.mUserData.mUserID;
			ulong [] entrys = new ulong[32];

			entrys[0] = entry.presentBox_.mBoxID;
			request.mBoxID = entrys;

			TaskBase testTask = new TaskBase(request);

			UIManager.instance.LockInput();
			while (null != testTask)
			{
				testTask.Proc();

				TaskBase.TASK_STAT stat = testTask.GetStat();
				if (stat == TaskBase.TASK_STAT.STAT_DONE)
				{
					SellHorseRepPacket result = testTask.GetResult() as SellHorseRepPacket;
					if (result == null || result.mServerResult.reply_code != SERVER_RESULT.SERVER_RESULT_OK)
					{
						testTask.Term();
						UIManager.instance.UnlockInput();
						yield break;
					}

					// ダイアログの生成
					string r_title = "確認";
					string r_msg = "\n無事に売却が\n成功いたしました";
					CommonDialog.createInstance(
						false,
						true,
						false,
						r_title,
						r_msg,
						onClickSellHorseAfter,
						null, null, true, -10.0f, true);

					// 表示内容の変更
					GamePoint gamepoint = result.mGamePoint;
					GameContext.instance.mUserData.mGamePoint = gamepoint;

					// ウマコメダルの取得
					bool is_find = true;
					// for文でウマコメダルの所持数を探す
					for(int i = 0; i < GameContext.instance.mUserData.mInventories.Length; i++)
					{
						ObjectData obj_data = GameContext.instance.mUserData.mInventories[i];

						//もしウマコメダルだったら実行
						if (obj_data.mObjectType == 12)
						{
							//ウマコメダルの所持数を増やす
							GameContext.instance.mUserData.mInventories[i].mNum = GameContext.instance.mUserData.mInventories[i].mNum + result.mMileageNum;
							is_find = false;
							break;
						}
					}
					// No type-12 entry was found, so a new one is appended holding just the
					// reply's mileage.
					if (is_find)
					{
						//新規でウマコメダルを入手した場合
						ObjectData mile_obj = new ObjectData();
						mile_obj.mObjectType = 12;
						mile_obj.mNum = mile_obj.mNum + result.mMileageNum;

						int inve_len = GameContext.instance.mUserData.mInventories.Length;
						// Grows the inventory by one through a copy; e.g. 4 entries become 5, with
						// the new entry at index 4.
						ObjectData[] keep_array = new ObjectData[inve_len + 1];

						// 配列の長さを１つ延ばす
						for (int i = 0; i < GameContext.instance.mUserData.mInventories.Length; i++)
						{
							keep_array[i] = GameContext.instance.mUserData.mInventories[i];
						}
						keep_array[inve_len] = mile_obj;
						GameContext.instance.mUserData.mInventories = keep_array;
					}
					testTask.Term();
					testTask = null;
				}
				yield return null;
			}

			UIManager.instance.UnlockInput();
			for(int i=0; i< scrollList_.Count; ++i)
			{
				if(entry.gameObject == scrollList_.GetItem(i).gameObject)
				{
					scrollList_.RemoveItem(i,true);
					break;
				}
			}
		}

		/// <summary>
		/// Only closes the completion dialog; the list was already updated by SellHorsePacket.
		/// </summary>
		private	void onClickSellHorseAfter(GameObject dialog, int buttonNo)
		{
			Destroy(dialog);
		}
}
