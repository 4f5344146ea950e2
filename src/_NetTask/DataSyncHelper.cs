/*
 * Mirrors server replies into one local UserData object so the client's copy of player state
 * follows each request. Each public Update overload takes a request packet and its reply packet;
 * most act only when reply_code is SERVER_RESULT_OK. They then apply the reply through private
 * helpers, which insert, replace or remove entries in the UserData arrays and keep each matching
 * mXxxLen counter equal to the new array length. UpdateInventoryItem is the shared route for item
 * counts: by object type it changes game point fields, ignores some ranges, sets nickname flag
 * bits, or edits the inventory list. Several handlers must read existing state, such as equipment
 * or whether a horse exists, before deleting it, so their order of steps matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

namespace _NetTask
{
    /// <summary>
    /// Keeps one UserData reference in mUserData and edits it in place on every call; only the
    /// GetUserData reply swaps in a different UserData object.
    /// </summary>
    public class DataSyncHelper
    {
        /// <summary>
        /// 公開データ
        /// </summary>
		private UserData	mUserData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataSyncHelper(UserData userData)
		{
			// The reference is stored as given, so every change made here is visible to any other
			// code holding the same UserData until a GetUserData reply replaces the field.
			mUserData = userData;
		}

        /// <summary>
        /// 馬データの更新
        /// </summary>
		private void UpdateHorseData(HorseData horse)
		{
			// Linear search keyed by mUniqueID; the first match is updated and the method returns,
			// otherwise the horse is appended after the loop.
			for (int i = 0; i < mUserData.mHorseData.Length; ++i) {
				HorseData ownHorse = mUserData.mHorseData [i];
				if (ownHorse.mUniqueID == horse.mUniqueID) {
					// The array slot keeps its existing HorseData object; the incoming horse
					// object itself is not stored when a match is found, only its values.
					ownHorse.FromArray(horse.ToArray());			// 一度バイトデータに書き出してからメンバを設定する。ポインタで持っている箇所に反映させるため
					return;
				}
			}
			// 見つからない場合新しく追加する
			int oldLen = mUserData.mHorseData.Length;
			// Array.Resize allocates a longer array and copies the old elements, then the new
			// horse goes in the last slot; e.g. with 3 horses the array becomes length 4, the
			// horse lands at index 3 and mHorseDataLen becomes 4.
			System.Array.Resize<HorseData>(ref mUserData.mHorseData, oldLen + 1 );
			mUserData.mHorseData [oldLen] = horse;
			mUserData.mHorseDataLen = (uint)(oldLen + 1);
		}

        /// <summary>
        /// 馬データの削除
        /// </summary>
		private void DeleteHorseData(ulong horseID )
		{
			// Existence is checked first because the shrinking below always drops one slot and
			// would lose a horse if the ID were not present.
			bool		isTargetExist	= System.Array.Exists(mUserData.mHorseData, delegate(HorseData horse) { 
				return horse.mUniqueID == horseID;						// horseIDの馬が存在する
			}) ;

			//引退した馬がすでにいなければ配列を削除する必要がない
			if (!isTargetExist) {
				return;
			}
			// The original array is kept as the source because Resize replaces mHorseData with a
			// copy missing its last element. E.g. IDs [7,9,4] deleting 9: the resize gives [7,9],
			// and the loop then rewrites it from the original as [7,4].
			HorseData[] beforeUserHorseData	= mUserData.mHorseData;
			System.Array.Resize<HorseData>(ref mUserData.mHorseData, mUserData.mHorseData.Length - 1 ) ;
			mUserData.mHorseDataLen	= (uint)mUserData.mHorseData.Length ;

			int horseIdx	= 0 ;
			// Every entry except the target is copied forward in its original order, closing the
			// gap left by the removed horse.
			foreach(var horse in beforeUserHorseData ){
				if (horse.mUniqueID == horseID) {
					continue;
				}
				mUserData.mHorseData[horseIdx]	= horse ;
				horseIdx	+= 1 ;
			}

		}

        /// <summary>
        /// アイテム馬データの追加
        /// </summary>
		private void AppendItemHorse( ItemHorseData item )
		{
			// Appends without checking for an existing mUniqueID, so each call grows mItemHorse by
			// exactly one, and calling twice with the same item adds it twice.
			int oldLen = mUserData.mItemHorse.Length;
			System.Array.Resize<ItemHorseData>(ref mUserData.mItemHorse ,oldLen + 1);
			mUserData.mItemHorse[oldLen] = item;
			mUserData.mItemHorseLen = (uint)(oldLen + 1);
		}

        /// <summary>
        /// アイテム馬データの除去
        /// </summary>
		private void RemoveItemHorse( ulong uniqueID )
		{
			// Returns with no change when no item horse has this ID, so the one-shorter allocation
			// below only runs when an entry will be dropped.
			if (!System.Array.Exists(mUserData.mItemHorse, delegate(ItemHorseData item) {
					return item.mUniqueID == uniqueID;
				})) {
				return;
			}
			// Builds a new array one element shorter and copies every non-matching entry in order;
			// the field is replaced only after the copy, together with mItemHorseLen.
			ItemHorseData[] oldItemHorse = mUserData.mItemHorse ;
			ItemHorseData[] newItemHorse = new ItemHorseData[oldItemHorse.Length - 1] ;

			int curNew = 0 ;
			for ( int curOld = 0; curOld < mUserData.mItemHorse.Length; ++curOld ) {
				if ( mUserData.mItemHorse[curOld].mUniqueID != uniqueID ) {
					newItemHorse[curNew++] = oldItemHorse[curOld] ;
				}
			}

			mUserData.mItemHorseLen = (uint)newItemHorse.Length ;
			mUserData.mItemHorse = newItemHorse ;
		}

        /// <summary>
        /// 施設データの更新
        /// </summary>
		private void UpdateFacility( FacilityData facility )
		{
			// Same insert-or-update pattern as UpdateHorseData, keyed by mFacID instead of a horse
			// ID.
			for (int i = 0; i < mUserData.mFacilities.Length; ++i) {
				FacilityData ownFacility = mUserData.mFacilities [i];
				if (ownFacility.mFacID == facility.mFacID) {
					// As with horses, the existing FacilityData object stays in the array and
					// receives the new values, so references to it elsewhere see the change.
					ownFacility.FromArray(facility.ToArray());				// 一度バイトデータに書き出してからメンバを設定する。ポインタで持っている箇所に反映させるため
					return;
				}
			}
			// 見つからない場合
			// 新しく追加する
			int oldLen = mUserData.mFacilities.Length;
			// New facility: the array grows by one and mFacilitiesLen is set to the new length.
			System.Array.Resize<FacilityData>(ref mUserData.mFacilities, oldLen + 1);
			mUserData.mFacilities[oldLen] = facility;
			mUserData.mFacilitiesLen = (uint)(oldLen + 1);
		}

        /// <summary>
        /// 施設データの削除
        /// </summary>
		private void DeleteFacilityData(uint facID)
		{
			// Deletion resets the first matching slot to a fresh FacilityData rather than
			// shrinking the array, so mFacilities.Length and mFacilitiesLen stay the same.
			for (int i = 0; i < mUserData.mFacilities.Length; ++i) {
				if (mUserData.mFacilities [i].mFacID == facID) {
					mUserData.mFacilities [i] = new FacilityData();
					return;
				}
			}
		}

        /// <summary>
        /// ゲームポイントの更新
        /// </summary>
		private void UpdateGamePoint(GamePoint gp )
		{
			// Values go into the existing GamePoint object rather than replacing it, so any code
			// holding mUserData.mGamePoint sees the new points; the gp argument itself is not
			// kept.
			mUserData.mGamePoint.FromArray(gp.ToArray());		// 一度バイトデータに書き出してからメンバを設定する。ポインタで持っている箇所に反映させるため
		}

        /// <summary>
        /// アイテムの更新
        /// </summary>
		private void UpdateInventoryItem( ushort type, int num )
		{
			// num may be negative for consumption; the type decides whether the change lands on a
			// game point field, is ignored, sets a flag bit, or edits the inventory list.
			switch (type) {
			case (ushort)OBJECT_TYPE.OBJ_TYPE_DP:
				// A negative num cast to uint wraps, and the unsigned addition wraps back, so the
				// net effect is a subtraction; e.g. mDP 100 with num -30 ends at 70.
				mUserData.mGamePoint.mDP	+= (uint)num;
				break;

			case (ushort)OBJECT_TYPE.OBJ_TYPE_CP:
			// Both CP object types add into the same mCP counter.
			case (ushort)OBJECT_TYPE.OBJ_TYPE_CHAMPION_CP:
				mUserData.mGamePoint.mCP	+= (uint)num;
				break;

			case (ushort)OBJECT_TYPE.OBJ_TYPE_OWNERRANK_EXP:	// オーナーランク経験値
				// The owner rank is looked up before and after adding experience; if the rank
				// changes, AP is refilled to mAPMax, and if it stays the same AP is left alone.
				uint befor_exp	= mUserData.mGamePoint.mEXP;
				mUserData.mGamePoint.mEXP	+= (uint)num;
				uint cur_exp	= mUserData.mGamePoint.mEXP;
				if (OwnerRankExpTable.GetRank(befor_exp) != OwnerRankExpTable.GetRank(cur_exp)) {
					mUserData.mGamePoint.mAP = mUserData.mGamePoint.mAPMax;
				}
				break;

			case (ushort)OBJECT_TYPE.OBJ_TYPE_AP:		
				mUserData.mGamePoint.mAP	+= (uint)num;
				break;

			case (ushort)OBJECT_TYPE.OBJ_TYPE_EX_AP:	// 特別AP
				mUserData.mGamePoint.mExAP	+= (uint)num;
				break;
			
			case (ushort)OBJECT_TYPE.OBJ_TYPE_GP:   
				mUserData.mGamePoint.mGP	+= (uint)num;
				// GP is capped after adding; e.g. mGP 99990 plus 20 gives 100010, which is clamped
				// to 99999.
				if (99999 < mUserData.mGamePoint.mGP){
					mUserData.mGamePoint.mGP	= 99999 ;
				}
				break;

			// Mileage point objects change nothing in the local data.
			case (ushort)OBJECT_TYPE.OBJ_TYPE_MILEAGE_POINT:
				/// アイテムに表示するときは、基本100倍
				break;
			default:
				// コントローラーは何もしない
				const short	CONTROLLER_ITEM_BEGIN_TYPE = 5000 ;
				const short CONTROLLER_ITEM_END_TYPE	= 14999;

				// Types 5000 through 14999, both ends included, return without touching the
				// inventory or game points.
				if(CONTROLLER_ITEM_BEGIN_TYPE <= type && type <= CONTROLLER_ITEM_END_TYPE) {
					return;
				}

				// 名前置物アイテムコード
				const short NICK_NAME_ITEM_BEGIN_TYPE	= 15000;
				const short NICK_NAME_ITEM_END_TYPE		= 18998;

				// The upper bound here is exclusive, so types 15000 through 18997 count as
				// nickname items; e.g. type 15007 sets flag bit 7, and none of these types is ever
				// added to the inventory list.
				if (NICK_NAME_ITEM_BEGIN_TYPE <= type && type < NICK_NAME_ITEM_END_TYPE) {
					// 名前置物アイテムの場合、getしたアイテムFlagを立てます
					var	bitArray	= new BitArray(mUserData.mPlayData.mNickNameFlag);
					int index	= type - NICK_NAME_ITEM_BEGIN_TYPE ;
					bitArray.Set(index, true);
					bitArray.CopyTo(mUserData.mPlayData.mNickNameFlag, 0);
					return;
				}

				// Other types use the first inventory slot with the same mObjectType; the count is
				// adjusted in place, and a new slot is appended only when no slot has this type.
				for (int i = 0; i < mUserData.mInventories.Length; ++i) {
					ObjectData obj = mUserData.mInventories [i];
					if (obj.mObjectType == type) {
						obj.mNum += (uint)num;
						// mNum is unsigned, so this test is true only at exactly zero; e.g. 2 plus
						// (uint)-2 wraps to 0. The slot is then freed by setting its type to NONE,
						// and later lookups for this type skip it and append a new slot instead.
						if (obj.mNum <= 0)
						{
							obj.mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_NONE ;
							obj.mNum = 0;
						}
						return;
					}
				}
				// 見つからない場合
				// 新しく追加する
				int oldLen = mUserData.mInventories.Length;
				// Appending grows mInventories by one and mInventoriesLen is set to match; a freed
				// NONE slot is not reused here.
				System.Array.Resize<ObjectData>( ref mUserData.mInventories, oldLen + 1);
				mUserData.mInventories[oldLen] = new ObjectData();
				mUserData.mInventories[oldLen].mObjectType = type;
				mUserData.mInventories[oldLen].mNum = (uint)num;
				mUserData.mInventoriesLen = (uint)(oldLen + 1);
				break;
			}
        }

        /// <summary>
        /// トレーニングブーストデータの更新
        /// </summary>
		private void UpdateTrainingBoost( TrainingBoostData bst )
		{
			// Insert-or-update keyed by mHorseUniqueID; a match has its array element replaced by
			// the incoming object itself.
			for (int i = 0; i < mUserData.mTrainingBoostData.Length; ++i) {
				if (mUserData.mTrainingBoostData[i].mHorseUniqueID == bst.mHorseUniqueID)
				{
					mUserData.mTrainingBoostData[i] = bst;
					return;
				}
			}
			// 見つからない場合
			// 新しく追加する
			int oldLen = mUserData.mTrainingBoostData.Length;
			System.Array.Resize<TrainingBoostData>(ref mUserData.mTrainingBoostData, oldLen + 1 );
			mUserData.mTrainingBoostData[oldLen] = new TrainingBoostData() ;
			mUserData.mTrainingBoostData[oldLen] = bst;
			mUserData.mTrainingBoostDataLen = (uint)(oldLen + 1);
		}

        /// <summary>
        /// クエストデータの更新
        /// </summary>
		private void UpdateQuestData( QuestData[] data )
		{
			// The quest list is replaced as a whole by the given array, and the length is taken
			// from it; no merge with the old quests takes place.
			mUserData.mQuestDataLen = (uint)data.Length ;
			mUserData.mQuestData = data ;
		}

        /// <summary>
        /// フレンドデータの更新
        /// </summary>
		public void UpdateFriendData(FriendData friend) 
		{
			// Public insert-or-update keyed by mUserID; the matching element is replaced by the
			// passed FriendData object.
			for (int i = 0; i < mUserData.mFriendData.Length; ++i){
				if (mUserData.mFriendData[i].mUserID == friend.mUserID){
					mUserData.mFriendData[i] = friend;
					return;
				}
			}
			// 見つからない場合
			// 新しく追加する
			int oldLen = mUserData.mFriendData.Length;
			System.Array.Resize<FriendData>( ref mUserData.mFriendData,oldLen + 1);
			mUserData.mFriendData[oldLen] = friend;
			mUserData.mFriendDataLen = (uint)(oldLen + 1);
		}

		/// <summary>
		/// 馬データのreliance更新
		/// </summary>
		public void UpdateHorseReliance(HorseData horse) 
		{
			// Only mReliance is copied onto the matching horse, and an unknown horse is not added.
			for (int i = 0; i < mUserData.mHorseData.Length; ++i) {
				HorseData ownHorse = mUserData.mHorseData [i];
				if (ownHorse.mUniqueID == horse.mUniqueID) {
					ownHorse.mReliance = horse.mReliance;		// relianceだけ更新すればOK
					return;
				}
			}
		}

		/// <summary>
		/// 急成長データ更新
		/// </summary>
		private void UpdateGrowHorseData( GrowHorseData grow )
		{
			// Insert-or-update for grow records keyed by mUniqueID, with the same append path and
			// mGrowHorseDataLen update as the other lists.
			for (int i = 0; i < mUserData.mGrowHorseData.Length; ++i) {
				if (mUserData.mGrowHorseData[i].mUniqueID == grow.mUniqueID) {
					mUserData.mGrowHorseData[i] = grow;
					return;
				}
			}
			// 見つからない場合
			// 新しく追加する
			int oldLen = mUserData.mGrowHorseData.Length;
			System.Array.Resize<GrowHorseData>(ref mUserData.mGrowHorseData, oldLen + 1);
			mUserData.mGrowHorseData[oldLen] = grow;
			mUserData.mGrowHorseDataLen = (uint)(oldLen + 1);
		}

		/// <summary>
		/// 急成長データ削除
		/// </summary>
		private void RemoveGrowHorseData( ulong uniqueID )
		{
			// Same compaction as RemoveItemHorse: no change when the ID is absent, otherwise a new
			// array one shorter with all other records in their original order.
			if (!System.Array.Exists(mUserData.mGrowHorseData, delegate(GrowHorseData grow) {
					return grow.mUniqueID == uniqueID;
				})) {
				return;
			}
			GrowHorseData[] oldGrowHorse = mUserData.mGrowHorseData;
			GrowHorseData[] newGrowHorse = new GrowHorseData[oldGrowHorse.Length - 1];

			int curNew = 0;
			for (int curOld = 0; curOld < mUserData.mGrowHorseData.Length; ++curOld) {
				if (mUserData.mGrowHorseData[curOld].mUniqueID != uniqueID) {
					newGrowHorse[curNew++] = oldGrowHorse[curOld] ;
				}
			}

			mUserData.mGrowHorseData = newGrowHorse;
			mUserData.mGrowHorseDataLen = (uint)newGrowHorse.Length;
		}

        /// <summary>
        /// ユーザID新規作成リクエストパケットの更新
        /// このパケットは要求ごとに送られることは無い
        /// </summary>
		public void Update ( CreateUserIDReqPacket req,	CreateUserIDRepPacket rep )
		{
			
		}

        /// <summary>
        /// ユーザIDリクエストパケットの更新
        /// </summary>
		public void Update ( GetUserIDReqPacket req,	GetUserIDRepPacket rep )
		{
			// On success the user ID and game points come from the reply, while the user name is
			// taken from the request.
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// サーバーから受け取った値を格納
				mUserData.mGamePoint		= rep.mGamePoint ;
				mUserData.mUserID			= rep.mUserID;
				mUserData.mUserName			= req.mUserName;
			}
			else
			{
				// エラー値を入れる
				mUserData.mGamePoint		= null ;
				mUserData.mUserID			= 0 ;
				mUserData.mUserName			= string.Empty ;
			}
		}
		
        /// <summary>
        /// 交配要求パケットの更新
        /// </summary>
		public void Update ( CreateHorseReqPacket req, CreateHorseRepPacket rep )
		{
			// A successful breeding stores the new horse through UpdateHorseData, then consumes
			// the sire and dam item horses and the supplements named in the request.
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 馬データ更新
				UpdateHorseData ( rep.mHorseData ) ;

				//種牡馬・繁殖牝馬
				ItemHorseData sire = System.Array.Find (mUserData.mItemHorse, delegate(ItemHorseData item) {
					return item.mUniqueID == req.mSireID;				// 指定された馬がいるかどうか
				});
				if (sire != null)
				{
					RemoveItemHorse(sire.mUniqueID);
				}
				ItemHorseData dam = System.Array.Find (mUserData.mItemHorse, delegate(ItemHorseData item) {
					return item.mUniqueID == req.mDamID;				// 指定された馬がいるかどうか
				});
				if (dam != null)
				{
					RemoveItemHorse(dam.mUniqueID);
				}
				//交配サプリ
				ObjectData[] oldObj = mUserData.mInventories;
				ushort[] items = req.mItems;
				// The supplement list ends at the first zero ID, and any IDs after it are ignored;
				// each listed ID consumes one unit from the first inventory slot of that type.
				foreach (ushort id in items) {
					if (id == 0) {
						break;
					}
					// oldObj refers to the same array as mUserData.mInventories, so changes to the
					// found slot take effect directly in the user's inventory.
					ObjectData obj = System.Array.Find(oldObj, delegate(ObjectData item) {
						return item.mObjectType == id;
					});
					if (obj == null) {
						continue;
					}
					// The count never goes below zero here; when it reaches zero the slot's type
					// is set to 0, freeing the slot without calling UpdateInventoryItem.
					if (obj.mNum > 0) {
						obj.mNum--;
					}
					if (obj.mNum == 0) {
						obj.mObjectType = 0; 
					}
				}
				//プレイデータ
				++mUserData.mPlayData.mBreedingCount;
			}
		}
        
        /// <summary>
        /// 名前変更リクエストパケットの更新
        /// </summary>
		public void Update ( NameHorseReqPacket req, NameHorseRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// Only the first horse with the reply's ID is renamed, and the name comes from the
				// reply rather than the request.
				for ( int i = 0 ; i < mUserData.mHorseData.Length; ++i )
				{
					HorseData horseData = mUserData.mHorseData[i] ;
					if ( horseData.mUniqueID ==  rep.mHorseID ) 
					{
						horseData.mName = rep.mHorseName;
						break ;
					}
				}
			}
		}
        
        /// <summary>
        /// 施設開拓リクエストパケットの更新
        /// </summary>
		public void Update ( FacilityConstructionReqPacket req, FacilityConstructionRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// The built facility is stored first, then the purchase limit and payment of the
				// matching shopping menu are applied, and the game points are copied last.
				UpdateFacility ( rep.mFacilityData ) ;
				
				// 制限値を下げる
				for( int i=0; i<mUserData.mShoppingMenu.Length; i++ )
				{
					if( mUserData.mShoppingMenu[i].mShoppingMenuID == req.mShoppingMenuID )
					{
						// A limit of 255 is left unchanged; other values drop by one and never go
						// below zero, e.g. 1 becomes 0 and 0 stays 0.
						if (mUserData.mShoppingMenu[i].mUserLimitNum <  byte.MaxValue) { // 255
							int stock	= mUserData.mShoppingMenu[i].mUserLimitNum - 1 ;
							mUserData.mShoppingMenu[i].mUserLimitNum	= (byte)Math.Max(0, stock);
						}

						// 支払った分を減らす
						ObjectData obj = mUserData.mShoppingMenu[i].mPay;
						// The payment is passed as a negative count, so a payment in a point type
						// such as DP reduces the game point field instead of an inventory slot.
						UpdateInventoryItem ( obj.mObjectType, -(int)obj.mNum ) ;
						break ;
					}
				}

				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint );
			}
		}
        
        /// <summary>
        /// 施設の装飾リクエストパケットの更新
        /// </summary>
		public void Update ( PlaceDecorationReqPacket req, PlaceDecorationRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 施設データの更新
				UpdateFacility ( rep.mFacilityData ) ;
				// アイテムの更新(の-1)
				OBJECT_TYPE type = (OBJECT_TYPE)(rep.mFacilityData.mType);
				// The facility's mType is used directly as the object type, and one unit of that
				// item is consumed for the decoration placed.
				UpdateInventoryItem ( (ushort)type, -1 ) ;

				// ゲームポイントの更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// ユーザデータ取得リクエストパケットの更新
        /// </summary>
		public void Update ( GetUserDataReqPacket req, GetUserDataRepPacket rep )
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ユーザーデータをまるごと更新
				mUserData = rep.mUserData;
				// The server time is updated only together with a successful full user data load.
				DOCMTimeUtil.setServerTime (rep.mServerTime);
			}
		}
        /// <summary>
        /// ショップ購入要求パケット
        /// </summary>
		public void Update ( ShoppingBuyReqPacket req, ShoppingBuyRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// アイテムを更新
				foreach (ObjectData obj in rep.mAddObject) {
					if ( obj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE ) {
						UpdateInventoryItem ( obj.mObjectType, (int)obj.mNum ) ;
					}
				}

				// 馬アイテムを更新
				foreach (ItemHorseData ih in rep.mItemHorse) {
					// An item horse is appended only when its mUniqueID is nonzero and the same ID
					// is not also delivered in rep.mHorseData, so the same horse is not added both
					// as an item and as full horse data.
					if (ih.mUniqueID != 0 && System.Array.Exists(rep.mHorseData, delegate(HorseData horse) {
							return horse.mUniqueID == ih.mUniqueID;
						}) == false) {
						AppendItemHorse (ih);
					}
				}

				// 馬データを更新
				foreach (HorseData horse in rep.mHorseData) {
					// Entries with mUniqueID 0 are empty slots and are skipped.
					if (horse.mUniqueID != 0) {
						UpdateHorseData (horse);
					}
				}

				// アイテムを減らす
				if (rep.mDecObject.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
					// The purchase cost is deducted after all additions have been applied.
					UpdateInventoryItem (rep.mDecObject.mObjectType, -(int)rep.mDecObject.mNum);
				}
			}

			// 制限値を更新
			switch (rep.mServerResult.reply_code) {
			case SERVER_RESULT.SERVER_RESULT_NG_USER_SOLD_OUT:
			case SERVER_RESULT.SERVER_RESULT_NG_TOTAL_SOLD_OUT:
			case SERVER_RESULT.SERVER_RESULT_OK:
				// ユーザー制限値
				for (int i=0; i<mUserData.mShoppingMenu.Length; i++)
				{
					// Every menu entry with the requested ID gets the per-user stock, not only the
					// first match.
					if ( mUserData.mShoppingMenu[i].mShoppingMenuID == req.mShoppingMenuID )
					{
						mUserData.mShoppingMenu[i].mUserLimitNum = (byte)rep.mUserStock ;
					}
				}
				// アイテム全体制限値
				for (int i=0; i<mUserData.mShoppingMenu.Length; i++)
				{
					if ( mUserData.mShoppingMenu[i].mShoppingMenuID == req.mShoppingMenuID )
					{
						mUserData.mShoppingMenu[i].mAllLimitNum = (ushort)rep.mTotalStock ;
					}
				}
				break ;
			}
		}

        /// <summary>
        /// トレーニングリクエストパケットの更新
        /// </summary>
		public void Update ( HorseTrainingReqPacket req, HorseTrainingRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 馬データを更新
				UpdateHorseData ( rep.mHorseData ) ;
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update ( FetchBreedingHorseReqPacket req, FetchBreedingHorseRepPacket rep )
		{
		}

		public void Update ( FetchRaceInitDataReqPacket req, FetchRaceInitDataRepPacket rep )
		{
		}

		/// <summary>
		/// レース結果送信パケットの更新
		/// </summary>
		public void Update ( SendRaceResultReqPacket req, SendRaceResultRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 馬データを更新
				UpdateHorseData ( rep.mHorseData ) ;
				// 報酬アイテムを追加
				for ( int i = 0; i < rep.mRaceReward.mItemID.Length; ++i ) {
					if ( rep.mRaceReward.mItemID[i] != 0 ) {
						UpdateInventoryItem ( (ushort)rep.mRaceReward.mItemID[i], (int)rep.mRaceReward.mItemNum[i] ) ;
					}
				}
				// 使用した補助アイテムを減らす
				for ( int i = 0; i < req.mHelperItem.Length; ++i ) {
					if ( req.mHelperItem[i].mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE ) {
						UpdateInventoryItem ( req.mHelperItem[i].mObjectType, -(int)req.mHelperItem[i].mNum ) ;
					}
				}
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
				// The last race result, play data and present box count are replaced wholesale by
				// the reply values.
				mUserData.mLastRaceResult = rep.mLastRaceResult;
				mUserData.mPlayData = rep.mPlayData;
				mUserData.mPresentBoxNum = rep.mPresentBoxNum;
				// League info is copied only for race category 16 and only when the user belongs
				// to a club, meaning mClubID is nonzero.
				if ( req.mRaceResult.mRaceCategory == 16 && mUserData.mClubInfo.mClubID != 0 ) {
					mUserData.mClubInfo.mLeagueInfo = rep.mLeagueInfo;
				}
			}
		}

		/// <summary>
		/// クラブ対抗レースデータパケットの更新
		/// </summary>
		public void Update ( CvcRaceDataReqPacket req, CvcRaceDataRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 使用した補助アイテムを減らす
				for ( int i = 0; i < req.mHelperItem.Length; ++i ) {
					if ( req.mHelperItem[i].mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE ) {
						UpdateInventoryItem ( req.mHelperItem[i].mObjectType, -(int)req.mHelperItem[i].mNum ) ;
					}
				}
			}
		}

		/// <summary>
		/// クラブ対抗レース結果パケットの更新
		/// </summary>
		public void Update ( CvcRaceResultReqPacket req, CvcRaceResultRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 馬データを更新
				UpdateHorseData ( rep.mHorseData ) ;
				// 報酬アイテムを追加
				for ( int i = 0; i < rep.mRaceReward.mItemID.Length; ++i ) {
					if ( rep.mRaceReward.mItemID[i] != 0 ) {
						UpdateInventoryItem ( (ushort)rep.mRaceReward.mItemID[i], (int)rep.mRaceReward.mItemNum[i] ) ;
					}
				}
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
				mUserData.mLastRaceResult = rep.mLastRaceResult;
				mUserData.mPlayData = rep.mPlayData;
				mUserData.mPresentBoxNum = rep.mPresentBoxNum;
				// Unlike SendRaceResult, league info is copied for any club member without a race
				// category check.
				if ( mUserData.mClubInfo.mClubID != 0 ) {
					mUserData.mClubInfo.mLeagueInfo = rep.mLeagueInfo;
				}
			}
		}

		/// <summary>
		/// 施設移動パケットの更新
		/// </summary>
		public void Update ( MoveFacilityReqPacket req, MoveFacilityRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// Moving reuses UpdateFacility, so the matched facility receives the reply's
				// values, including its new position if the reply carries one.
				UpdateFacility ( rep.mFacility ) ;
			}
		}

		public void Update ( FetchRaceProgramsReqPacket req, FetchRaceProgramsRepPacket rep )
		{
		}

        /// <summary>
        /// 引退リクエストパケットの更新
        /// </summary>
		public void Update ( RetireHorseReqPacket req, RetireHorseRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				//On引退なし、 retire_count ++ , current_retire_count++
				var isBeforeMyHorse	= System.Array.Exists(mUserData.mHorseData, delegate(HorseData horse){
					return horse.mUniqueID == rep.mHorseData.mUniqueID && horse.mRetired == 0;
				});

				// 馬装備の取得
				OBJECT_TYPE mask = OBJECT_TYPE.OBJ_TYPE_NONE;
				OBJECT_TYPE bandage = OBJECT_TYPE.OBJ_TYPE_NONE;
				OBJECT_TYPE shadowroll = OBJECT_TYPE.OBJ_TYPE_NONE;
				// The equipped mask, bandage and shadow roll are read before the horse is deleted,
				// because they cannot be looked up afterwards.
				for (int i = 0; i < mUserData.mHorseData.Length; ++i) {
					if (mUserData.mHorseData[ i ].mUniqueID == req.mHorseID) {
						mask = (OBJECT_TYPE)mUserData.mHorseData [i].mHorseMaskID;
						bandage = (OBJECT_TYPE)mUserData.mHorseData [i].mHorseBandage;
						shadowroll = (OBJECT_TYPE)mUserData.mHorseData [i].mHorseShadowRoll;
						break;
					}
				}
				// Each nonzero piece of equipment goes back to the inventory as one unit.
				if (mask != OBJECT_TYPE.OBJ_TYPE_NONE) {
					UpdateInventoryItem ( (ushort)mask, 1 ) ;
				}
				if (bandage != OBJECT_TYPE.OBJ_TYPE_NONE) {
					UpdateInventoryItem ( (ushort)bandage, 1 ) ;
				}
				if (shadowroll != OBJECT_TYPE.OBJ_TYPE_NONE) {
					UpdateInventoryItem ( (ushort)shadowroll, 1 ) ;
				}
				
				// 馬データを削除
				DeleteHorseData ( rep.mHorseData.mUniqueID ) ;
				// プレイデータを更新
				++mUserData.mPlayData.mRetireCount;

				// A horse that was present and unretired adds one to mCurrentRetireCount unless
				// mIsRelease is nonzero; a horse not found that way takes one off, while
				// mRetireCount always goes up by one.
				if (isBeforeMyHorse)
				{
					if(req.mIsRelease == 0)
					{
						++mUserData.mPlayData.mCurrentRetireCount ;
					}
				}
				else
				{
					--mUserData.mPlayData.mCurrentRetireCount ;
				}
			}
		}

        /// <summary>
        /// メッセージヘッダ取得リクエストパケットの更新
        /// </summary>
		public void Update ( GetMessageHeadersReqPacket req, GetMessageHeadersRepPacket rep )
		{
			// No result check: header list, its length and the club roll are always replaced by
			// the reply values.
			mUserData.mMessageHeadersLen =	rep.mHeadersLen ;
			mUserData.mMessageHeaders =		rep.mHeaders ;
			mUserData.mClubRoll = rep.mRoll;
		}

        /// <summary>
        /// メッセージ本文取得リクエストパケットの更新
        /// </summary>
		public void Update ( GetMessageBodyReqPacket req, GetMessageBodyRepPacket rep )
		{
			// No result check: an attached object with a type other than NONE is added, and a
			// nonzero mItemHorseID appends the item horse.
			if ( rep.mObjectData.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE )
			{
				UpdateInventoryItem ( rep.mObjectData.mObjectType, (int)rep.mObjectData.mNum ) ;
			}
			if ( rep.mItemHorse.mItemHorseID != 0 )
			{
				AppendItemHorse ( rep.mItemHorse ) ;
			}
		}
        /// <summary>
        /// メッセージ送信リクエストパケットの更新
        /// </summary>
		public void Update ( SendMessageReqPacket req, SendMessageRepPacket rep )
		{
			// The object sent with the message is deducted whenever its type is not NONE, again
			// without checking the result code.
			if ( rep.mObjectData.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE )
			{
				UpdateInventoryItem ( rep.mObjectData.mObjectType, -(int)rep.mObjectData.mNum ) ;
			}
		}

        /// <summary>
        /// メッセージ削除リクエストパケットの更新
        /// </summary>
		public void Update ( RemoveMessageReqPacket req, RemoveMessageRepPacket rep )
		{
		}

        /// <summary>
        /// フレンド削除リクエストパケットの更新
        /// </summary>
		public void Update( DeleteFriendReqPacket req, DeleteFriendRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				//現在のフレンドリストから該当idを消し去る
				for (int i = 0; i < mUserData.mFriendData.Length; ++i) {
					if (mUserData.mFriendData[i].mUserID == req.mDeleteID) {
						mUserData.mFriendData[i] = new FriendData();
						break;
					}
				}
			}
		}

        /// <summary>
        /// メッセージデータからメッセージを削除(相談に対して即削除)
        /// </summary>
		private void RemoveMessage(ulong msgID){
			// The scan runs first so the one-shorter array below is built only when a header with
			// msgID exists.
			var msgExits = false;
			foreach(var message in mUserData.mMessageHeaders){
				if(message.mMessageID == msgID){
					msgExits = true;
					break;
				}
			}

			if(msgExits == false){
				return;
			}
			int RemoveMessageHeadersLen = mUserData.mMessageHeaders.Length ;
			// Copies every header except the target into an array one element shorter, keeping
			// their order, then updates mMessageHeadersLen to match.
			var oldHeaders = new MessageHeader[RemoveMessageHeadersLen - 1];
			int index = 0;
			foreach(var message in mUserData.mMessageHeaders){
				if(message.mMessageID != msgID){
					oldHeaders[index++] = message;
				}
			}
			mUserData.mMessageHeaders = oldHeaders;
			mUserData.mMessageHeadersLen = (uint)mUserData.mMessageHeaders.Length;
		}

		/// <summary>
		/// 返事送信リクエストパケットの更新
		/// </summary>
		public void Update( ReplyToRequestReqPacket req, ReplyToRequestRepPacket rep ){
			// Both reply types end by removing the request message; accepting a friend request
			// also adds the sender to the friend list.
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {

				// メッセージ
				if (req.mReply == (uint)MESSAGE_TYPE.REPLY_BE_MY_FRIEND_OK) {
					// 対象のメッセージヘッダ取得
					MessageHeader target = null;
					// If the header is not found locally, the method returns before adding a
					// friend or removing anything.
					foreach(MessageHeader head in mUserData.mMessageHeaders) {
						if (head.mMessageID == req.mMessageID) {
							target = head;
							break;
						}
					}
					if(target == null){
						return;
					}

					// フレンドリストに追加
					FriendData friendData		= new FriendData();
					friendData.mUserID			= target.mFrom;
					friendData.mFriendStatus	= FRIEND_STATUS.FRIEND_STATUS_CONFIRMED;
					friendData.mUserName		= target.mFromUserName;
					friendData.mTwitterID		= target.mTwitterID;
					UpdateFriendData ( friendData );

					// The message is removed by ID after UpdateFriendData, which updates an
					// existing friend with the same user ID instead of adding a second one.
					RemoveMessage(target.mMessageID);
				} else if(req.mReply == (uint)MESSAGE_TYPE.REPLY_BE_MY_FRIEND_NG){
					// 即メッセージ削除
					RemoveMessage(req.mMessageID);
				}
			}
		}

        /// <summary>
        /// 餌リクエストパケットの更新
        /// </summary>
		public void Update ( FeedReqPacket req, FeedRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
				// Feeding stores the horse's new state, consumes one unit of the feed type and
				// copies the reply's game points.
				UpdateHorseData ( rep.mHorseData ) ;
				UpdateInventoryItem ( rep.mFeedID, -1 ) ;
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// レース総評リクエストパケットの更新
        /// </summary>
		public void Update ( RaceReviewReqPacket req, RaceReviewRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
				// Only the horse data is refreshed on a race review.
				UpdateHorseData ( rep.mHorseData ) ;
			}
		}
        
        /// <summary>
        /// コミュニケーションパラメータリクエストパケットの更新
        /// </summary>
		public void Update ( FetchCommunicationParamReqPacket req, FetchCommunicationParamRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// 馬コミュニケーションリクエストパケットの更新
        /// </summary>
		public void Update ( HorseCommunicationReqPacket req, HorseCommunicationRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK ) {
				// 馬データを更新
				UpdateHorseData ( rep.mHorseData ) ;
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// ガチャ引き取得リクエストパケットの更新
        /// </summary>
		public void Update( DrawGatchaReqPacket req, DrawGatchaRepPacket rep )
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ----共通項目----
				// アイテム(置物)を更新
				for (int i = 0; i < rep.mGatchaObj.Length; ++i ) {
					GatchaObjMenu gatchaObj = rep.mGatchaObj [i];
					if (gatchaObj.mObjectData.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
						UpdateInventoryItem ( gatchaObj.mObjectData.mObjectType, (int)gatchaObj.mObjectData.mNum ) ;
					}
				}
				for (int i = 0; i < rep.mOmakeObj.Length; ++i ) {
					ObjectData omakeObj = rep.mOmakeObj [i].mObjectData;
					if (omakeObj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
						UpdateInventoryItem ( omakeObj.mObjectType, (int)omakeObj.mNum ) ;
					}
				}

				// 馬アイテムを更新
				foreach (ItemHorseData ih in rep.mItemHorse) {
					// Each nonzero item horse is appended, and the bit at index mItemHorseID is
					// set in mGatchaHorseGetFlag; e.g. ID 12 sets bit 12, written back through
					// CopyTo.
					if ( ih.mItemHorseID != 0 ) {
						AppendItemHorse ( ih ) ;

						// ガチャで獲得したアイテム馬はかならず理想またはトレセン始祖馬であり、
						// 生まれてアイテム（＝終了）になった段階で、twitter通知を行う。
						BitArray	bitArray = new BitArray(mUserData.mPlayData.mGatchaHorseGetFlag);
						bitArray.Set((Int32)ih.mItemHorseID, true);
						bitArray.CopyTo(mUserData.mPlayData.mGatchaHorseGetFlag, 0);
					}
				}
				foreach (ItemHorseData ih in rep.mOmakeHorse) {
					if ( ih.mItemHorseID != 0 ) {
						AppendItemHorse ( ih ) ;
						// ガチャで獲得したアイテム馬はかならず理想またはトレセン始祖馬であり、
						// 生まれてアイテム（＝終了）になった段階で、twitter通知を行う。
						BitArray	bitArray = new BitArray(mUserData.mPlayData.mGatchaHorseGetFlag);
						bitArray.Set((Int32)ih.mItemHorseID, true);
						bitArray.CopyTo(mUserData.mPlayData.mGatchaHorseGetFlag, 0);
					}
				}

				// 馬データ更新
				foreach (HorseData horse in rep.mHorseData) {
					// Full horses from the draw go through insert-or-update, skipping empty
					// entries with ID 0.
					if (horse.mUniqueID != 0) {
						UpdateHorseData ( horse ) ;
					}
				}

				// アイテムを減らす
				UpdateInventoryItem ( rep.mObjectData.mObjectType, -(int)rep.mObjectData.mNum );

				// ----固有項目----
				for (int i = 0; i < mUserData.mGatchaInfo.Length; ++i ) {
					// Only the first gacha info entry of the drawn category has its draw count
					// increased.
					if (mUserData.mGatchaInfo[i].mCategory == req.mGatchaCategory) {
						++mUserData.mGatchaInfo[i].mUserDrawCount;
						break;
					}
				}

				// Mileage is stored as an inventory item of type OBJ_TYPE_MILEAGE, a different
				// type from OBJ_TYPE_MILEAGE_POINT, which UpdateInventoryItem ignores.
				UpdateInventoryItem((ushort)OBJECT_TYPE.OBJ_TYPE_MILEAGE, (int)rep.mMileageNum);

				// ゲームポイントの更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// AP回復パケットの更新
        /// </summary>
		public void Update ( RecoverAPReqPacket req, RecoverAPRepPacket rep )
		{
			// The game points are copied for success and for the not-yet and ignored results, so
			// the local AP also matches the server when recovery is refused.
			switch ( rep.mServerResult.reply_code ) {
			case SERVER_RESULT.SERVER_RESULT_NG_RECOVER_NOT_YET:
			case SERVER_RESULT.SERVER_RESULT_NG_IGNORED:
			case SERVER_RESULT.SERVER_RESULT_OK:
				// ゲームポイントの更新
				UpdateGamePoint ( rep.mGamePoint ) ;
				break ;
			}
			// A nonzero server time is applied whatever the reply code was.
			if (rep.mServerTime != 0)
			{
				// サーバー時刻更新
				DOCMTimeUtil.setServerTime ( rep.mServerTime ) ;
			}
		}

        /// <summary>
        /// トレーニングブーストパケットの更新
        /// </summary>
		public void Update ( TrainingBoostReqPacket req, TrainingBoostRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// トレーニングブーストを更新
				mUserData.mTrainingBoost = rep.mTrainingBoost ;
				// トレーニングブーストデータを更新
				for ( Int32 i = 0; i < rep.mTrainingBoostData.Length; i++ ) {
					// Entries with mHorseUniqueID 0 are empty and skipped.
					if (rep.mTrainingBoostData[i].mHorseUniqueID != 0) {
						UpdateTrainingBoost ( rep.mTrainingBoostData[i] ) ;		// 追加と更新を担当。届いた配列はし過ぎ・された配列であり、どういった処理をしたか知りえない。
							
						// ブーストしたアイテムがあれば削除
						RemoveItemHorse(rep.mTrainingBoostData[i].mHorseUniqueID);
					}
				}
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

        /// <summary>
        /// 交配ブーストパケットの更新
        /// </summary>
		public void Update ( BreedingBoostReqPacket req, BreedingBoostRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// Only one cost is applied: a nonzero deleted horse ID removes that item horse,
				// and otherwise the object named in the request is deducted.
				if ( rep.mDeletedHorse != 0)
				{
					RemoveItemHorse ( rep.mDeletedHorse ) ;
				}
				else if ( req.mObject.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE )
				{
					UpdateInventoryItem ( req.mObject.mObjectType, -(int)req.mObject.mNum ) ;
				}
			}
		}

        /// <summary>
        /// 施設撤去リクエストパケットの更新
        /// </summary>
		public void Update ( RemoveFacilityReqPacket req, RemoveFacilityRepPacket rep )
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// 減らすアイテムを減らす
				ushort type = rep.mDecObject.mObjectType ;
				// The removed facility's cost is deducted before the returned item is added; if
				// both use the same type, the net change is still correct.
				UpdateInventoryItem ( type, -(int)rep.mDecObject.mNum ) ;
				
				// 増やすアイテムを増やす
				type = rep.mAddObject.mObjectType ;
				UpdateInventoryItem ( type, (int)rep.mAddObject.mNum ) ;

				// The facility slot is reset rather than removed, as DeleteFacilityData does.
				DeleteFacilityData ( rep.mFacID ) ;

				// ゲームポイントの更新
				UpdateGamePoint ( rep.mGamePoint );
			}
		}

		public void Update(ProceedQuestReqPacket req, ProceedQuestRepPacket rep)
		{
			if ( rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK )
			{
				// アイテムを更新
				foreach (var obj in rep.mReceiveObject) {
					// Received objects are added with no NONE filter.
					UpdateInventoryItem(obj.mObjectType, (Int32)obj.mNum) ;
				}

				// プレゼントボックスの中身取得
				mUserData.mPresentBoxNum	= rep.mPresentBoxNum;

				// questデータ更新
				UpdateQuestData(rep.mQuestData);

				// tutorialをquest4クリアしたら馬データを0にする。
				if (req.mQuestData.mQuestID == QUEST_ID.QUEST_TUTORIAL_04) {
					mUserData.mHorseData = new HorseData[0];
					mUserData.mHorseDataLen = 0;
				}

			}
		}

		public void Update(UpdateUserConfigReqPacket req, UpdateUserConfigRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) 
			{
				// The Twitter ID and comment come from the request, while the mail value comes
				// from the reply.
				mUserData.mTwitterID = req.mTwitterID;
				mUserData.mMail = rep.mMail;
				mUserData.mUserComment = req.mUserComment;
			}
		}

		public void Update(AchievementReqPacket req, AchievementRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) 
			{
				// プレゼント取得
				foreach ( var obj in rep.mReward ) {
					if (obj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
						UpdateInventoryItem(obj.mObjectType, (Int32)obj.mNum);
					}
				}

				// 馬アイテムを更新
				foreach (var ih in rep.mItemHorse ) {
					if ( ih.mItemHorseID != 0 ) {
						AppendItemHorse ( ih ) ;
					}
				}
				// The achievement flags are replaced as a whole rather than merged.
				mUserData.mPlayData.mAchievementFlag = rep.mAchievementFlag; 
			}
		}

		public void Update(UseItemReqPacket req, UseItemRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// Items 4000 through 4255 set the player's mask ID to the item code minus 4000;
				// e.g. item 4003 gives mHorseMaskID 3.
				if (4000 <= req.mItem && req.mItem <= 4255) {
					System.Int32 type = req.mItem - 4000;
					mUserData.mPlayData.mHorseMaskID = (UInt32)type;
				}

				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint );
			}
		}

		public void Update(ReceiveCampaignRewardReqPacket req, ReceiveCampaignRewardRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) 
			{
				mUserData.mPresentBoxNum = rep.mPresentBoxNum ;
			}
		}

		public void Update(ReceiveAtvideoReqPacket req, ReceiveAtvideoRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) 
			{
				mUserData.mPresentBoxNum = rep.mPresentBoxNum ;
			}
		}

		public void Update(SendHelpingHandReqPacket req, SendHelpingHandRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// The helping-hand object is added without a NONE check.
				UpdateInventoryItem(rep.mObject.mObjectType, (int)rep.mObject.mNum);
			}
		}

		public void Update(ReceiveHelpingHandReqPacket req, ReceiveHelpingHandRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				UpdateInventoryItem(rep.mObject.mObjectType, (int)rep.mObject.mNum);
				// The helping-hand list and its length are replaced together from the reply.
				mUserData.mHelpingHandLen = rep.mHelpingHandLen;
				mUserData.mHelpingHand = rep.mHelpingHand;
			}
		}
		
		public void Update(VerifyIapRecieptReqPacket req, VerifyIapRecieptRepPacket rep)
		{
            if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
            {
                foreach (IAPTransactionResult tran in rep.mTransactionResult)
                {
                    // Rewards are applied only for transactions whose result is OK; the others
                    // change nothing locally.
                    if (tran.mResult == IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_OK)
                    {
                        foreach (ObjectData obj in tran.mObjectData)
                        {
                            if (obj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE)
                            {
                                UpdateInventoryItem(obj.mObjectType, (int)obj.mNum);
                            }
                        }

                        foreach (ItemHorseData item in tran.mItemHorse)
                        {
                            if (item.mUniqueID != 0)
                            {
                                AppendItemHorse(item);
                            }
                        }
                    }
                    if (tran.mResult != IAPTRANSACTION_RESULT.IAPTRANSACTION_RESULT_OK)
                    {
                    }
                    else
                    {
                        // For an OK transaction, every shopping menu entry with its menu ID gets
                        // the per-user and total stock from that transaction.
                        for (int i = 0; i < mUserData.mShoppingMenu.Length; i++)
                        {
                            if (mUserData.mShoppingMenu[i].mShoppingMenuID == tran.mShoppingMenuID)
                            {
                                mUserData.mShoppingMenu[i].mUserLimitNum = (byte)tran.mUserStock;
                            }
                        }
                        for (int i = 0; i < mUserData.mShoppingMenu.Length; i++)
                        {
                            if (mUserData.mShoppingMenu[i].mShoppingMenuID == tran.mShoppingMenuID)
                            {
                                mUserData.mShoppingMenu[i].mAllLimitNum = (ushort)tran.mTotalStock;
                            }
                        }
                    }
                }
                // Game points are copied once, after all transactions have been processed.
                UpdateGamePoint(rep.mGamePoint);
            }
		}

		public void Update(SellItemReqPacket req, SellItemRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				for (int i = 0; i < rep.mSoldHorse.Length; ++i) {
					// Sold item horses are removed by unique ID, skipping empty entries.
					if (rep.mSoldHorse[i].mUniqueID != 0) {
						RemoveItemHorse(rep.mSoldHorse[i].mUniqueID);
					}
				}
				for (int i = 0; i < rep.mSoldObject.Length; ++i) {
					ushort type = rep.mSoldObject[i].mObjectType;
					UpdateInventoryItem(type, -(int)rep.mSoldObject[i].mNum);
				}

				// The mileage earned from the sale is added as an inventory item of type
				// OBJ_TYPE_MILEAGE.
				UpdateInventoryItem((ushort)OBJECT_TYPE.OBJ_TYPE_MILEAGE, (int)rep.mMileageNum);
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update(TweetRewardReqPacket req, TweetRewardRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update(RenewUserDataReqPacket req, RenewUserDataRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// リストの可変長対応のためlenも更新する
				mUserData.mTrainingBoost = rep.mRenewData.mTrainingBoost;
				mUserData.mGamePoint = rep.mRenewData.mGamePoint;
				mUserData.mPlayData = rep.mRenewData.mPlayData;
				mUserData.mDailyLoginData = rep.mRenewData.mDailyLoginData;
				mUserData.mInviteData = rep.mRenewData.mInviteData;
				mUserData.mPresentBoxNum = rep.mRenewData.mPresentBoxNum;
				mUserData.mEventSchedule = rep.mRenewData.mEventSchedule;
				mUserData.mGrowParam = rep.mRenewData.mGrowParam;
				mUserData.mBravoInfo = rep.mRenewData.mBravoInfo;
				mUserData.mVsBusInfo = rep.mRenewData.mVsBusInfo;
				mUserData.mVsBonusInfo = rep.mRenewData.mVsBonusInfo;
				mUserData.mTimeBonusInfo = rep.mRenewData.mTimeBonusInfo;
				mUserData.mWRInfo = rep.mRenewData.mWRInfo;
				mUserData.mWREntry = rep.mRenewData.mWREntry;
				mUserData.mGuideURL = rep.mRenewData.mGuideURL;
				mUserData.mFoodRelianceBonus = rep.mRenewData.mFoodRelianceBonus;
				mUserData.mClubInfo = rep.mRenewData.mClubInfo;
				mUserData.mClubRoll = rep.mRenewData.mClubRoll;
				mUserData.mCvCInfo = rep.mRenewData.mCvCInfo;
				mUserData.mClubLeagueRewardInfo = rep.mRenewData.mClubLeagueRewardInfo;

				// The length counters and their arrays are replaced together, so every counter
				// matches the array that comes with it.
				mUserData.mInventoriesLen = rep.mRenewData.mInventoriesLen;
				mUserData.mItemHorseLen = rep.mRenewData.mItemHorseLen;
				mUserData.mFriendDataLen = rep.mRenewData.mFriendDataLen;
				mUserData.mMessageHeadersLen = rep.mRenewData.mMessageHeadersLen;
				mUserData.mShoppingInfoLen = rep.mRenewData.mShoppingInfoLen;
				mUserData.mShoppingMenuLen = rep.mRenewData.mShoppingMenuLen;
				mUserData.mGatchaInfoLen = rep.mRenewData.mGatchaInfoLen;
				mUserData.mGatchaObjMenuLen = rep.mRenewData.mGatchaObjMenuLen;
				mUserData.mGatchaHorseMenuLen = rep.mRenewData.mGatchaHorseMenuLen;
				mUserData.mGatchaOmakeMenuLen = rep.mRenewData.mGatchaOmakeMenuLen;
				mUserData.mTrainingBoostDataLen = rep.mRenewData.mTrainingBoostDataLen;
				mUserData.mHelpingHandLen = rep.mRenewData.mHelpingHandLen;
				mUserData.mQuestDataLen = rep.mRenewData.mQuestDataLen;
				mUserData.mRecvBravoDataLen = rep.mRenewData.mRecvBravoDataLen;
				mUserData.mAdvertiseInfoLen = rep.mRenewData.mAdvertiseInfoLen;
				mUserData.mGrowHorseDataLen = rep.mRenewData.mGrowHorseDataLen;

				mUserData.mInventories = rep.mRenewData.mInventories;
				mUserData.mItemHorse = rep.mRenewData.mItemHorse;
				mUserData.mFriendData = rep.mRenewData.mFriendData;
				mUserData.mMessageHeaders = rep.mRenewData.mMessageHeaders;
				mUserData.mShoppingInfo = rep.mRenewData.mShoppingInfo;
				mUserData.mShoppingMenu = rep.mRenewData.mShoppingMenu;
				mUserData.mGatchaInfo = rep.mRenewData.mGatchaInfo;
				mUserData.mGatchaObjMenu = rep.mRenewData.mGatchaObjMenu;
				mUserData.mGatchaHorseMenu = rep.mRenewData.mGatchaHorseMenu;
				mUserData.mGatchaOmakeMenu = rep.mRenewData.mGatchaOmakeMenu;
				mUserData.mTrainingBoostData = rep.mRenewData.mTrainingBoostData;
				mUserData.mHelpingHand = rep.mRenewData.mHelpingHand;
				mUserData.mQuestData = rep.mRenewData.mQuestData;
				mUserData.mRecvBravoData = rep.mRenewData.mRecvBravoData;
				mUserData.mAdvertiseInfo = rep.mRenewData.mAdvertiseInfo;
				mUserData.mGrowHorseData = rep.mRenewData.mGrowHorseData;
				//パスポートデータ
				mUserData.mPassportInfo = rep.mRenewData.mPassportInfo;
				mUserData.mPassportItem = rep.mRenewData.mPassportItem;
				mUserData.mPassportSchedule = rep.mRenewData.mPassportSchedule;
				mUserData.mUserPassportInfo = rep.mRenewData.mUserPassportInfo ;
			}
		}

		public void Update(SendBravoReqPacket req, SendBravoRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// The difference must be taken before UpdateGamePoint overwrites the local GP;
				// e.g. server 150 and local 100 give 50, which is stored on the friend who
				// received the bravo.
				uint beforePoint = rep.mGamePoint.mGP - mUserData.mGamePoint.mGP;
				UpdateGamePoint(rep.mGamePoint);

				FriendData friend = System.Array.Find(mUserData.mFriendData, delegate(FriendData fr) {
					return fr.mUserID == req.mUserRecv;				// 指定されたフレンドのデータを取得
				});
				// If the receiver is not in the local friend list, the point difference is simply
				// not recorded.
				if (friend != null) {
					friend.mBravoSendPoint = beforePoint;
				}
			}
		}

		public void Update(UpdateTrainingBoostReqPacket req, UpdateTrainingBoostRepPacket rep )
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				UpdateGamePoint(rep.mGamePoint);
				// The boost state and boost data array are replaced with the reply values.
				mUserData.mTrainingBoost = rep.mTrainingBoost;
				mUserData.mTrainingBoostData = rep.mTrainingBoostData;
			}
		}

		public void Update(UpdateGamePointReqPacket req, UpdateGamePointRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				UpdateGamePoint(rep.mGamePoint);
			}
		}

		public void Update(FetchFriendDataReqPacket req, FetchFriendDataRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				mUserData.mFriendDataLen =		rep.mFriendDataLen;
				mUserData.mFriendData =			rep.mFriendData;
				// Bravo counts are added to the local totals instead of being replaced; e.g. 3
				// stored plus 2 received gives 5.
				mUserData.mBravoInfo.mGPNum	+= rep.mBravoInfo.mGPNum;		// 一日で溜まる可能性があるので、足し込む
				mUserData.mBravoInfo.mUserNum += rep.mBravoInfo.mUserNum;
				mUserData.mBravoInfo.mMsgNum += rep.mBravoInfo.mMsgNum;
				// The GamePoint reference is replaced here, so code holding the old GamePoint
				// object does not see these values.
				mUserData.mGamePoint = rep.mGamePoint;
				mUserData.mRecvBravoData =		rep.mRecvBravoData;
			}
		}

		public void Update(FetchShopDataReqPacket req, FetchShopDataRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// All shop and gacha menu arrays are replaced along with their length counters.
				mUserData.mShoppingInfoLen = rep.mShoppingInfoLen;
				mUserData.mShoppingMenuLen = rep.mShoppingMenuLen;
				mUserData.mGatchaInfoLen = rep.mGatchaInfoLen;
				mUserData.mGatchaObjMenuLen = rep.mGatchaObjMenuLen;
				mUserData.mGatchaHorseMenuLen = rep.mGatchaHorseMenuLen;
				mUserData.mGatchaOmakeMenuLen = rep.mGatchaOmakeMenuLen;
				mUserData.mShoppingInfo = rep.mShoppingInfo;
				mUserData.mShoppingMenu = rep.mShoppingMenu;
				mUserData.mGatchaInfo = rep.mGatchaInfo;
				mUserData.mGatchaObjMenu = rep.mGatchaObjMenu;
				mUserData.mGatchaHorseMenu = rep.mGatchaHorseMenu;
				mUserData.mGatchaOmakeMenu = rep.mGatchaOmakeMenu;

			}
		}

		public void Update(ReceivePresentReqPacket req, ReceivePresentRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {

				// One present is taken from the box count for each single receive.
				--mUserData.mPresentBoxNum;

				//オブジェクト
				if (rep.mObject.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
					UpdateInventoryItem (rep.mObject.mObjectType, (int)rep.mObject.mNum);
				}
				// 馬アイテムを更新
				if (rep.mItemHorse.mItemHorseID != 0) {
					AppendItemHorse (rep.mItemHorse);
				}
				if (rep.mHorseData.mUniqueID != 0) {
					UpdateHorseData (rep.mHorseData);
				}
			}
		}

		public void Update(FetchPresentBoxReqPacket req, FetchPresentBoxRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				mUserData.mPresentBoxNum = rep.mPresentBoxNum;
			}
		}

		public void Update(VerifyIABReqPacket req, VerifyIABRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// アイテムを更新
				foreach (ObjectData obj in rep.mObjectData) {
					// Same handling as a shop purchase, except that item horses are checked by
					// mUniqueID and the menu ID comes from the reply instead of the request.
					if ( obj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE ) {
						UpdateInventoryItem ( obj.mObjectType, (int)obj.mNum ) ;
					}
				}

				// 馬アイテムを更新
				foreach (ItemHorseData ih in rep.mItemHorse) {
					if ( ih.mUniqueID != 0 ) {
						AppendItemHorse ( ih ) ;
					}
				}
		
				// ゲームポイントの更新
				UpdateGamePoint ( rep.mGamePoint );
			}

			// 制限値を更新
			switch (rep.mServerResult.reply_code) {
			// Limits are copied for success and for both sold-out results.
			case SERVER_RESULT.SERVER_RESULT_NG_USER_SOLD_OUT:
			case SERVER_RESULT.SERVER_RESULT_NG_TOTAL_SOLD_OUT:
			case SERVER_RESULT.SERVER_RESULT_OK:
				// ユーザー制限値
				for (int i=0; i<mUserData.mShoppingMenu.Length; i++)
				{
					if ( mUserData.mShoppingMenu[i].mShoppingMenuID == rep.mShoppingMenuID )
					{
						mUserData.mShoppingMenu[i].mUserLimitNum = (byte)rep.mUserStock ;
					}
				}
				// アイテム全体制限値
				for (int i=0; i<mUserData.mShoppingMenu.Length; i++)
				{
					if ( mUserData.mShoppingMenu[i].mShoppingMenuID == rep.mShoppingMenuID )
					{
						mUserData.mShoppingMenu[i].mAllLimitNum = (ushort)rep.mTotalStock ;
					}
				}
				break ;
			}
		}

		/// <summary>
		/// ゴーストマッチ情報取得のレスポンス
		/// </summary>
		public void Update(FetchGhostMatchInfoReqPacket req, FetchGhostMatchInfoRepPacket rep)
		{

		}

		/// <summary>
		/// プレゼントを全て受け取る
		/// </summary>
		public void Update(ReceivePresentAllReqPacket req, ReceivePresentAllRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				
				// 馬アイテムを更新
				for (int i = 0; i < rep.mItemHorseLen; i++ ) {
					if (rep.mItemHorse[i].mItemHorseID != 0) {
						AppendItemHorse (rep.mItemHorse[i]);
					}
				}
				
				//オブジェクト
				for (int i = 0; i < rep.mObjectLen; i++ ) {
					if (rep.mObject[i].mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
						UpdateInventoryItem (rep.mObject[i].mObjectType, (int)rep.mObject[i].mNum);
					}
				}
				// 馬データを更新
				for (int i = 0; i < rep.mHorseDataLen; i++ ) {
					if (rep.mHorseData[i].mUniqueID != 0) {
						UpdateHorseData (rep.mHorseData[i]);
					}
				}

				// The present box count is taken from the reply after all rewards are applied.
				mUserData.mPresentBoxNum = rep.mPresentBoxNum;
			}
		}

		public void Update(HorseGrowReqPacket req, HorseGrowRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// --レスポンスの内容--
				// mHorseData           :引退後、急成長をさせた場合、前の繁殖牝馬データが送られてくるため更新する。
				// mDecObject           :消費したアイテム
				// mDecItemHorse        :消費したアイテム馬
				// mGrowHorseData       :所持中の急成長馬リスト

				// 急成長馬の記録更新
				if (req.mFinishNow == 0) {
					// The grow record is stored only when mFinishNow is 0; otherwise no grow
					// record is written here.
					UpdateGrowHorseData(rep.mGrowHorseData);
				}

				// 馬アイテムを消費
				for (int i = 0; i < rep.mDecItemHorse.Length; i++) {
					// A zero unique ID marks an empty slot in the consumed item horse list.
					ulong id = rep.mDecItemHorse[i].mUniqueID;
					if (id == 0) {
						continue;
					}
					RemoveItemHorse(id);
				}

				// アイテムを消費
				for (int i = 0; i < rep.mDecObject.Length; i++) {
					ushort type = rep.mDecObject[i].mObjectType;
					Int32 count = (Int32)rep.mDecObject[i].mNum;
					// Consumed objects are deducted as negative counts with no NONE filter.
					UpdateInventoryItem(type, -count);
				}

				// 馬データの更新
				if (rep.mHorseData.mUniqueID != 0) {
					UpdateHorseData(rep.mHorseData);
				}

				// ゲームポイント更新
				UpdateGamePoint(rep.mGamePoint);

				// 急成長させたことをアチーブメントに反映（TRUE）
				BitArray bitEnd	= new BitArray(mUserData.mPlayData.mAchievementFlag);
				// The achievement flags are copied into a BitArray, one bit is set, and CopyTo
				// writes the result back into mAchievementFlag.
				bitEnd.Set(244, true);
				bitEnd.CopyTo(mUserData.mPlayData.mAchievementFlag, 0);
			}
		}

		public void Update(HorseGrowCompleteReqPacket req, HorseGrowCompleteRepPacket rep)
		{
			// On success the grow record is dropped and the finished horse stored; on
			// GROW_HORSE_NOT_YET only the reply's grow record is upserted to match the server.
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// 急成長記録から削除
				RemoveGrowHorseData(rep.mGrowHorseData.mUniqueID);
				// 馬更新
				UpdateHorseData(rep.mHorseData);
				// ゲームポイント更新
				UpdateGamePoint(rep.mGamePoint);
			} else if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_GROW_HORSE_NOT_YET) {
				// クライアントでは時刻を無制限として扱うため、不整合を起こす場合がある
				// なので、値だけは合わせておく
				UpdateGrowHorseData(rep.mGrowHorseData);
			}
		}

		/// <summary>
		/// ニックネーム設定の応答
		/// </summary>
		public void Update(SetNickNameReqPacket req, SetNickNameRepPacket rep)
		{
			// Only the first two nickname elements are copied from the request.
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// リクエストの内容を反映するだけ
				mUserData.mPlayData.mNickName[0] = req.mNickName[0];
				mUserData.mPlayData.mNickName[1] = req.mNickName[1];
			}
		}

		public void Update(SetHorseMaskReqPacket req, SetHorseMaskRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// The horse's previous mask is remembered before it is overwritten, so it can be
				// returned to the inventory.
				System.UInt64 old_mask_id = 0;
				for (int i = 0; i < mUserData.mHorseData.Length; ++i) {
					HorseData ownHorse = mUserData.mHorseData[i];
					if (ownHorse.mUniqueID == req.mHorseID) {
						old_mask_id = ownHorse.mHorseMaskID;				// 前のマスクがあればおいておく
						ownHorse.mHorseMaskID = req.mMenkoObjID;
						break;
					}
				}
				// A previous mask goes back as one unit and the new mask, if nonzero, is consumed
				// as one unit; if the horse is not found, only the new mask is deducted.
				if (old_mask_id != 0) {
					UpdateInventoryItem ( (ushort)old_mask_id, 1 ) ;
				}
				if (req.mMenkoObjID != 0) {
					UpdateInventoryItem ( req.mMenkoObjID, -1 ) ;
				}
			}
		}

		public void Update(HorseGrowCancelReqPacket req, HorseGrowCancelRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// 急成長記録から削除
				RemoveGrowHorseData(rep.mGrowHorseData.mUniqueID);
			}
		}

		public void Update(FetchReplayDataReqPacket req, FetchReplayDataRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// アイテムを減らす
				ushort type = rep.mDecObject.mObjectType;
				// The cost comes from the reply, while ConsumeAP below takes it from the request.
				UpdateInventoryItem(type, -(Int32)rep.mDecObject.mNum);
				
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update(ConsumeAPReqPacket req, ConsumeAPRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// アイテムを減らす
				ushort type = req.mNeedObj.mObjectType;
				UpdateInventoryItem(type, -(Int32)req.mNeedObj.mNum);
				
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update(UpdateQuestDataReqPacket req, UpdateQuestDataRepPacket rep)
		{
			// クエストデータを更新
			UpdateQuestData(rep.mQuestData);
		}

		public void Update(EntryWRReqPacket req, EntryWRRepPacket rep)
		{
			return;
		}

		public void Update(HastenGrowthReqPacket req, HastenGrowthRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
			{
				// The updated horse comes from mRaceHorseData, one feed is consumed, and only the
				// first needed object in the request is deducted.
				UpdateHorseData(rep.mRaceHorseData);
				UpdateInventoryItem ( req.mFeedID, -1 ) ;
				ushort type = req.mNeedObj[0].mObjectType;
				Int32 count = (Int32)req.mNeedObj[0].mNum;
				UpdateInventoryItem(type, -count);
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		/// <summary>
		/// メモのレスポンス
		/// </summary>
		public void Update(HorseMemoReqPacket req, HorseMemoRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// リクエストの内容を反映するだけ
				for (int i = 0; i < mUserData.mHorseData.Length; i++ ) {
					if ( mUserData.mHorseData[i].mUniqueID == req.mHorseID) {
						// The memo flag is set to 1 and the grow lock copied from the request on
						// the first matching horse.
						mUserData.mHorseData[i].mMemoFlag = 1;
						mUserData.mHorseData[i].mGrowLock = req.mGrowLock;
						break;
					}
				}
			}
		}

		/// <summary>
		/// 馬の脚装備の更新
		/// </summary>
		public void Update(SetHorseBandageReqPacket req, SetHorseBandageRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				System.UInt64	old_band_id = 0 ;
				for ( int i = 0 ; i < mUserData.mHorseData.Length ; ++i ) {
					HorseData horseData = mUserData.mHorseData[i] ;
					if ( horseData.mUniqueID ==  req.mHorseID ) {
						old_band_id = horseData.mHorseBandage ;
						horseData.mHorseBandage = req.mBandageObjID ;
						break ;
					}
				}
				// The previous bandage returns as one unit; the new one is consumed unless it is 0
				// or OBJ_TYPE_NONE_BANDAGE, which never take an item.
				if ( old_band_id != 0 ) {
					UpdateInventoryItem ( (ushort)old_band_id, 1 ) ;
				}
				if( req.mBandageObjID != 0 && req.mBandageObjID != (UInt16)OBJECT_TYPE.OBJ_TYPE_NONE_BANDAGE)
				{
					UpdateInventoryItem ( req.mBandageObjID, -1 ) ;
				}
			}
		}

		/// <summary>
		/// 馬の面装備の更新
		/// </summary>
		public void Update(SetHorseShadowRollReqPacket req, SetHorseShadowRollRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				System.UInt64	old_shad_id = 0 ;
				for ( int i = 0 ; i < mUserData.mHorseData.Length ; ++i ) {
					HorseData horseData = mUserData.mHorseData[i] ;
					if ( horseData.mUniqueID ==  req.mHorseID ) {
						old_shad_id = horseData.mHorseShadowRoll ;
						horseData.mHorseShadowRoll = req.mShadowRollObjID ;
						break ;
					}
				}
				// Same swap as the bandage, with OBJ_TYPE_NONE_SHADOW__ROLL as the value that
				// consumes nothing.
				if ( old_shad_id != 0 ) {
					UpdateInventoryItem ( (ushort)old_shad_id, 1 ) ;
				}
				if( req.mShadowRollObjID != 0 && req.mShadowRollObjID != (UInt16)OBJECT_TYPE.OBJ_TYPE_NONE_SHADOW__ROLL)
				{
					UpdateInventoryItem ( req.mShadowRollObjID, -1 ) ;
				}
			}
		}

		public void Update(ChangeUserIDReqPacket req, ChangeUserIDRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// リクエストの内容を反映するだけ
				mUserData.mUserName = req.mUserName;
			}
		}

        /// <summary>
        /// ミニゲーム開始のレスポンス
        /// </summary>
        public void Update(StartMiniGameReqPacket req, StartMiniGameRepPacket rep)
        {
            if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
            {
                //ミニゲーム開始時のアイテム減少
                var type = req.mNeedObj.mObjectType;
                UpdateInventoryItem(type, -(int)req.mNeedObj.mNum);

                // ゲームポイント更新
                UpdateGamePoint(rep.mGamePoint);
            }
        }

        /// <summary>
        /// ミニゲーム終了のレスポンス
        /// </summary>
        public void Update(EndMiniGameReqPacket req, EndMiniGameRepPacket rep)
        {
        }
		
		public void Update(SetHorseFarmIDReqPacket req, SetHorseFarmIDRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
			{
				//現在いる馬の数を調べて、プレイデータを更新
				if (req.mFarmID_0 == 0)
				{
					// The count is the number of nonzero horse IDs; e.g. [5,0,9,0] gives 4 - 2 =
					// 2.
					mUserData.mPlayData.mCurrentRetireCount = (uint)(req.mHorseID_0.Length - System.Array.FindAll(req.mHorseID_0, delegate (ulong x){return x==0;}).Length);
				}
				if (req.mFarmID_1 == 1)
				{
					// When both farm conditions hold, this second assignment overwrites the first.
					mUserData.mPlayData.mCurrentRetireCount = (uint)(req.mHorseID_1.Length - System.Array.FindAll(req.mHorseID_1, delegate (ulong x){return x==0;}).Length);
				}
			}
		}

		public void Update (ClubManagementReqPacket req, ClubManagementRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// Club info and roll are replaced together from the reply.
				mUserData.mClubInfo = rep.mClubInfo;
				mUserData.mClubRoll = rep.mClubRoll;
			}
		}

		public void Update (FetchClubDataReqPacket req, FetchClubDataRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// Club data is stored only when its club ID matches the one the user already has.
				if ( mUserData.mClubInfo.mClubID == rep.mClubData.mClubInfo.mClubID )
				{
					// 今クラブに入っていればユーザーデータを更新
					mUserData.mClubInfo = rep.mClubData.mClubInfo;
					mUserData.mClubRoll = rep.mRoll;
				}
				else
				{
					// クラブに入っていなければ、ローカルには保存しない。
				}
				// The server time is applied only on success and only when nonzero.
				if(rep.mServerTime != 0)
				{
					// サーバー時刻更新
					DOCMTimeUtil.setServerTime ( rep.mServerTime ) ;
				}
			}
		}
		
		public void Update (UseItemForHorseReqPacket req, UseItemForHorseRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
				Int32 count = (Int32)rep.mItemNum;
				// The reply's item and count are deducted after the game points are copied.
				UpdateInventoryItem(rep.mItem, -count);
			}
		}

		public void Update (EntryDatamatchReqPacket req, EntryDatamatchRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update (YellDatamatchHorseReqPacket req, YellDatamatchHorseRepPacket rep, Int32 pointname)
		{
			// メダルは失敗した場合でも支払った扱いになる。
			// そのためここに書く。
			if (rep.mUserYell.mYellObjectID != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
				UpdateInventoryItem (rep.mUserYell.mYellObjectID, (Int32)(UInt64.MaxValue * rep.mUserYell.mMedalNum));
			}

			// Game points are applied only on success, unlike the medal change above.
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update (FetchYelledRaceResultReqPacket req, FetchYelledRaceResultRepPacket rep)
		{
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// ゲームポイント更新
				UpdateGamePoint ( rep.mGamePoint ) ;
			}
		}

		public void Update (ReceiveMissionRewardReqPacket req, ReceiveMissionRewardRepPacket rep)
		{			
			// Mission rewards are added one by one, skipping entries of type NONE.
			if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
				// アイテムを更新
				foreach ( var obj in rep.mReward ) {
					if (obj.mObjectType != (ushort)OBJECT_TYPE.OBJ_TYPE_NONE) {
						UpdateInventoryItem(obj.mObjectType, (Int32)obj.mNum);
					}
				}
			}
		}
	}
}
