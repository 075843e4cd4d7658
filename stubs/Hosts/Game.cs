// Stand-in for the game (Valheim's own types, global namespace): just the members the plugin, its
// libraries and the host call, under the game's names. It holds none of the plugin's logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class EffectList
{
}

public class StatusEffect : ScriptableObject
{
	public string m_name = "";
	public string m_tooltip = "";
	public Sprite? m_icon;
	public float m_ttl;
	public EffectList m_startEffects = new();

	public virtual string GetTooltipString() => m_tooltip;
}

public class SE_Stats : StatusEffect
{
}

public class SEMan
{
	private readonly List<StatusEffect> m_statusEffects = new();

	public List<StatusEffect> GetStatusEffects() => m_statusEffects;

	/// <summary>
	/// An effect already active under the same name is kept as it is.
	/// </summary>
	public StatusEffect AddStatusEffect(StatusEffect statusEffect)
	{
		StatusEffect? active = m_statusEffects.Find(se => se.name == statusEffect.name);
		if (active != null) return active;
		m_statusEffects.Add(statusEffect);
		return statusEffect;
	}
}

public class ItemDrop : MonoBehaviour
{
	public ItemData m_itemData = new();

	public class ItemData
	{
		public SharedData m_shared = new();
		public int m_stack = 1;

		public enum ItemType
		{
			None = 0,
			Material = 1,
			Consumable = 2
		}

		public class SharedData
		{
			public string m_name = "";
			public string m_description = "";
			public ItemType m_itemType = ItemType.Material;
			public StatusEffect? m_consumeStatusEffect;
		}
	}
}

public class Inventory
{
	public readonly List<ItemDrop.ItemData> m_inventory = new();

	public ItemDrop.ItemData AddItem(GameObject prefab, int amount)
	{
		ItemDrop.ItemData item = new() { m_shared = prefab.GetComponent<ItemDrop>()!.m_itemData.m_shared, m_stack = amount };
		m_inventory.Add(item);
		return item;
	}

	public bool RemoveOneItem(ItemDrop.ItemData item)
	{
		if (!m_inventory.Contains(item)) return false;
		if (--item.m_stack <= 0) m_inventory.Remove(item);
		return true;
	}
}

public class MessageHud : MonoBehaviour
{
	public enum MessageType
	{
		TopLeft = 1,
		Center = 2
	}
}

/// <summary>
/// The player's own base values; no equipment or food in the stand-in.
/// </summary>
public class Player : MonoBehaviour
{
	public static Player? m_localPlayer;
	public float m_baseHP = 25f;
	public float m_baseStamina = 50f;
	private readonly SEMan m_seman = new();

	public SEMan GetSEMan() => m_seman;

	public float GetBodyArmor() => 0f;

	public void GetTotalFoodValue(out float hp, out float stamina, out float eitr)
	{
		hp = m_baseHP;
		stamina = m_baseStamina;
		eitr = 0f;
	}

	/// <summary>
	/// Applies the item's consume effect, takes one of the item from the inventory.
	/// </summary>
	public bool ConsumeItem(Inventory inventory, ItemDrop.ItemData item)
	{
		if (item.m_shared.m_consumeStatusEffect != null) m_seman.AddStatusEffect(item.m_shared.m_consumeStatusEffect);
		inventory.RemoveOneItem(item);
		return true;
	}

	public void Message(MessageHud.MessageType type, string msg) => Console.WriteLine($"[{type}] {msg}");
}

public class Recipe : ScriptableObject
{
	public ItemDrop? m_item;
	public int m_amount = 1;
	public bool m_enabled = true;
	public float m_qualityResultAmountMultiplier = 1f;
	public CraftingStation? m_craftingStation;
	public int m_minStationLevel = 1;
	public bool m_requireOnlyOneIngredient;
	public Piece.Requirement[] m_resources = Array.Empty<Piece.Requirement>();
}

public class Piece : MonoBehaviour
{
	public class Requirement
	{
		public ItemDrop? m_resItem;
		public int m_amount = 1;
	}
}

public class CraftingStation : MonoBehaviour
{
}

public class ObjectDB : MonoBehaviour
{
	public static ObjectDB? instance;
	public List<GameObject> m_items = new();
	public List<Recipe> m_recipes = new();
	public List<StatusEffect> m_StatusEffects = new();

	public void Awake() => instance = this;

	public void CopyOtherDB(ObjectDB other)
	{
		m_items = other.m_items;
		m_recipes = other.m_recipes;
		m_StatusEffects = other.m_StatusEffects;
	}

	public GameObject? GetItemPrefab(string name) => m_items.Find(item => item.name == name);
}

public class ZNetScene : MonoBehaviour
{
	public static ZNetScene? instance;
	public List<GameObject> m_prefabs = new();

	private void Awake() => instance = this;

	public GameObject? GetPrefab(string name) => m_prefabs.Find(prefab => prefab.name == name);
}

public interface ISocket
{
	string GetHostName();
}

/// <summary>
/// Two ZRpc joined in one process: Invoke on one runs, on the other, the handler registered under
/// that name; a call that comes before its handler waits for it, as the network would hold it.
/// Packages travel as bytes, so each side reads its own copy.
/// </summary>
public class ZRpc
{
	public readonly ISocket m_socket;
	private ZRpc? m_other;
	private readonly Dictionary<string, Action<ZRpc, object>> m_functions = new();
	private readonly List<(string method, object parameter)> m_waiting = new();

	public ZRpc(string hostName) => m_socket = new Socket(hostName);

	public static void Join(ZRpc one, ZRpc other)
	{
		one.m_other = other;
		other.m_other = one;
	}

	public void Register<T>(string name, Action<ZRpc, T> f)
	{
		m_functions[name] = (rpc, parameter) => f(rpc, (T)parameter);
		foreach ((string method, object parameter) call in m_waiting.FindAll(call => call.method == name))
		{
			m_waiting.Remove(call);
			Receive(call.method, call.parameter);
		}
	}

	public void Invoke(string method, object parameter) => m_other?.Receive(method, parameter is ZPackage package ? new ZPackage(package.GetArray()) : parameter);

	private void Receive(string method, object parameter)
	{
		if (m_functions.TryGetValue(method, out Action<ZRpc, object>? function)) function(this, parameter);
		else m_waiting.Add((method, parameter));
	}

	private record Socket(string HostName) : ISocket
	{
		public string GetHostName() => HostName;
	}
}

public class ZPackage
{
	private readonly MemoryStream m_stream = new();
	private readonly BinaryWriter m_writer;
	private readonly BinaryReader m_reader;

	public ZPackage()
	{
		m_writer = new BinaryWriter(m_stream);
		m_reader = new BinaryReader(m_stream);
	}

	public ZPackage(byte[] data) : this()
	{
		m_stream.Write(data);
		m_stream.Position = 0;
	}

	public void Write(string data) => m_writer.Write(data);
	public void Write(int data) => m_writer.Write(data);
	public void Write(bool data) => m_writer.Write(data);
	public string ReadString() => m_reader.ReadString();
	public int ReadInt() => m_reader.ReadInt32();
	public bool ReadBool() => m_reader.ReadBoolean();
	public byte[] GetArray() => m_stream.ToArray();
}

public class ZNetPeer
{
	public ZRpc m_rpc;

	public ZNetPeer(ZRpc rpc) => m_rpc = rpc;
}

public class ZNet : MonoBehaviour
{
	public enum ConnectionStatus
	{
		None,
		Connecting,
		Connected,
		ErrorVersion,
		ErrorDisconnected
	}

	public static ZNet? instance;
	public static ConnectionStatus m_connectionStatus = ConnectionStatus.None;
	public bool m_isServer;
	public readonly List<ZNetPeer> m_peers = new();

	private void Awake() => instance = this;

	public bool IsServer() => m_isServer;

	public void OnNewConnection(ZNetPeer peer)
	{
		m_peers.Add(peer);
		peer.m_rpc.Register<int>("Error", RPC_Error);
	}

	/// <summary>
	/// The side told of an error keeps its status and disconnects.
	/// </summary>
	private void RPC_Error(ZRpc rpc, int error)
	{
		m_connectionStatus = (ConnectionStatus)error;
		ZNetPeer? peer = m_peers.Find(p => p.m_rpc == rpc);
		if (peer != null) Disconnect(peer);
	}

	public void Disconnect(ZNetPeer peer) => m_peers.Remove(peer);
}

public class FejdStartup : MonoBehaviour
{
	public GameObject m_connectionFailedPanel = null!;
	public TMP_Text m_connectionFailedError = null!;

	public void ShowConnectError()
	{
		m_connectionFailedPanel.SetActive(true);
		m_connectionFailedError.text = "Connection failed: " + ZNet.m_connectionStatus;
	}
}

/// <summary>
/// Words by token (without the $). SetupLanguage is the one method that loads a language: it
/// forgets the words it had, and mods patch it to add theirs.
/// </summary>
public class Localization
{
	private static Localization? m_instance;
	private readonly Dictionary<string, string> m_translations = new();
	private string m_language = "English";

	public static Localization instance => m_instance ??= new Localization();

	public string GetSelectedLanguage() => m_language;

	public bool SetupLanguage(string language)
	{
		m_language = language;
		m_translations.Clear();
		return true;
	}

	public void AddWord(string key, string value) => m_translations[key] = value;

	/// <summary>Each $token with a known word is replaced; the rest stay.</summary>
	public string Localize(string text) => Regex.Replace(text, @"\$(\w+)", match => m_translations.TryGetValue(match.Groups[1].Value, out string? word) ? word : match.Value);
}
