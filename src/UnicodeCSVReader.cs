/*
 * Splits text into rows of fields, treating both commas and tabs as separators, and returns cells
 * by row and column index. Text is loaded through a constructor, through parse with a Resources
 * path, or through textparse. Each load replaces the stored rows, which get, getRowSize and the
 * numeric getters then read.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class UnicodeCSVReader {

	private const char DEFAULT_SEPARATOR 	= ',';
	private const char TAB_SEPARATOR	 	= '\t';

	private string m_path;
	private ArrayList m_strings = null;
	private char[] m_Separator = new char[] { DEFAULT_SEPARATOR, TAB_SEPARATOR };
	
	// コンストラクタ
	public UnicodeCSVReader() {}
	
	// コンストラクタ（パス指定）
	public UnicodeCSVReader(string path) {
		parse(path);
	}
	
	// コンストラクタ
	public UnicodeCSVReader(TextAsset text) {
		textparse(text);
	}
		
	// 読み込み
	public void parse(string path) {
		m_path = path;
		
		
		// Tries Resources.Load first, then LoadAssetAtPath, which yields an instantiated copy of
		// that asset. If both fail, the previously stored rows stay untouched.
		TextAsset tex = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if(tex == null) {
			Object asset = Resources.LoadAssetAtPath(path, typeof(TextAsset));
			if(asset != null) tex = (TextAsset)Object.Instantiate(asset);
		}
		if(tex==null) {
			Debug.Log("["+m_path+"] is not found");
			return;
		}
		
		//ファイル読み込みのためにStream Readerを取る
		StringReader sr = new StringReader(tex.text);
		//ファイルが見つからなかった場合の処理(nullが入りました)
		if(sr==null) 
		{
			Debug.Log("["+m_path+"] is not readable");
			return;
		}
		
		// 新しいメモリを作る
		m_strings = new ArrayList();
		
		string line;
		// ReadLine keeps blank lines, and each one is stored as a row with a single empty field.
		while ((line = sr.ReadLine()) != null) {
			string[] temp = line.Split(m_Separator);
			m_strings.Add(temp);
		}
	
		
	}
	
	
	// 読み込み
	public void textparse(TextAsset text) {
		TextAsset tex = text;
		if(tex == null) { Debug.Log("is not found"); return; }
		textparse(tex.text);
	}
	
	public void textparse(string text) {
		
		//ファイル読み込みのためにStream Readerを取る
		StringReader sr = new StringReader(text);
		//ファイルが見つからなかった場合の処理(nullが入りました)
		if(sr==null) 
		{
			Debug.Log("is not readable");
			return;
		}
		
		// 新しいメモリを作る
		m_strings = new ArrayList();
		
		char[] newlines = {'\n','\r'};
		// Unlike parse, this drops blank lines. For example, "1,A\r\n\r\n2,B" gives two rows,
		// because each "\r\n" pair splits into an empty entry that is removed.
		string[] lines = text.Split(newlines, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; ++i)
		{
			string[] SplitStr = lines[i].Split(m_Separator);
			m_strings.Add(SplitStr);
		} 
		
	}
	
	// 文字列を取得
	public string get(int row, int col) {
		
		// A missing row or column yields an empty string rather than an exception.
		if(getRowSize() <= row) return string.Empty;
		
		string[] str = (string[])m_strings[row];
		
		if(str.Length <= col) return string.Empty;
		
		return str[col];
	}
		
	// 行サイズを取得
	public int getRowSize() {
		return m_strings.Count;
	}
	
	// 列サイズを取得
	public int getColumnSize(int row) {
		
		if(getRowSize() <= row) return 0;
		
		string[] str = ((string[])m_strings[row]);
		
		return str.Length;
	}
	
	// 整数にして返す
	public int getInt(int row, int col) {
		string num = get(row, col); int ret = 0;
		// TryParse leaves 0 on failure, so an empty or non-numeric cell such as "abc" returns 0.
		int.TryParse(num, out ret);
		return ret;
	}
	
	// 浮動小数点数にして返す
	public float getFloat(int row, int col) {
		string num = get(row, col); float ret = 0.0f;
		float.TryParse(num, out ret);
		return ret;
	}
	
	// 浮動小数点数にして返す
	public double getDouble(int row, int col) {
		string num = get(row, col); double ret = 0.0f;
		double.TryParse(num, out ret);
		return ret;
	}
}
