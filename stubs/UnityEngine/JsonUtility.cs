// Stands in for the Unity engine: UnityEngine.JsonUtility, JSON to and from an object's public fields.
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, sOptions);
		}

		public static string ToJson(object obj)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), sOptions);
		}
	}
}
