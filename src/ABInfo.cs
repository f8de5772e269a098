/// <summary>
/// Asset Bundle情報
///  AB化されたファイルは次のパスに配置されます
///  xOS
///   |- File.mrabs /* これが読み込まれる */
///   |- File.mrabi /* これは読み込まれない */
///  AB化されていないingファイルは次のパスに配置されます
///  /Data/Media/xOS
///   |- File.ing
/// </summary>
public class ABInfo
{
	/// <summary> アセットの公開URL </summary>
	protected const string _ASSETSERVER_APPLYING_URL = "http://dev.assets.example/assets/release/";
	/// <summary> アセットの公開URL(本番) </summary>
	protected const string _ASSETSERVER_URL = "http://cdn.assets.example/assets/";
	/// <summary> アセットの公開URL </summary>
	public static string ASSETSERVER_URL
	{
		// Evaluated on every access, so a change to Version.IsApplying at runtime redirects later
		// requests to the other server.
		get
		{
			// GAME_ASSET_URL (e.g. http://127.0.0.1:8931/assets/) points the game at an asset server on this machine.
			string envAssetUrl = System.Environment.GetEnvironmentVariable("GAME_ASSET_URL");
			if (!string.IsNullOrEmpty(envAssetUrl))
			{
				return envAssetUrl.EndsWith("/") ? envAssetUrl : envAssetUrl + "/";
			}
			// Both base URLs end in "/", so callers append folder and file names directly without
			// adding a separator.
			return (Version.IsApplying)? _ASSETSERVER_APPLYING_URL : _ASSETSERVER_URL;
		}
	}
#region データ定義
	#region BundleType
	/// <summary> Bundleタイプ シーン </summary>
	public const string BUNDLETYPE_SCENE_SUFFIX = ".mrabs";
	/// <summary> Bundleタイプ インスタンス化 </summary>
	public const string BUNDLETYPE_INSTANCE_SUFFIX = ".mrabi";
	#endregion

	#region フォルダ
	/// <summary> ビルドした時の保存先フォルダ Win </summary>
	public const string BUNDLE_DEPLOY_ROOT_WIN = "AssetBundles_Win/";
	/// <summary> ビルドした時の保存先フォルダ MAC </summary>
	public const string BUNDLE_DEPLOY_ROOT_MAC = "AssetBundles_Mac/";
	/// <summary> ビルドした時の保存先フォルダ Android </summary>
	public const string BUNDLE_DEPLOY_ROOT_ANDROID = "AssetBundles_Android/";
	/// <summary> ビルドした時の保存先フォルダ iOS </summary>
	public const string BUNDLE_DEPLOY_ROOT_IOS = "AssetBundles_iPhone/";
	/// <summary> ビルドした時の保存先フォルダ </summary>
	public const string BUNDLE_DEPLOY_ROOT = BUNDLE_DEPLOY_ROOT_ANDROID;

	/// <summary> Localファイルの先頭文字列 </summary>
	public const string LOCAL_LOAD = "file://";
	/// <summary> パスの割り込み文字列 </summary>
	public const string PATH_UP = "/../";
	/// <summary> Localファイルのルートパス </summary>
	public const string LOCAL_DATA_PATH = "/StaticResources/AssetBundle/";
	/// <summary> 背景フォルダ </summary>
	public const string FOLDER_BACKGROUND = "BackGround/";
	/// <summary> 建物用（小） </summary>
	public const string FOLDER_BUILDING_SMALL = "Building/";
	/// <summary> 建物用（大） </summary>
	public const string FOLDER_BUILDING_LARGE = "Building/6-6/";
	/// <summary> コマンダーアイコン（大）フォルダ </summary>
	public const string FOLDER_GENERAL_LARGE_ICON = "LargeGeneral/";
	/// <summary> コマンダーアイコン（大）の基盤フォルダ </summary>
	public const string FOLDER_GENERAL_LARGE_BASE = "LargeGeneral/Base/";
	/// <summary> コマンダーアイコン（小）フォルダ </summary>
	public const string FOLDER_GENERAL_SMALL_ICON = "SmallGeneral/";
	/// <summary> 固有スキルアイコンフォルダ </summary>
	public const string FOLDER_SPECIALITE = "Specialite/";

	/// <summary>
	/// These folder names are spelled "FLODER" while the others use "FOLDER". Callers must use them
	/// exactly as spelled.
	/// </summary>
	public const string FLODER_EFFECT = "Effect/";
	public const string FLODER_COLLIDER = "Collider/";
	/// <summary>
	/// Holds the same text as DATABASE_NAME but with the trailing "/", which DATABASE_NAME omits.
	/// That is why m_DBFile adds "/" itself.
	/// </summary>
	public const string FLODER_DATABASE = "xlsDB/";
	public const string FLODER_MAPDATA = "MapData/";
    public const string FLODER_BANNER = "Banner/";
	/// <summary> イベント用キャラフォルダ </summary>
	public const string FOLDER_EVENTCHARA = "EventChara/";
	/// <summary> バトル中に描画されるキャラフォルダ </summary>
	public const string FOLDER_BATTLECHARA = "BattleChara/";
	/// <summary> バトルマップフォルダ </summary>
	public const string FOLDER_BATTLEMAP = "BattleMap/";
	/// <summary> スキルアイコンフォルダ </summary>
	public const string FOLDER_SKILLICON = "SkillIcon/";
	/// <summary> BGM用フォルダ </summary>
	public const string FOLDER_BGM = "BGM/";

	/// <summary> コマンダーアイコン（小）データ名 </summary>
	public const string GENERAL_SMALL_ICON_NAME = "SmallGeneral";
	/// <summary> 固有スキルアイコンフォルダ </summary>
	public const string SPECIALITE_NAME = "Specialite";
	/// <summary> マスタデータ </summary>
	public const string DATABASE_NAME = "xlsDB";
	#endregion
#endregion
}
