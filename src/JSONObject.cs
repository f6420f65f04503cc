using System.Text.Json;

/// <summary>
/// A parsed JSON value: its fields by name and its JSON text.
/// </summary>
public class JSONObject
{
	private readonly JsonElement element;

	public JSONObject(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			element = document.RootElement.Clone();
		}
	}

	private JSONObject(JsonElement element)
	{
		this.element = element;
	}

	public bool HasField(string name)
	{
		return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out _);
	}

	public JSONObject this[string name]
	{
		get { return HasField(name) ? new JSONObject(element.GetProperty(name)) : null; }
	}

	/// <summary>The value as JSON text: a string keeps its quotes.</summary>
	public override string ToString()
	{
		return element.GetRawText();
	}
}
