// Stand-in for the Prime31 Json helper: jsonEncode, as TwitterAccess calls it, writes an object as JSON text.
namespace Prime31
{
	public static class Json
	{
		public static string jsonEncode(object obj)
		{
			return System.Text.Json.JsonSerializer.Serialize(obj);
		}
	}
}
