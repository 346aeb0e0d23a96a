// Stand-in for SimpleJSON (the single-file JSON reader used by the game's YouTube code): JSON.Parse and the JSONNode
// members the game reads. Parsing is done by System.Text.Json. A key or index that is absent gives an empty node
// (Value "", Count 0, ToString() ""), so chained look-ups do not throw; Parse gives null for text that holds no JSON.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return null;
			try
			{
				using (var document = JsonDocument.Parse(text))
					return new JSONNode(document.RootElement.Clone());
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		static readonly JSONNode Absent = new JSONNode(default);

		readonly JsonElement element;	// Undefined for an absent node

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public JSONNode this[string key]
		{
			get
			{
				if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var child))
					return new JSONNode(child);
				return Absent;
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				if (element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
					return new JSONNode(element[index]);
				return Absent;
			}
		}

		// The text of a string, number or boolean; "" for objects, arrays, null and absent nodes.
		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False: return element.GetRawText();
					default: return "";
				}
			}
		}

		// Elements of an array, members of an object, else 0.
		public int Count
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.Array: return element.GetArrayLength();
					case JsonValueKind.Object:
						int n = 0;
						foreach (var _ in element.EnumerateObject())
							n++;
						return n;
					default: return 0;
				}
			}
		}

		public static implicit operator string(JSONNode node)
		{
			return node is null ? null : node.Value;
		}

		// The node as JSON text.
		public override string ToString()
		{
			return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
		}
	}
}
