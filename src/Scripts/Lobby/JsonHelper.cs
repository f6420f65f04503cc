using System.Text.Json;

namespace Scripts.Lobby
{
	/// <summary>Reads a JSON array whose items have public fields named as in the JSON.</summary>
	public static class JsonHelper
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T[] getJsonArray<T>(string json)
		{
			return JsonSerializer.Deserialize<T[]>(json, options);
		}
	}
}
