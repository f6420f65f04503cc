// Stand-in for SimpleJSON (the older API with JSONClass for objects): a JSON node tree parsed by
// System.Text.Json. A missing key or index gives a node that equals null, with Value "" and
// Count 0; ToString writes every leaf value as a quoted string, as that API does.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		// Null for null, empty or invalid text.
		public static JSONNode Parse(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return JSONNode.From(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONMissing(); }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONMissing(); }
		}

		public virtual string Value
		{
			get { return ""; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string key, JSONNode item)
		{
		}

		public virtual void Add(JSONNode item)
		{
			Add("", item);
		}

		public double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public override string ToString()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					WriteTo(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		internal abstract void WriteTo(Utf8JsonWriter w);

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.Add(p.Name, From(p.Value));
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.Add(From(item));
					}
					return arr;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				case JsonValueKind.Null:
					return new JSONData(null);
				default:
					return new JSONData(e.GetRawText());
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? null : new JSONData(s);
		}

		// A missing node equals null.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = (object)a == null || a is JSONMissing;
			bool bNull = b == null || b is JSONMissing;
			return aNull && bNull || ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode n;
				return key != null && dict.TryGetValue(key, out n) ? n : new JSONMissing();
			}
		}

		// The value at that position, in the order the keys were added.
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < dict.Count ? dict.Values.ElementAt(index) : new JSONMissing(); }
		}

		public override int Count
		{
			get { return dict.Count; }
		}

		// A key already present gets the new value; a null item is stored as JSON null.
		public override void Add(string key, JSONNode item)
		{
			dict[key ?? ""] = (object)item == null ? new JSONData(null) : item;
		}

		internal override void WriteTo(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> p in dict)
			{
				w.WritePropertyName(p.Key);
				p.Value.WriteTo(w);
			}
			w.WriteEndObject();
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : new JSONMissing(); }
		}

		public override int Count
		{
			get { return list.Count; }
		}

		// The key is ignored: the item is appended.
		public override void Add(string key, JSONNode item)
		{
			list.Add((object)item == null ? new JSONData(null) : item);
		}

		internal override void WriteTo(Utf8JsonWriter w)
		{
			w.WriteStartArray();
			foreach (JSONNode n in list)
			{
				n.WriteTo(w);
			}
			w.WriteEndArray();
		}
	}

	// A leaf: strings, and numbers and booleans as their JSON text; JSON null has Value "".
	public class JSONData : JSONNode
	{
		private readonly string data;

		public JSONData(string text)
		{
			data = text;
		}

		public override string Value
		{
			get { return data ?? ""; }
		}

		internal override void WriteTo(Utf8JsonWriter w)
		{
			if (data == null)
			{
				w.WriteNullValue();
			}
			else
			{
				w.WriteStringValue(data);
			}
		}
	}

	// What a missing key or index gives: equal to null, empty, and its own keys missing too.
	internal sealed class JSONMissing : JSONNode
	{
		public override string ToString()
		{
			return "";
		}

		internal override void WriteTo(Utf8JsonWriter w)
		{
			w.WriteStringValue("");
		}
	}
}
