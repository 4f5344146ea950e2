/*
 * Holds the network race tuning values that the server sends in a fetch reply packet.
 * applyFromNetRaceParam overwrites every field from the packet, converting integer-scaled fields
 * to floats and a numeric flag to a bool, and then logs the resulting set. The setters are
 * private, so that method is the only way these values change.
 */
using UnityEngine;

public class NetRaceConfig {

	// NetPersonUpdater.cs updateBufferNoLog - expectFrame計算係数, 油断すると負の値にオーバーフローする
	public float mInterporationRate{ get; private set; }
	// NetPersonUpdater.cs replacePosAsNeeded - 視覚情報の修正基準ベクトルの長さ(alpha)
	public float mReplacePosMagnitude{ get; private set; }
	// NetPersonUpdater.cs BufferForNet.adjustTime - 瞬間移動の閾値 (reportRequest.jumpFrameLimit)
	public byte mJumpFrameLimit{ get; private set; }
	// NetPersonUpdater.cs BufferForNet.adjustTime - expectFrame補正の閾値
	public byte mExpectFrameLimit{ get; private set; }
	// NetPersonUpdater.cs BufferForNet.adjustTime - expectFrame計算基準値, 60fpsか?
	public byte mExpectFrameBase{ get; private set; }
	// NetPersonUpdater.cs updateBufferNoLog - 送られてきたタイムスタンプを使うか否か
	public bool mUseLocalTime{ get; private set; }
	// NetLagManager.cs, 遅れ計測用のスロット数. ping測定はこの数のリングバッファを保持
	public byte mLagSlotNum{ get; private set; }
	// NetLagManager.cs, 相手の表示強制閾値
	public float mLagThreshold{ get; private set; }
	// NetLagManager.cs, 相手の表示をディゾルブする
	public byte mLagDisplayFrame{ get; private set; }
	// NetLagManager.cs, 相手の表示をブリンク
	public byte mLagBlinkFrame{ get; private set; }
	// NetHelper.cs - 1F以内に操作がなければリプレイを打ち切る
	public float mPhotoReplayThreshold{ get; private set; }
	// PhotonObserver - クライアントログ送信先URL
	public string mClientLogURL{ get; private set; }
	// PhotonNetwork.autoJoinLobbyをセッションセレクトシーンのスタート時に設定する These values must be set before connecting to the master server.
	public byte mPhotonProtocol{ get; private set; }
	// DataStore.cs - NetRace.cs/observedに供給するデータ
	public byte mPhotonNetRaceObservedOption{ get; private set; }

	/// <summary>
	/// Call this before anything reads the properties. Until then each one holds its type's
	/// default: zero, false or null.
	/// </summary>
	public void applyFromNetRaceParam(_NetTask.FetchNetRaceParamRepPacket packet) {
		// The packet carries this rate in hundredths, so a wire value of 150 becomes 1.5.
		mInterporationRate = (float)packet.mParamInterporationRate / 100.0f;
		// The packet carries this value in thousandths, so a wire value of 250 becomes a vector
		// length of 0.25.
		mReplacePosMagnitude = (float)packet.mParamReplacePosMagnitude / 1000.0f;
		mJumpFrameLimit = packet.mParamJumpFrameLimit;
		mExpectFrameLimit = packet.mParamExpectFrameLimit;
		mExpectFrameBase = packet.mParamExpectFrameBase;
		// Any nonzero wire value, not only 1, turns this flag on.
		mUseLocalTime = (packet.mParamUseLocalTime != 0);
		mLagSlotNum = packet.mParamLagSlotNum;
		// The packet carries this value in thousandths, as it does the replay threshold below, so
		// 1500 becomes 1.5.
		mLagThreshold = (float)packet.mParamLagThreshold / 1000.0f;
		mLagDisplayFrame = packet.mParamLagDisplayFrame;
		mLagBlinkFrame = packet.mParamLagBlinkFrame;
		mPhotoReplayThreshold = (float)packet.mParamPhotoReplayThreshold / 1000.0f;
		mClientLogURL = packet.mParamClientLogURL;
		mPhotonProtocol = packet.mParamPhotonProtocol;
		mPhotonNetRaceObservedOption = packet.mParamPhotonNetRaceObservedOption;
		// Logs the converted values rather than the raw packet fields, so the scaling applied
		// above shows in the output.
		Debug.Log(
			"NetRaceConfig updated.\n" +
			"interporationRate="+mInterporationRate+"\n" +
			"replacePosMagnitude="+mReplacePosMagnitude+"\n" +
			"jumpFrameLimit="+mJumpFrameLimit+"\n" +
			"expectFrameLimit="+mExpectFrameLimit+"\n" +
			"expectFrameBase="+mExpectFrameBase+"\n" +
			"useLocalTime="+(mUseLocalTime?"YES":"NO")+"\n" +
			"lagSlotNum="+mLagSlotNum+"\n" +
			"lagThreshold="+mLagThreshold+"\n" +
			"lagDisplayFrame="+mLagDisplayFrame+"\n" +
			"lagBlinkFrame="+mLagBlinkFrame+"\n" +
			"photoReplayThreshold="+mPhotoReplayThreshold+"\n" +
			"clientLogURL="+mClientLogURL+"\n" +
			"mPhotonProtocol="+mPhotonProtocol+"\n" +
			"mPhotonNetRaceObservedOption="+mPhotonNetRaceObservedOption
		);
	}
}
