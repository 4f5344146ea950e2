/*
 * Holds the server's answer to an in-app purchase receipt check: a result block, ten transaction
 * results and the updated GamePoint data, in that order after the header.
 */
using System.IO;

/// <summary>
/// IAPレシート検証 レスポンスパケット
/// PACKET_ID_VERIFY_IAP_RECIEPT_REP
/// </summary>
namespace _NetTask
{
	public class VerifyIapRecieptRepPacket : PacketBase
	{
		/// <summary>
		/// Body is one result, ten IAPTransactionResult blocks and one GamePoint block; all ten
		/// slots are always sent.
		/// </summary>
		public new const int		DATA_SIZE		= 24														// ヘッダ
																+ PacketResult.DATA_SIZE									// データ
																+ IAPTransactionResult.DATA_SIZE * 10						// データ
																+ GamePoint.DATA_SIZE;										// データ

		public PacketResult		mServerResult					= new PacketResult();											// リザルト
		public IAPTransactionResult[]	mTransactionResult		= new IAPTransactionResult[10];									// トランザクション結果リスト
		public GamePoint		mGamePoint						= new GamePoint();												// GamePoint

		// コンストラクタ
		public VerifyIapRecieptRepPacket() : base(PACKET_ID.PACKET_ID_VERIFY_IAP_RECIEPT_REP, DATA_SIZE)
		{
			// Creates each of the ten entries so serialization can call them and FromBR fills them
			// in place.
			for(int i = 0;i < 10;++i){
				mTransactionResult[i] = new IAPTransactionResult();
			}
		}

		// パケットをデータに書き込む
		public override byte[] ToArray()
		{
			MemoryStream		ms			= new MemoryStream(DATA_SIZE);
			BinaryWriter		bw			= new BinaryWriter(ms);

			bw.Write(base.ToArray());
			bw.Write(mServerResult.ToArray());
			for(int i = 0;i < 10;++i){
				bw.Write(mTransactionResult[i].ToArray());
			}
			bw.Write(mGamePoint.ToArray());

			return ms.ToArray();
		}

		// データからパケットに読み込む
		public override void FromArray(byte[] data)
		{
			using(BinaryReader br = new BinaryReader(new MemoryStream(data)))
			{
				FromBR(br);
			}
		}

		public override void FromBR(BinaryReader br)
		{
			base.FromBR(br);

			mServerResult.FromBR(br);
			for(int i = 0;i < 10;++i){
				mTransactionResult[i].FromBR(br);
			}
			// GamePoint comes after the whole transaction array, so a wrong
			// IAPTransactionResult.DATA_SIZE or layout would misplace it.
			mGamePoint.FromBR(br);
		}
	}
}
