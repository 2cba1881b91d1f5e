using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script used to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour 
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;

		// Only the first database is used; returns early when it has no items.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// Look up the quality nomeclature: http://www.wowhead.com/items/quality
		int count = 12;

		// Randomly choose a base item
		int index = Random.Range(0, items.Count);
		InvBaseItem bi = items[index];

		// Create an item with random quality and random item level
		InvGameItem item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, count);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
