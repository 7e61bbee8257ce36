// Stand-in for Unity's Resources, PlayerPrefs and WWW: resources come from the Resources folder
// beside the program, preferences are kept in a file under Application.persistentDataPath, and WWW
// fetches for real with HttpClient (which honours http_proxy) or reads a file:// address. As in Unity,
// a failure, a bad address included, shows in error, and bytes that are no image give a small blank
// placeholder texture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A .png gives a Texture2D named after the file, a .json or .txt a TextAsset; anything else null.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
				return Texture2D.FromPng(File.ReadAllBytes(file + ".png"), Path.GetFileName(path));
			foreach (string ext in new[] { ".json", ".txt" })
				if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ext))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
			return null;
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Data.strings.Remove(key); Data.ints[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Data.ints.Remove(key); Data.strings[key] = value; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		/// <summary>Forgets every value, and the file with them (for tests).</summary>
		public static void DeleteAll()
		{
			store = new Store();
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}

		/// <summary>Drops what is in memory, so that the next read comes from the file, as on a new start.</summary>
		public static void Reload() { store = null; }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> fetch;
		readonly string url;

		public WWW(string url)
		{
			this.url = url;
			fetch = url.StartsWith("file://")
				? Task.Run(() => File.ReadAllBytes(url.Substring("file://".Length)))
				: Task.Run(() => client.GetByteArrayAsync(url));
		}

		public bool isDone { get { return fetch.IsCompleted; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public string error
		{
			get
			{
				if (!fetch.IsCompleted || !fetch.IsFaulted) return null;
				Exception e = fetch.Exception.GetBaseException();
				return e.Message;
			}
		}
		public byte[] bytes { get { return isDone && error == null ? fetch.Result : null; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		/// <summary>The PNG that came, or a small blank placeholder when the bytes are no image.</summary>
		public Texture2D texture
		{
			get
			{
				string name = Uri.TryCreate(url, UriKind.Absolute, out Uri address) ? Path.GetFileNameWithoutExtension(address.AbsolutePath) : "";
				return Texture2D.FromPng(bytes, name) ?? new Texture2D(8, 8) { name = name };
			}
		}
		public AssetBundle assetBundle { get { return bytes == null ? null : new AssetBundle { name = Path.GetFileName(url), bytes = bytes }; } }
		public void Dispose() { }
	}
}
