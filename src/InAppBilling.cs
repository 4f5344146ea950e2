/*
 * Wraps an Android billing object that comes from a native util class, and checks each purchase
 * with the game server. One instance lives on a GameObject that initialize finds or creates.
 * Native callbacks arrive by method name and add item IDs to itemList_. updateTask then sends each
 * item's JSON and signature for checking, shows the rewards, reports analytics and consumes
 * accepted items. A non-null task_ marks a check in progress and keeps a second one from starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using _NetTask;

public class InAppBilling : MonoBehaviour {
	private const string Name = "InAppBilling";
	private static InAppBilling instance_ = null;

	private AndroidJavaObject billing_;
	private TaskBase task_ = null;

	private List<string> itemList_ = new List<string>();

	public static InAppBilling getInstance()
	{
		return instance_;
	}

	/// <summary>
	/// Reuses a scene object named InAppBilling if it carries the component. Otherwise it creates
	/// one that survives scene loads. Once instance_ is set, further calls do nothing.
	/// </summary>
	public static void initialize()
	{
		if( null == instance_ ) {
			GameObject gameObject = GameObject.Find( Name );
			if( null != gameObject ) {
				instance_ = gameObject.GetComponent<InAppBilling>();
				if( null != instance_ ) {
					return;
				}
			}

			gameObject = new GameObject( Name );
			instance_ = gameObject.AddComponent<InAppBilling>();
			GameObject.DontDestroyOnLoad( gameObject );
		}
	}

	public static void terminate()
	{
		if( null != instance_ ) {
			GameObject.Destroy( instance_.gameObject );
			instance_ = null;
		}
	}

	/// <summary>
	/// Returns false if billing is unavailable. If the inventory is not loaded yet, it starts a
	/// query and returns false, so a later call can return true.
	/// </summary>
	public static bool isSupported()
	{
		if( null == instance_ || null == instance_.billing_ ) {
			return false;
		}

		if( !instance_.hasInventory() ) {
			instance_.queryInventory();
			return false;
		}

		return true;
	}

	void Awake()
	{
		// If the util class or getBilling gives null, billing_ stays null. The instance methods
		// that call billing_ need it to be set, and isSupported checks this.
		if( null != Binding.utilClass_ ) {
			billing_ = Binding.utilClass_.CallStatic<AndroidJavaObject>( "getBilling" );
			if( null != billing_ ) {
				if( !isSetupDone() ) {
					startSetup();
				}
			}
		}
	}

	void OnDestroy()
	{
		// Any running check task is stopped before the Java object is released.
		ObjectUtil.destroyTask( ref task_ );

		if( null != billing_ ) {
			billing_.Dispose();
			billing_ = null;
		}

		instance_ = null;
	}

	public bool isSetupDone()
	{
		bool result = billing_.Call<bool>( "isSetupDone" );
		return result;
	}

	public void startSetup()
	{
		billing_.Call( "startSetup" );
	}

	public bool hasInventory()
	{
		bool result = billing_.Call<bool>( "hasInventory" );
		return result;
	}

	void queryInventory()
	{
		billing_.Call<bool>( "queryInventory" );
	}

	public int getNumPurchases()
	{
		int result = billing_.Call<int>( "getNumPurchases" );
		return result;
	}

	void enumeratePurchases()
	{
		itemList_.Clear();
		// The native side reports each purchase to enumCallback by name. enumCallback treats a
		// null or empty ID as the end of the list.
		billing_.Call( "enumPurchases", new System.Object[]{ "enumCallback" } );
	}

	void enumCallback( string itemID )
	{
		// At the end of the list, a check starts only if IDs were collected and no task is
		// running. For example, "A", "B", "" leads to one updateTask run over both IDs.
		if( string.IsNullOrEmpty( itemID ) ) {
			if( 0 < itemList_.Count ) {
				if( null == task_ ) {
					StopAllCoroutines();
					StartCoroutine( updateTask() );
				}
			}
		}
		else {
			itemList_.Add( itemID );
		}
	}

	public int getNumSkuDetails()
	{
		int result = billing_.Call<int>( "getNumSkuDetails" );
		return result;
	}

	public string getSkuPrice( string sku )
	{
		string result = billing_.Call<string>( "getSkuPrice", new System.Object[]{ sku } );
		return ( null != result ) ? result : string.Empty;
	}

	/// <summary>
	/// Each call moves at most one step forward: setup first, then an inventory query. It does
	/// nothing while a check is running. A successful query later enumerates purchases through
	/// onQueryInventoryFinished.
	/// </summary>
	public void restart()
	{
		if( !isSetupDone() ) {
			startSetup();
			return;
		}

		if( null != task_ ) {
			return;
		}

		queryInventory();
	}

	public void consumeRemains()
	{
		if( !isSetupDone() ) {
			startSetup();
			return;
		}

		if( !hasInventory() ) {
			queryInventory();
			return;
		}

		if( null != task_ ) {
			return;
		}

		if( 0 < getNumPurchases() ) {
			enumeratePurchases();
		}
	}

	/// <summary>
	/// Buying is refused while any purchase is still unconsumed. A refusal, or a failed native buy,
	/// shows the error dialog and returns false.
	/// </summary>
	public bool buy( string itemID, string extraData )
	{
		bool result = ( 0 >= getNumPurchases() );
		if( result ) {
			result = billing_.Call<bool>( "buy", new object[]{ itemID, extraData } );
		}

		if( !result ) {
			string title = " 課金処理エラー ";
			string message = " 購入処理中です ";
			Binding.ShowSystemDialog (title, message);
		}

		return result;
	}

	bool consume( string itemID )
	{
		return billing_.Call<bool>( "consume", new object[]{ itemID } );
	}

	string getJson( string itemID )
	{
		if( string.IsNullOrEmpty( itemID ) ) {
			return null;
		}

		string json = billing_.Call<string>( "getJson", new object[]{ itemID } );

		return json;
	}

	string getSignature( string itemID )
	{
		if( string.IsNullOrEmpty( itemID ) ) {
			return null;
		}

		string signature = billing_.Call<string>( "getSignature", new object[]{ itemID } );

		return signature;
	}

	void erasePurchase( string itemID )
	{
		itemList_.Remove( itemID );
		billing_.Call( "erasePurchase", new object[]{ itemID } );
	}

	void onSetupFinished( string message )
	{
	}

	/// <summary>
	/// Only a message that parses to 0 starts enumeration. Empty, non-numeric or nonzero messages
	/// are ignored.
	/// </summary>
	void onQueryInventoryFinished( string message )
	{
		if( string.IsNullOrEmpty( message ) ) {
			return;
		}

		int code;
		if( !int.TryParse( message, out code ) ) {
			return;
		}

		if( 0 != code ) {
			return;
		}

		enumeratePurchases();
	}

	void onPurchaseFailed( string message )
	{
	}

	/// <summary>
	/// The ID is always recorded, but a check starts only when no task is running.
	/// </summary>
	void onPurchaseSucceeded( string itemID )
	{
		if( !string.IsNullOrEmpty( itemID ) ) {
			itemList_.Add( itemID );
		}

		if( null != task_ ) {
			return;
		}

		StopAllCoroutines();
		StartCoroutine( updateTask() );
	}

	System.Collections.IEnumerator updateTask()
	{
		// The array is a copy of the list, so IDs added or erased by callbacks during this
		// coroutine do not change the loop.
		string[] itemIDs = itemList_.ToArray();
		for( int i = 0; i < itemIDs.Length; ++i ) {
			VerifyIABReqPacket packet = new VerifyIABReqPacket();
			packet.mJson = getJson( itemIDs[ i ] );
			packet.mSignature = getSignature( itemIDs[ i ] );
			packet.mUserID = GameContext.instance.mUserData.mUserID;

			task_ = new TaskBase( packet );
			while( null != task_ ) {
				// The task is advanced once per frame. Statuses other than done or error keep
				// waiting.
				yield return 0;
				task_.Proc();

				switch( task_.GetStat() ) {
				case TaskBase.TASK_STAT.STAT_DONE:
					{
						VerifyIABRepPacket reply = (VerifyIABRepPacket)task_.GetResult();

						switch( reply.mServerResult.reply_code ) {
						case SERVER_RESULT.SERVER_RESULT_OK:
							{
								int numSkuDetails = getNumSkuDetails();
								Debug.Log( "getNumSkuDetails() = " + numSkuDetails );

								string itemID = itemIDs[ i ];
								string localizedPrice = getSkuPrice( itemID );
								// buyPrice is the first run of digits in the item ID. For example,
								// "coin_500_ex" gives "500", which parses to price 500. An ID with
								// no digits gives an empty string and price 0.
								string buyPrice = Regex.Match(itemID, @"\d+").Value;

															
								//LTV計測はこのタイミングで送信
								string userID = GameContext.instance.mUserData.mUserID.ToString (); 
								FoxPlugin.addParameter("_sku", itemID); 
								FoxPlugin.addParameter("_price", buyPrice); 
								FoxPlugin.sendLtv(2056, userID); //LTVのイベントリングID（イベントID）

								//イベント計測
								//Event Label は「 CP 」か「 CP_EX 」
								string	eventLabel = "CP";
								// IDs ending in "ex", in any letter case, are reported with the
								// CP_EX label.
								if (itemID.ToLower().EndsWith("ex"))
								{
									eventLabel = "CP_EX";
								}
								//ここから↓金額（小数点付き）を入れるので Transaction や Geinはこの通りに入れてください
								double price = 0;
								double.TryParse(buyPrice, out price);
								int transaction = 1;
								string currency = "JPY";
								FoxPlugin.sendEventPurchase("DOCM_Purchase", "Android", userID , null, itemID, eventLabel, price, transaction, currency); //Android or iOS

								//数
								int			itemcnt = 0;
								int			horsecnt = 0;

								//数( アイテム )
								for (int j = 0; j < reply.mObjectData.Length; j++)
								{
									if (reply.mObjectData[j].mObjectType != (int)OBJECT_TYPE.NONE)
									{
										itemcnt++;
									}
								}

								//数( 馬 )
								for (int j = 0; j < reply.mItemHorse.Length; j++)
								{
									if (reply.mItemHorse[j].mUniqueID != 0)
									{
										horsecnt++;
									}
								}

								// Counts filled item slots plus horses with a nonzero ID. A total
								// above one opens the multi-reward popup. Otherwise the single
								// dialog shows mObjectData[0].
								int		allcnt = itemcnt + horsecnt;

								// 2つ以上通ったら
								if (1 < allcnt )
								{
										// ポップアップ生成
										GameObject	        prefab = AssetBundleManager.ResourcesLoad ("ShopGetMultiPrefab") as GameObject;
										if (prefab)
										{
												GameObject	obj = Instantiate (prefab) as GameObject;
												obj.GetComponent<ShopGetMulti> ().set (reply.mObjectData, reply.mItemHorse, allcnt, OnClickFinish);
												ObjectUtil.setLocalPosZ(obj, -15.0f);
										}
								}
								else
								{
										ItemGetDialog.createInstance (reply.mObjectData[0], OnClickFinish, true, true, -22.0f, ItemGetDialog.BackType.Normal);
								}

								// A purchase is consumed only when the server accepts it or
								// reports it invalid. Duplicate and other results leave it
								// unconsumed.
								consume( itemIDs[ i ] );
							}
							break;

						case SERVER_RESULT.SERVER_RESULT_NG_IAP_DUPLICATE:
							{
								// この場合は何もしない
							}
							break;
						case SERVER_RESULT.SERVER_RESULT_NG_IAP_VERIFY_INVALID:
							{
								consume( itemIDs[ i ] );
							}
							break;

						//既にこの商品を2個以上持っているため、消費されませんでした
						case SERVER_RESULT.SERVER_RESULT_NG_IAP_IGNORED:
							{
							}
							break;


						case SERVER_RESULT.SERVER_RESULT_NG_EX_AP_FULL:
							{
							}
							break;

						case SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_FULL:
							{
							}
							break;

						default:
							break;
						}

						// Every done reply, whatever its code, updates the user data and clears
						// task_ before the next ID.
						VerifyIABReqPacket request = (VerifyIABReqPacket)task_.GetRequest();
						DataSyncHelper helper = new DataSyncHelper( GameContext.instance.mUserData );
						helper.Update( request, reply );
						ObjectUtil.destroyTask( ref task_ );
						Scene_Shop.UpdateNumLimitsGlobal (reply.mShoppingMenuID);
					}
					break;

				case TaskBase.TASK_STAT.STAT_ERROR:
					{
						VerifyIABRepPacket reply = (VerifyIABRepPacket)task_.GetResult();
						ObjectUtil.destroyTask( ref task_ );

						string title = " 課金処理エラー ";
						string message = " エラーが起きたのでタイトルに戻ります ";
						Binding.ShowSystemDialog( title, message );
						GameContext.instance.Reboot();
					}
					break;
				}
			}
		}
	}

	void OnClickFinish( GameObject dialog, int buttonNo )
	{
		// A negative button number leaves the dialog open.
		if( 0 <= buttonNo ) {
			GameObject.Destroy( dialog );
		}
	}

	void onConsumeFailed( string itemID )
	{
	}

	void onConsumeSucceeded( string itemID )
	{
		// A native consume success removes the ID from the list and from the native record.
		erasePurchase( itemID );
	}

}
