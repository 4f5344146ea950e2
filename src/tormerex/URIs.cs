/*
 * Holds compile-time constants: a version code, the expected CRC and byte length of the data file
 * and the hash file, and the asset bundle base location.
 */
namespace tormerex {
public class URIs {
  public const int VersionCode = 0;									// バージョンコード
	public const uint CRC = 1907778370;									// CRC
	public const long Length = 92201842;									// ファイルサイズ
	public const string AssetBundlePath = "https://assets.example/doc/";			// アセットバンドル配置url
	public const uint CRCHS = 1062026506;								// CRC
	public const long LengthHS = 10925590;								// ファイルサイズ
  public const string File = "docmdev0.obb";        // ゲームデータファイル名
  public const string FileHS = "docmdevHS0.obb";    // ハッシュファイル名
}
}
