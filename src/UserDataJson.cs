/*
 * Converts between the plain values and collections the user data classes keep and SimpleJson's
 * JsonObject and JsonArray. Each reader returns an empty value for a missing key or null: 0,
 * false, an empty string, zero ticks, or a new empty object or list. The object and list readers
 * also give an empty result for a value of another kind. Numbers present in the JSON go through
 * Convert, which can throw on text that is not a number. Maps with int keys are written as objects
 * with decimal text keys and read back with int.Parse.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

namespace Garvibex
{
	/// <summary>
	/// Reads and writes the plain values the user data classes keep in their JSON; a missing key
	/// reads as the type's empty value.
	/// </summary>
	public static class UserDataJson
	{
		public static int GetInt(JsonObject json, string key)
		{
			object value;
			// Convert.ToInt32 takes whatever numeric type the parser produced, so a value stored
			// as long or double still reads; a fraction is rounded.
			return json.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
		}

		public static long GetLong(JsonObject json, string key)
		{
			object value;
			return json.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value) : 0;
		}

		public static bool GetBool(JsonObject json, string key)
		{
			object value;
			return json.TryGetValue(key, out value) && value != null && Convert.ToBoolean(value);
		}

		public static string GetString(JsonObject json, string key)
		{
			object value;
			return json.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
		}

		public static DateTime GetTime(JsonObject json, string key)
		{
			// A missing key gives new DateTime(0), the earliest DateTime, which the callers' date
			// checks treat as long past.
			return new DateTime(GetLong(json, key));
		}

		public static JsonObject GetObject(JsonObject json, string key)
		{
			object value;
			// A value that is not an object also reads as a new empty object, so callers can
			// iterate the result without a null check.
			return json.TryGetValue(key, out value) && value is JsonObject ? (JsonObject)value : new JsonObject();
		}

		public static List<int> GetIntList(JsonObject json, string key)
		{
			List<int> list = new List<int>();
			object value;
			if (json.TryGetValue(key, out value) && value is JsonArray)
			{
				foreach (object item in (JsonArray)value)
				{
					list.Add(Convert.ToInt32(item));
				}
			}
			return list;
		}

		public static List<string> GetStringList(JsonObject json, string key)
		{
			List<string> list = new List<string>();
			object value;
			if (json.TryGetValue(key, out value) && value is JsonArray)
			{
				foreach (object item in (JsonArray)value)
				{
					list.Add(item.ToString());
				}
			}
			return list;
		}

		public static Dictionary<int, int> GetIntMap(JsonObject json, string key)
		{
			Dictionary<int, int> map = new Dictionary<int, int>();
			foreach (var pair in GetObject(json, key))
			{
				// Keys were written by ToObject as decimal text; a key that is not a number makes
				// int.Parse throw.
				map[int.Parse(pair.Key)] = Convert.ToInt32(pair.Value);
			}
			return map;
		}

		public static JsonArray ToArray<T>(IEnumerable<T> list)
		{
			JsonArray array = new JsonArray();
			foreach (T item in list)
			{
				array.Add(item);
			}
			return array;
		}

		public static JsonObject ToObject(Dictionary<int, int> map)
		{
			JsonObject json = new JsonObject();
			foreach (var pair in map)
			{
				json[pair.Key.ToString()] = pair.Value;
			}
			return json;
		}
	}
}
