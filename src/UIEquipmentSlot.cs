/*
 * Binds an item slot UI to one slot of an InvEquipment; without equipment it shows nothing and
 * Replace hands the item straight back.
 */
using UnityEngine;

/// <summary>
/// Custom item slot for the equipment window.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
