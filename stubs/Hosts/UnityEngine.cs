// Stand-in for the Unity engine (UnityEngine): only the members that the plugin, its libraries
// and the host call. No rendering, no frames: components wake and die as Unity would call them.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; } = "";

		/// <summary>
		/// Destroying a GameObject calls OnDestroy on each of its components; destroying a component
		/// calls its own.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Component[] components = obj switch { GameObject gameObject => gameObject.components.ToArray(), Component component => new[] { component }, _ => Array.Empty<Component>() };
			foreach (Component component in components) component.Call("OnDestroy");
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new();

		public GameObject(string name = "") => this.name = name;

		public bool activeSelf { get; private set; } = true;

		/// <summary>
		/// As in Unity, a component added to an active object wakes at once; on an inactive one it
		/// wakes when the object is activated.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) foreach (Component component in components.ToArray()) component.Wake();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type)!;
			component.gameObject = this;
			components.Add(component);
			if (activeSelf) component.Wake();
			return component;
		}

		public T? GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		private bool awake;

		public GameObject gameObject { get; internal set; } = null!;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		internal void Wake()
		{
			if (awake) return;
			awake = true;
			Call("Awake");
		}

		internal void Call(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
	}

	public class MonoBehaviour : Component
	{
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public static class ImageConversion
	{
		/// <summary>
		/// Takes the texture's size from the PNG header (IHDR: width and height, big-endian, at
		/// bytes 16 and 20); no pixels are decoded.
		/// </summary>
		public static bool LoadImage(Texture2D tex, byte[] data)
		{
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>The pivot in pixels, as Unity gives it.</summary>
		public Vector2 pivot { get; private set; }

		/// <summary>
		/// The pivot is given as a fraction of the rect and kept in pixels.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y) };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public static class Debug
	{
		public static void LogWarning(object message) => Console.WriteLine($"[Warning:     Unity] {message}");
		public static void LogError(object message) => Console.WriteLine($"[Error  :     Unity] {message}");
	}

	public enum KeyCode
	{
		None = 0,
		A = 97,
		K = 107,
		LeftShift = 304,
		LeftControl = 306,
		LeftAlt = 308
	}

	/// <summary>
	/// Keys are pressed by hand: Press holds a key and marks it as pressed this frame, NextFrame
	/// clears that mark, ReleaseAll lets every key go.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new(), pressedThisFrame = new();

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressedThisFrame.Contains(key);

		public static void Press(KeyCode key)
		{
			held.Add(key);
			pressedThisFrame.Add(key);
		}

		public static void NextFrame() => pressedThisFrame.Clear();

		public static void ReleaseAll()
		{
			held.Clear();
			pressedThisFrame.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header) => this.header = header;
	}

	/// <summary>
	/// A placeholder bundle is plain text, a line per prefab: "Name: Component, Component". Lines
	/// starting with # are comments. Component types are found by name in the loaded assemblies.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, string[]> contents = new();
		private readonly Dictionary<string, GameObject> prefabs = new();

		public static AssetBundle LoadFromStream(Stream stream)
		{
			AssetBundle bundle = new();
			using StreamReader reader = new(stream);
			while (reader.ReadLine() is { } line)
			{
				int colon = line.IndexOf(':');
				if (line.StartsWith('#') || colon < 0) continue;
				bundle.contents[line[..colon].Trim()] = line[(colon + 1)..].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			}
			return bundle;
		}

		/// <summary>
		/// The same prefab object each time; null for a name the bundle lacks.
		/// </summary>
		public T? LoadAsset<T>(string name) where T : Object
		{
			if (!prefabs.TryGetValue(name, out GameObject? prefab))
			{
				if (!contents.TryGetValue(name, out string[]? components)) return null;
				prefab = prefabs[name] = new GameObject(name);
				foreach (string component in components)
				{
					prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(component)).First(type => type != null)!);
				}
			}
			return prefab as T;
		}
	}
}

namespace TMPro
{
	using UnityEngine;

	public class TMP_Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public float fontSizeMin { get; set; }
		public float fontSizeMax { get; set; }
	}
}
