/*
 * Wraps LitJson's mapper, and its static constructor registers float and long conversions before
 * ToObject or ToJson first run.
 */
using System;
using LitJson;
using UnityEngine;
/// <summary>
/// 基本モジュールを作成
/// </summary>
public class JsonMapper {
	static JsonMapper() {
		LitJson.JsonMapper.RegisterExporter<float>((obj, writer) => writer.Write(Convert.ToDouble(obj)));
		LitJson.JsonMapper.RegisterImporter<double, float>(input => Convert.ToSingle(input));
		LitJson.JsonMapper.RegisterImporter<int, float>(input => Convert.ToSingle(input));
		LitJson.JsonMapper.RegisterImporter<int, long>(input => Convert.ToInt64(input));
	}

	public static T ToObject<T>(string json)
	{
		return LitJson.JsonMapper.ToObject<T>( json );
	}

	public static string ToJson(System.Object obj)
	{
		if ( obj == null ) {
			// A null object produces the JSON literal null.
			return "null";
		}
		return LitJson.JsonMapper.ToJson( obj );
	}
}
