/*
 * Aggregates a user's refresh snapshot into one continuous stream. It contains point, play, login,
 * invite, event, bonus, world record, club and CvC records, a guide URL, two flag bytes and twenty
 * per-list counts. Each nested record writes and reads itself in turn, advancing the same stream.
 * The statement order in ToArray and FromBR, not the field declaration order, therefore defines
 * the byte layout.
 */
using System.IO;
using _NetTask;
using ConvUtil;

namespace _NetTask
{
	/// <summary>
	/// 更新データ
	/// </summary>
	public class RenewData
	{
		public enum ARRAY_LENGTH
		{
			VLA		= 1
		}
		public const int	DATA_SIZE	= 13281;	// データサイズ

		public GamePoint			mGamePoint		= new GamePoint();	// ゲームポイント
		public PlayData				mPlayData		= new PlayData();	// プレイデータ
		public DailyLoginData[]		mDailyLoginData	= new DailyLoginData[3];	// デイリーログインデータ
		public InviteData			mInviteData		= new InviteData();	// 招待データ
		public uint					mTrainingBoost;	// トレーニングブーストの値
		public uint					mPresentBoxNum;	// プレゼントボックス未読数
		public EventSchedule		mEventSchedule	= new EventSchedule();	// 有効イベントスケジュール
		public GrowParam			mGrowParam		= new GrowParam();		// 成長定数
		public BravoInfo			mBravoInfo		= new BravoInfo();	// おめでとう情報
		public VsBusInfo			mVsBusInfo		= new VsBusInfo();	// Vsバス情報
		public VsBonusInfo			mVsBonusInfo	= new VsBonusInfo();	// VSバス＋ボーナス情報
		public TimeBonusInfo		mTimeBonusInfo	= new TimeBonusInfo();	// タイムボーナス情報
		public WRInfo				mWRInfo			= new WRInfo();		// WORLD_RECORD開始情報
		public WREntryData			mWREntry		= new WREntryData();		// WORLD_RECORDエントリー情報
		/// <summary>
		/// The same width is passed to StringToByte in ToArray and to GetString in FromBR, so the
		/// URL occupies a fixed slot. Changing it moves everything after it, including the club
		/// data and all the counts.
		/// </summary>
		public const int			mGuideURLLen	= 128;	// 128
		public string				mGuideURL		= string.Empty;		// 公式ガイドURL
		public uint					mFoodRelianceBonus;	// エサ依存ボーナス値
		public ClubInfo				mClubInfo		= new ClubInfo();	// クラブ情報
		public CLUB_ROLL			mClubRoll;		// クラブ権限
		public CvCInfo[]			mCvCInfo		= new CvCInfo[8];	// CvCイベント情報
		public ClubLegueRewardInfo	mClubLeagueRewardInfo = new ClubLegueRewardInfo();	// クラブリーグ報酬情報
		public byte					mDatamatchAvailable;	// データマッチ利用可能フラグ（ON:0=利用可能, OFF:0以外=利用不可）
		public byte					mIsComeback;	// 復帰ユーザーフラグ
		
		
		/// <summary>
		/// There are twenty counts, each a 32-bit unsigned value. They take the last 80 bytes of
		/// the record, in exactly this declaration order, right after mIsComeback.
		/// </summary>
		public uint	mInventoriesLen;	// サーバーから受け取ったインベントリの個数
		public uint	mItemHorseLen;	// サーバーから受け取ったアイテム馬の個数
		public uint	mFriendDataLen;	// サーバーから受け取った相互の個数
		public uint	mMessageHeadersLen;	// サーバーから受け取ったメッセージヘッダの個数
		public uint	mShoppingInfoLen;	// サーバーから受け取ったショッピングインフォの個数
		public uint	mShoppingMenuLen;	// サーバーから受け取ったショッピングメニューの個数
		public uint	mGatchaInfoLen;	// サーバーから受け取ったガチャインフォの個数
		public uint	mGatchaObjMenuLen;	// サーバーから受け取ったガチャお供メニューの個数
		public uint	mGatchaHorseMenuLen;	// サーバーから受け取ったガチャ馬メニューの個数
		public uint	mGatchaOmakeMenuLen;	// サーバーから受け取ったガチャおまけメニューの個数
		public uint	mTrainingBoostDataLen;	// サーバーから受け取ったトレーニングブーストデータの個数
		public uint	mHelpingHandLen;	// サーバーから受け取ったヘルピングハンドの個数
		public uint	mQuestDataLen;	// サーバーから受け取ったクエストデータの個数
		public uint	mRecvBravoDataLen;	// サーバーから受け取ったブラボーデータの個数
		public uint	mAdvertiseInfoLen;	// サーバーから受け取った青い推薦用の個数
		public uint	mGrowHorseDataLen;	// サーバーから受け取った育成データの個数
		public uint	mPassportInfoLen;	// サーバーから受け取ったパスポート情報の個数
		public uint	mPassportItemLen;	// サーバーから受け取ったパスポート報酬リストの個数
		public uint	mPassportScheduleLen;	// サーバーから受け取ったパスポートスケジュールの個数
		public uint	mUserPassportInfoLen;	// サーバーから受け取ったユーザーパスポート情報の個数
		
		public ObjectData[]			mInventories	= new ObjectData[1];
		public ItemHorseData[]		mItemHorse		= new ItemHorseData[1];
		public FriendData[]			mFriendData		= new FriendData[1];
		public MessageHeader[]		mMessageHeaders	= new MessageHeader[1];
		public ShoppingInfo[]		mShoppingInfo	= new ShoppingInfo[1];
		public ShoppingMenu[]		mShoppingMenu	= new ShoppingMenu[1];
		public GatchaInfo[]			mGatchaInfo		= new GatchaInfo[1];
		public GatchaObjMenu[]		mGatchaObjMenu	= new GatchaObjMenu[1];
		public GatchaHorseMenu[]	mGatchaHorseMenu= new GatchaHorseMenu[1];
		public GatchaObjMenu[]		mGatchaOmakeMenu= new GatchaObjMenu[1];
		public TrainingBoostData[]	mTrainingBoostData = new TrainingBoostData[1];
		public HelpingHand[]		mHelpingHand	= new HelpingHand[1];
		public QuestData[]			mQuestData		= new QuestData[1];
		public BravoData[]			mRecvBravoData	= new BravoData[1];
		public PresentBox[]			mPresentBox		= new PresentBox[1];
		public AdvertiseInfo[]		mAdvertiseInfo	= new AdvertiseInfo[1];
		public GrowHorseData[]		mGrowHorseData	= new GrowHorseData[1];
		public PassportInfo[]		mPassportInfo	= new PassportInfo[1];
		public PassportItem[]		mPassportItem	= new PassportItem[1];
		public PassportSchedule[]	mPassportSchedule	= new PassportSchedule[1];
		public UserPassportInfo[]	mUserPassportInfo	= new UserPassportInfo[1];



		/// <summary>
		/// Only the two fixed arrays need per-element objects here. FromBR fills the three
		/// DailyLoginData and eight CvCInfo entries in place. The loops in ToArray and FromBR
		/// hard-code 3 and 8, so resizing either array means changing both loops.
		/// </summary>
		public RenewData()
		{
			for(int i = 0; i < 3; ++i)
			{
				mDailyLoginData[i]	= new DailyLoginData();
			}
			for(int i = 0; i < 8; ++i)
			{
				mCvCInfo[i]	= new CvCInfo();
			}
		}

		public virtual byte[]	ToArray()
		{
			// DATA_SIZE is only the initial capacity. The stream grows if the nested records write
			// more, and the returned array is sized to what was actually written.
			using(MemoryStream ms = new MemoryStream(DATA_SIZE))	// メモリストリームに書き込む（DataSizeはおおよそで大丈夫とのこと）
			{
				using(BinaryWriter bw = new BinaryWriter(ms))	// メモリストリームを利用しバイナリを読むのを簡潔に行える
				{
					// mTrainingBoost fills the first four bytes, ahead of mGamePoint, although it
					// is declared after mInviteData. FromBR reads it first too.
					bw			.Write(	mTrainingBoost		);
					bw			.Write(	mGamePoint			.ToArray()				);
					bw			.Write(	mPlayData			.ToArray()				);
					for(int		i = 0; i < 3; ++i)
					{
						bw		.Write(	mDailyLoginData[i]	.ToArray()				);
					}
					bw			.Write(	mInviteData			.ToArray()				);
					bw			.Write(	mPresentBoxNum												);
					bw			.Write(	mEventSchedule		.ToArray()				);
					bw			.Write(	mGrowParam			.ToArray()				);	// セット
					bw			.Write(	mBravoInfo			.ToArray()				);	// セット
					bw			.Write(	mVsBusInfo			.ToArray()				);	// セット
					bw			.Write(	mVsBonusInfo		.ToArray()				);	// セット
					bw			.Write(	mTimeBonusInfo		.ToArray()				);	// セット
					bw			.Write(	mWRInfo				.ToArray()				);	// セット
					bw			.Write(	mWREntry			.ToArray()				);	// セット
					bw			.Write(	Conv.StringToByte( mGuideURL, mGuideURLLen )	);	// セット
					bw			.Write(	mFoodRelianceBonus											);	// セット
					bw			.Write(	mClubInfo			.ToArray()				);	// セット
					bw			.Write(	(int)mClubRoll												);	// セット
					// All eight CvCInfo entries are written on every call, so this section is
					// always eight consecutive CvCInfo records.
					for(int		i = 0; i < 8; ++i)
					{
						bw		.Write(	mCvCInfo[i]			.ToArray()				);	// セット
					}
					bw			.Write(	mClubLeagueRewardInfo.ToArray()				);	// セット
					bw			.Write(	mDatamatchAvailable											);	// セット
					bw			.Write(	mIsComeback													);	// セット
					bw			.Write(	mInventoriesLen												);
					bw			.Write(	mItemHorseLen												);
					bw			.Write(	mFriendDataLen												);
					bw			.Write(	mMessageHeadersLen											);
					bw			.Write(	mShoppingInfoLen											);
					bw			.Write(	mShoppingMenuLen											);
					bw			.Write(	mGatchaInfoLen												);
					bw			.Write(	mGatchaObjMenuLen											);
					bw			.Write(	mGatchaHorseMenuLen											);
					bw			.Write(	mGatchaOmakeMenuLen											);
					bw			.Write(	mTrainingBoostDataLen										);
					bw			.Write(	mHelpingHandLen												);
					bw			.Write(	mQuestDataLen												);
					bw			.Write(	mRecvBravoDataLen											);
					bw			.Write(	mAdvertiseInfoLen											);
					bw			.Write(	mGrowHorseDataLen											);
					bw			.Write(	mPassportInfoLen											);
					bw			.Write(	mPassportItemLen											);
					bw			.Write(	mPassportScheduleLen										);
					bw			.Write(	mUserPassportInfoLen										);
					return ms.ToArray();
				}
			}
		}
		/// <summary>
		/// A null buffer makes the MemoryStream constructor throw. A buffer shorter than the full
		/// layout makes FromBR throw EndOfStreamException partway, leaving the earlier fields
		/// already overwritten and the later ones unchanged.
		/// </summary>
		public virtual void			FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data)))	// よくあるストリームを読む前のおまじない
			{
				FromBR(br);	// バイナリを読む
			}
		}

		/// <summary>
		/// Consumes the record from the reader's current position and leaves the reader just past
		/// the last count. A caller sharing the stream continues reading from that point.
		/// </summary>
		public virtual void			FromBR(BinaryReader br)
		{
			mTrainingBoost		= br	.ReadUInt32();
			// Each nested FromBR advances the reader by that record's own size, so a size change
			// in any nested type shifts every field read after it.
			mGamePoint			.FromBR(br);				// ゲームポイント
			mPlayData			.FromBR(br);				// プレイデータ
			for(int		i = 0; i < 3; ++i)
			{
				mDailyLoginData[i]	.FromBR(br);				// デイリーログインデータ
			}
			mInviteData			.FromBR(br);				// 招待データ
			mPresentBoxNum		= br.ReadUInt32();			// プレゼントボックス未読数
			mEventSchedule		.FromBR(br);				// 有効イベントスケジュール
			mGrowParam			.FromBR(br);				// 成長定数
			mBravoInfo			.FromBR(br);				// おめでとう情報
			mVsBusInfo			.FromBR(br);				// Vsバス情報
			mVsBonusInfo		.FromBR(br);				// Vsバス＋ボーナス情報
			mTimeBonusInfo		.FromBR(br);				// タイムボーナス情報
			mWRInfo				.FromBR(br);				// WR情報
			mWREntry			.FromBR(br);				// WRエントリー情報
			mGuideURL			= Conv.GetString( br, mGuideURLLen );	// 公式ガイドURL
			mFoodRelianceBonus	= br.ReadUInt32();// エサ依存ボーナス値
			mClubInfo			.FromBR(br);				// クラブ情報
			// The 4-byte int is cast to CLUB_ROLL without a range check, so a value outside the
			// enum's members is kept as its raw number. ToArray writes it back through an int
			// cast, so the field always takes exactly 4 bytes.
			mClubRoll			= (CLUB_ROLL)br.ReadInt32();	// クラブ権限
			for(int		i = 0; i < 8; ++i)
			{
				mCvCInfo[i]			.FromBR(br);	// CvCイベント情報
			}
			mClubLeagueRewardInfo.FromBR(br);			// クラブリーグ情報
			mDatamatchAvailable	= br.ReadByte();		// データマッチ利用可能フラグ（ON:0=利用可能, OFF:0以外=利用不可）
			mIsComeback			= br.ReadByte();	// 復帰ユーザーフラグ
			
			// The counts start immediately after the mIsComeback byte, so inserting any field
			// above shifts all twenty of them.
			mInventoriesLen = br.ReadUInt32();	// サーバーから受け取ったインベントリの個数
			mItemHorseLen = br.ReadUInt32();	// サーバーから受け取ったアイテム馬の個数
			mFriendDataLen = br.ReadUInt32();	// サーバーから受け取ったフレンドの個数
			mMessageHeadersLen = br.ReadUInt32();	// サーバーから受け取ったメッセージヘッダの個数
			mShoppingInfoLen = br.ReadUInt32();	// サーバーから受け取ったショッピングインフォの個数
			mShoppingMenuLen = br.ReadUInt32();	// サーバーから受け取ったショッピングメニューの個数
			mGatchaInfoLen = br.ReadUInt32();	// サーバーから受け取ったガチャインフォの個数
			mGatchaObjMenuLen = br.ReadUInt32();	// サーバーから受け取ったガチャおまけメニューの個数
			mGatchaHorseMenuLen = br.ReadUInt32();	// サーバーから受け取ったガチャ馬メニューの個数
			mGatchaOmakeMenuLen = br.ReadUInt32();	// サーバーから受け取ったガチャおおまけメニューの個数
			mTrainingBoostDataLen = br.ReadUInt32();	// サーバーから受け取ったトレーニングブーストデータの個数
			mHelpingHandLen = br.ReadUInt32();	// サーバーから受け取ったヘルピングハンドの個数
			mQuestDataLen = br.ReadUInt32();	// サーバーから受け取ったクエストデータの個数
			mRecvBravoDataLen = br.ReadUInt32();	// サーバーから受け取ったブラボーデータの個数
			mAdvertiseInfoLen= br.ReadUInt32();	// サーバーから受け取った青い推薦用の個数
			mGrowHorseDataLen= br.ReadUInt32();	// サーバーから受け取った育成データの個数
			mPassportInfoLen= br.ReadUInt32();	// サーバーから受け取ったパスポート情報の個数
			mPassportItemLen= br.ReadUInt32();	// サーバーから受け取ったパスポート報酬リストの個数
			mPassportScheduleLen= br.ReadUInt32();	// サーバーから受け取ったパスポートスケジュールの個数
			mUserPassportInfoLen= br.ReadUInt32();	// サーバーから受け取ったユーザーパスポート情報の個数
		}
	}
}
