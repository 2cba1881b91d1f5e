// Stand-in for NGUI's inventory example classes (UIItemSlot, UIItemStorage, InvEquipment,
// InvDatabase, InvBaseItem, InvGameItem): items kept per equipment slot and per storage index; a slot
// shows its item's name and a click swaps it with the item carried by the pointer.
using UnityEngine;
using System.Collections.Generic;

public abstract class UIItemSlot : MonoBehaviour {
	/// <summary>
	/// The item picked up by the pointer, null when it carries none.
	/// </summary>
	public static InvGameItem draggedItem;
	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	protected void Update() {
		InvGameItem item = observedItem;
		if (label != null) label.text = (item != null) ? item.baseItem.name : "";
	}

	protected void OnClick() { draggedItem = Replace(draggedItem); }
}

public class InvBaseItem {
	public enum Slot {
		None,
		Weapon,
		Shield,
		Head,
		Body,
		Hands,
		Feet,
		Trinket,
	}

	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem {
	public enum Quality {
		Broken,
		Poor,
		Common,
		Fine,
		Good,
		Superior,
		Rare,
		Exceptional,
		Heroic,
		Epic,
		Mythic,
		Legendary,
	}

	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	InvBaseItem m_baseItem;

	public InvGameItem(int id, InvBaseItem bi) {
		m_baseItem = bi;
	}

	public InvBaseItem baseItem { get { return m_baseItem; } }
}

public class InvDatabase : MonoBehaviour {
	static List<InvDatabase> s_list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>
	/// The enabled databases in the scene.
	/// </summary>
	public static InvDatabase[] list { get { return s_list.ToArray(); } }

	void OnEnable() { s_list.Add(this); }
	void OnDisable() { s_list.Remove(this); }
}

public class InvEquipment : MonoBehaviour {
	Dictionary<InvBaseItem.Slot, InvGameItem> m_items = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	/// <summary>
	/// Puts item (or nothing, for null) in slot and gives back what was there; an item made for
	/// another slot is given back.
	/// </summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
		if (item != null && item.baseItem.slot != slot) return item;
		InvGameItem prev = GetItem(slot);
		if (item == null) m_items.Remove(slot);
		else m_items[slot] = item;
		return prev;
	}

	/// <summary>
	/// Puts item in its base item's slot and gives back what was there.
	/// </summary>
	public InvGameItem Equip(InvGameItem item) {
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) {
		InvGameItem item;
		return m_items.TryGetValue(slot, out item) ? item : null;
	}
}

public class UIItemStorage : MonoBehaviour {
	List<InvGameItem> m_items = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) {
		return (slot >= 0 && slot < m_items.Count) ? m_items[slot] : null;
	}

	/// <summary>
	/// Puts item at index slot and gives back what was there.
	/// </summary>
	public InvGameItem Replace(int slot, InvGameItem item) {
		if (slot < 0) return item;
		while (m_items.Count <= slot) m_items.Add(null);
		InvGameItem prev = m_items[slot];
		m_items[slot] = item;
		return prev;
	}
}
