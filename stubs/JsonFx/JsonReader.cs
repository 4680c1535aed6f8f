// Stand-in for JsonFx 1.x (JsonFx.Json): JsonReader and JsonReaderSettings, as the game's table
// loaders call them (new JsonReader(text, new JsonReaderSettings()).Deserialize() with no expected
// type). The parsing is handed on to System.Text.Json; the result is built the way JsonFx 1.x builds
// it, because the loaders cast it directly:
//   object  -> Dictionary<string, object>, members in file order (a repeated key: the last value wins)
//   integer -> int when it fits, else long; a literal with '.' or an exponent, or of 19 characters or
//              more, -> double
//   true/false -> bool, string -> string, null -> null
//   array   -> T[] when every item has the same type T (int[], string[], double[],
//              Dictionary<string, object>[] ...), else object[]; [] -> an empty object[]
// Comments (// and /* */) are skipped. A leading byte-order mark is an error, as in JsonFx.
// Not read here, although JsonFx 1.x reads them: single-quoted strings, NaN, Infinity, undefined.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReaderSettings
	{
	}

	public class JsonReader
	{
		readonly string _input;
		readonly JsonReaderSettings _settings;

		public JsonReader(string input, JsonReaderSettings settings)
		{
			_input = input;
			_settings = settings;
		}

		/// <summary>
		/// Reads the first JSON value of the input; null when the input holds none.
		/// </summary>
		public object Deserialize()
		{
			if (string.IsNullOrEmpty(_input))
				return null;

			if (_input[0] == '\uFEFF')
				throw new JsonException("JsonFx: the input starts with a byte-order mark, which is not JSON whitespace.");

			var options = new JsonReaderOptions
			{
				CommentHandling = JsonCommentHandling.Skip,
				AllowMultipleValues = true,
			};
			var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(_input), options);

			if (!reader.Read())
				return null;

			return ReadValue(ref reader);
		}

		static object ReadValue(ref Utf8JsonReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonTokenType.StartObject:
					return ReadObject(ref reader);
				case JsonTokenType.StartArray:
					return ReadArray(ref reader);
				case JsonTokenType.String:
					return reader.GetString();
				case JsonTokenType.Number:
					return ReadNumber(ref reader);
				case JsonTokenType.True:
					return true;
				case JsonTokenType.False:
					return false;
				case JsonTokenType.Null:
					return null;
				default:
					throw new JsonException("JsonFx: unexpected token " + reader.TokenType + " at byte " + reader.TokenStartIndex + ".");
			}
		}

		static Dictionary<string, object> ReadObject(ref Utf8JsonReader reader)
		{
			var dict = new Dictionary<string, object>();

			while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
			{
				string key = reader.GetString();
				reader.Read();
				dict[key] = ReadValue(ref reader);
			}

			return dict;
		}

		static Array ReadArray(ref Utf8JsonReader reader)
		{
			var items = new List<object>();

			while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
				items.Add(ReadValue(ref reader));

			// The items' common type: one type for every item; nulls fit only a reference type.
			Type itemType = null;
			bool hasNull = false;
			bool mixed = false;

			foreach (object item in items)
			{
				if (item == null)
				{
					hasNull = true;
					continue;
				}

				if (itemType == null)
					itemType = item.GetType();
				else if (itemType != item.GetType())
					mixed = true;
			}

			if (itemType == null || mixed || (hasNull && itemType.IsValueType))
				itemType = typeof(object);

			Array array = Array.CreateInstance(itemType, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(items[i], i);

			return array;
		}

		static object ReadNumber(ref Utf8JsonReader reader)
		{
			string text = Encoding.UTF8.GetString(reader.ValueSpan);

			bool isFloat = text.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 || text.Length >= 19;

			if (!isFloat)
			{
				int intValue;
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
					return intValue;

				long longValue;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
					return longValue;
			}

			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
