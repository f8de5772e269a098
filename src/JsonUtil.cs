/*
 * Static helpers that convert int lists and int-keyed dictionaries to and from JSON text with
 * LitJson. Lists are stored as JSON arrays. Dictionaries are read through a Hashtable, and each
 * key and value is parsed back from its string form, so import keeps entries whose text parses and
 * skips the rest. Results come back through out parameters, each a new collection.
 */
using UnityEngine;
using System.Collections;

//Json変換用

public class JsonUtil {
	public	static	void	ImportList( string strData , out System.Collections.Generic.List<int> list){
		list = new System.Collections.Generic.List<int>();
		// The whole text must be a JSON array of ints or LitJson throws; the int[] result always
		// converts to IList<int>.
		var objedt = LitJson.JsonMapper.ToObject<int[]>(strData) as System.Collections.Generic.IList<int>;
		foreach(var obj in objedt ){
			list.Add(obj);
		}
	}
	public	static	void	ImportDictionary( string strData , out System.Collections.Generic.Dictionary<int,int> dictionary){
		// Json形式のデータをHashtableに変換するやー
		System.Collections.Hashtable hashtable = LitJson.JsonMapper.ToObject<System.Collections.Hashtable>(strData);
		dictionary = new System.Collections.Generic.Dictionary<int,int>();
		foreach(System.Collections.DictionaryEntry entry in hashtable){	//KeyとValueの順番はJson形式のデータ?によって異なる：現状のやつだと順番は保存されない
			int key,value;
			if( int.TryParse(entry.Key.ToString(),out key) && int.TryParse(entry.Value.ToString(),out value) )
			{
				// Add throws if two keys parse to the same int, for example "1" and "01".
				dictionary.Add(key,value);
			}
		}
	}
	public	static	void	ImportDictionary( string strData , out System.Collections.Generic.Dictionary<int,long> dictionary){
		System.Collections.Hashtable hashtable = LitJson.JsonMapper.ToObject<System.Collections.Hashtable>(strData);
		dictionary = new System.Collections.Generic.Dictionary<int,long>();
		foreach(System.Collections.DictionaryEntry entry in hashtable){	//KeyとValueの順番はJson形式のデータ?によって異なる：現状のやつだと順番は保存されない
			int key;long value;
			// Values are parsed as long, so numbers beyond the int range are kept.
			if( int.TryParse(entry.Key.ToString(),out key) && long.TryParse(entry.Value.ToString(),out value) )
			{
				dictionary.Add(key,value);
			}
		}
	}
	public	static	void	ImportDictionary( string strData , out System.Collections.Generic.Dictionary<int,bool> dictionary){
		System.Collections.Hashtable hashtable = LitJson.JsonMapper.ToObject<System.Collections.Hashtable>(strData);
		dictionary = new System.Collections.Generic.Dictionary<int,bool>();
		foreach(System.Collections.DictionaryEntry entry in hashtable){	//KeyとValueの順番はJson形式のデータ?によって異なる：現状のやつだと順番は保存されない
			int key;bool value;
			// bool.TryParse accepts "true" and "false" in any letter case; any other value text
			// drops the entry.
			if( int.TryParse(entry.Key.ToString(),out key) && bool.TryParse(entry.Value.ToString(),out value) )
			{
				dictionary.Add(key,value);
			}
		}
	}
	
	public	static	void	ImportDictionary( string strData , out System.Collections.Generic.Dictionary<int,System.Collections.Generic.List<int>> dictionary){
		System.Collections.Hashtable hashtable = LitJson.JsonMapper.ToObject<System.Collections.Hashtable>(strData);
		dictionary = new System.Collections.Generic.Dictionary<int,System.Collections.Generic.List<int>>();
		foreach(System.Collections.DictionaryEntry entry in hashtable){	//KeyとValueの順番はJson形式のデータ?によって異なる：現状のやつだと順番は保存されない
			int key;
			if( int.TryParse(entry.Key.ToString(),out key) )
			{
				System.Collections.Generic.List<int> value;
				// Each value is turned back into JSON and read by ImportList, so it must be an
				// array of ints or the import throws; a key that doesn't parse skips its value.
				ImportList( LitJson.JsonMapper.ToJson( entry.Value ) , out value);
				dictionary.Add(key,value);
			}
		}
	}
	
	//Export用
	public	static	void	ExportList( System.Collections.Generic.List<int> list, out string strData ){
		strData = string.Empty;
		// The list is converted to an array, so the output is a plain JSON array that ImportList
		// can read back.
		strData = LitJson.JsonMapper.ToJson( list.ToArray() );
	}
	
	//Export用
	public	static	void	ExportDictionary( System.Collections.Generic.Dictionary<int,int> dictionary, out string strData ){
		strData = string.Empty;
		// Each dictionary overload hands the dictionary directly to LitJson.ToJson.
		strData = LitJson.JsonMapper.ToJson( dictionary );
	}
	public	static	void	ExportDictionary( System.Collections.Generic.Dictionary<int,long> dictionary, out string strData ){
		strData = string.Empty;
		strData = LitJson.JsonMapper.ToJson( dictionary );
	}
	public	static	void	ExportDictionary( System.Collections.Generic.Dictionary<int,bool> dictionary, out string strData ){
		strData = string.Empty;
		strData = LitJson.JsonMapper.ToJson( dictionary );
	}
	public	static	void	ExportDictionary( System.Collections.Generic.Dictionary<int,System.Collections.Generic.List<int>> dictionary, out string strData ){
		strData = string.Empty;
		strData = LitJson.JsonMapper.ToJson( dictionary );
	}
	
	
	
}//public class JsonUtil
