using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// The player's saved profile: a file under Application.persistentDataPath, loaded at boot by
	/// the Universe and written back by Save.
	/// </summary>
	public static class Preference
	{
		private const string FILE_NAME = "mainsave.bytes";

		/// <summary>
		/// Raised once the profile has been read at boot.
		/// </summary>
		public static event GenericEventHandler OnProfileLoaded;

		private static Profile activeProfile;

		public static Profile ActiveProfile
		{
			get
			{
				if (activeProfile == null)
				{
					activeProfile = Profile.Read(FilePath);
				}
				return activeProfile;
			}
		}

		private static string FilePath
		{
			get
			{
				return Path.Combine(Application.persistentDataPath, FILE_NAME);
			}
		}

		/// <summary>
		/// Reads the profile from disk (an empty one when there is no file) and raises OnProfileLoaded.
		/// </summary>
		public static void Load()
		{
			activeProfile = Profile.Read(FilePath);

			if (OnProfileLoaded != null)
				OnProfileLoaded();
		}

		/// <summary>
		/// Writes the active profile to disk.
		/// </summary>
		public static void Save()
		{
			ActiveProfile.Write(FilePath);
		}
	}

	/// <summary>
	/// Values of the profile by key. Each value is kept as the object last set or read, and as JSON
	/// until it is first read with its type.
	/// </summary>
	public class Profile
	{
		private static readonly JsonSerializerOptions options = CreateOptions();

		private Dictionary<string, object> values = new Dictionary<string, object>();
		private Dictionary<string, JsonElement> stored = new Dictionary<string, JsonElement>();

		public bool HasKey(string key)
		{
			return values.ContainsKey(key) || stored.ContainsKey(key);
		}

		public T GetValue<T>(string key)
		{
			object value;
			if (values.TryGetValue(key, out value) && (value == null || value is T))
				return (T)value;

			JsonElement json;
			if (stored.TryGetValue(key, out json))
			{
				T result = json.Deserialize<T>(options);
				values[key] = result;
				return result;
			}

			if (value != null)
			{
				// Set under another type: converted through its JSON.
				T result = JsonSerializer.SerializeToElement(value, value.GetType(), options).Deserialize<T>(options);
				values[key] = result;
				return result;
			}

			return default(T);
		}

		public void SetValue<T>(string key, T value)
		{
			values[key] = value;
			stored.Remove(key);
		}

		internal static Profile Read(string path)
		{
			Profile profile = new Profile();
			if (File.Exists(path))
			{
				profile.stored = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path), options);
			}
			return profile;
		}

		internal void Write(string path)
		{
			Dictionary<string, JsonElement> all = new Dictionary<string, JsonElement>(stored);
			foreach (KeyValuePair<string, object> pair in values)
			{
				all[pair.Key] = pair.Value == null
					? JsonSerializer.SerializeToElement<object>(null, options)
					: JsonSerializer.SerializeToElement(pair.Value, pair.Value.GetType(), options);
			}

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(all, options));
		}

		private static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions result = new JsonSerializerOptions();
			result.IncludeFields = true;
			result.Converters.Add(new GuidConverter());
			return result;
		}

		/// <summary>
		/// A SerializableGuid is saved as the text of its Guid.
		/// </summary>
		private class GuidConverter : JsonConverter<SerializableGuid>
		{
			public override SerializableGuid Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				return (SerializableGuid)Guid.Parse(reader.GetString());
			}

			public override void Write(Utf8JsonWriter writer, SerializableGuid value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(((Guid)value).ToString());
			}
		}
	}
}
