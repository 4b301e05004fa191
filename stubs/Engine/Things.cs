// Stand-in for the engine (UnityEngine): the things with no renderer behind them (sprites,
// textures, text, audio, animator, canvas, UI), PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>
		/// The pivot is ignored, whereas Unity's sprite keeps it.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture ? texture.name : string.Empty };
	}

	public class AudioClip : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		/// <summary>How many times it was played.</summary>
		public int plays { get; private set; }
		/// <summary>
		/// No sound plays; only the count grows.
		/// </summary>
		public void Play() => plays++;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> ints = new Dictionary<string, int>();
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
	}

	public class Canvas : Behaviour { }

	/// <summary>Kept in memory; with PREFS_FILE set, read from that file at start and written to it on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File => Environment.GetEnvironmentVariable("PREFS_FILE");
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var p = line.Split('\t');
						if (p.Length == 3) values[p[0]] = p[1] == "i" ? int.Parse(p[2]) : (object)p[2];
					}
				return values;
			}
		}
		static void Save()
		{
			if (!string.IsNullOrEmpty(File))
				System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
		}
		internal static void Clear() => values = null;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>The stand-in for the internet: serves the file named by the URL's last segment from the folder WEB_ROOT names.</summary>
	public class WWW
	{
		public string text { get; }
		public byte[] bytes { get; }
		public string error { get; }
		/// <summary>
		/// Unity's WWW downloads in the background and may not be done yet, but here the whole
		/// request finishes in the constructor.
		/// </summary>
		public bool isDone => true;
		/// <summary>Nothing stays open: the file is read whole when the request is made.</summary>
		public void Dispose() { }
		public WWW(string url)
		{
			string root = Environment.GetEnvironmentVariable("WEB_ROOT"), file = new Uri(url).Segments.Last();
			if (string.IsNullOrEmpty(root)) error = "Could not resolve host (WEB_ROOT is not set)";
			else if (!System.IO.File.Exists(Path.Combine(root, file))) error = "404 Not Found";
			else
			{
				bytes = System.IO.File.ReadAllBytes(Path.Combine(root, file));
				text = System.Text.Encoding.UTF8.GetString(bytes);
			}
			Debug.Log("[web] " + url + (error == null ? " -> " + file + " (" + bytes.Length + " bytes)" : ": " + error));
		}
		/// <summary>A texture of the picture's size, read from its PNG or JPEG header.</summary>
		public Texture2D texture
		{
			get
			{
				int w = 0, h = 0;
				if (bytes != null && bytes.Length > 24 && bytes[0] == 0x89) { w = Be(bytes, 16, 4); h = Be(bytes, 20, 4); }
				else if (bytes != null)
					for (int i = 2; i + 9 < bytes.Length; i += 2 + Be(bytes, i + 2, 2))
						if (bytes[i] == 0xFF && bytes[i + 1] >= 0xC0 && bytes[i + 1] <= 0xC3) { h = Be(bytes, i + 5, 2); w = Be(bytes, i + 7, 2); break; }
				return new Texture2D(w, h) { name = bytes == null ? string.Empty : "picture" };
			}
		}
		static int Be(byte[] b, int at, int n)
		{
			int v = 0;
			for (int i = 0; i < n; i++) v = v << 8 | b[at + i];
			return v;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke()
		{
			foreach (var l in listeners.ToArray()) l();
		}
		internal UnityEvent Clone()
		{
			var e = (UnityEvent)Activator.CreateInstance(GetType());
			e.listeners.AddRange(listeners);
			return e;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public float fillAmount { get; set; } = 1;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
