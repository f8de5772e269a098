/*
 * Reads the system data and the slot-0 user data from JSON files under
 * Application.persistentDataPath when Create runs, and writes them back through Save or
 * SaveSystem. Each manager's Instance exports and imports its own JSON, and this class only moves
 * that text between the managers and the files. A missing file is skipped, so that manager keeps
 * the state it was created with. A user file that throws on import is dropped in favour of a
 * freshly created UserDataManager.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// ローカルセーブ管理: keeps the system data (SystemDataManager) and the user data (UserDataManager)
/// in files under Application.persistentDataPath. Create reads both back; a user file that cannot
/// be read sets GlobalData.loadFailed, which the title screen reports.
/// </summary>
public class LocalSaveDataManager : SaveDataBaseClass
{
	private const string SYSTEM_FILE_NAME = "SystemData.json";
	private const string USER_FILE_NAME = "UserData{0}.json";

	/// <summary>
	/// Set only by Create, and null until Create has run.
	/// </summary>
	static LocalSaveDataManager m_Instance = null;
	public static LocalSaveDataManager Instance { get { return m_Instance; } }

	// Runs after SystemDataManager.Create and UserDataManager.Create.
	public static void Create()
	{
		m_Instance = new LocalSaveDataManager();
		m_Instance.Load();
	}

	private LocalSaveDataManager()
	{
	}

	public SystemDataManager GetSystemData()
	{
		return SystemDataManager.Instance;
	}

	// システムデータとユーザーデータを書き込む（変更がなくても書くだけなので何度呼んでもよい）
	public void Save( eSaveType type = eSaveType.eAuto )
	{
		// The system file is written before the user file. The type argument only goes into the
		// log, so every save type writes both files the same way.
		SaveSystem();
		WriteFile( GetUserFilePath( 0 ), UserDataManager.Instance.ExportJson() );
		Debug.Log( "LocalSave " + type );
	}

	// システムデータだけ書き込む
	public void SaveSystem()
	{
		WriteFile( GetSystemFilePath(), SystemDataManager.Instance.ExportJson() );
	}

	// ユーザーデータのファイルを消す（システムデータは残す）
	public void DeleteUserFile( int slot = 0 )
	{
		string path = GetUserFilePath( slot );
		if( File.Exists( path ) ) {
			File.Delete( path );
		}
	}

	private void Load()
	{
		string systemJson = ReadFile( GetSystemFilePath() );
		if( systemJson != null ) {
			try {
				SystemDataManager.Instance.ImportJson( systemJson );
			} catch( Exception e ) {
				Debug.LogError( "system data load failed: " + e.Message );
			}
		}

		// Only slot 0 is read, which is the same slot Save writes.
		string userJson = ReadFile( GetUserFilePath( 0 ) );
		if( userJson != null ) {
			try {
				UserDataManager.Instance.ImportJson( userJson );
			} catch( Exception e ) {
				Debug.LogError( "user data load failed: " + e.Message );
				// 読めなかったデータの残りを使わないよう作り直す
				UserDataManager.Create();
				GlobalData.GetInstance().loadFailed = true;
			}
		}
	}

	private static string GetSystemFilePath()
	{
		return Path.Combine( Application.persistentDataPath, SYSTEM_FILE_NAME );
	}

	private static string GetUserFilePath( int slot )
	{
		return Path.Combine( Application.persistentDataPath, string.Format( USER_FILE_NAME, slot ) );
	}

	private static string ReadFile( string path )
	{
		// Null here means there is no file. Load treats that as nothing to import, not as an
		// error.
		if( !File.Exists( path ) ) {
			return null;
		}
		return File.ReadAllText( path );
	}

	// 書きかけのファイルが残らないよう、一時ファイルに書いてから置き換える
	private static void WriteFile( string path, string text )
	{
		Directory.CreateDirectory( Path.GetDirectoryName( path ) );
		string tmpPath = path + ".tmp";
		File.WriteAllText( tmpPath, text );
		// Copy with overwrite set to true replaces any existing file. The temporary file is
		// deleted only after the copy has succeeded.
		File.Copy( tmpPath, path, true );
		File.Delete( tmpPath );
	}
}
