using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds loot in fixed slots, saves each item's slot index in PlayerPrefs keyed by equipmentId, and
/// tints slots by rarity.
/// </summary>
public class BackpackManager: MonoBehaviour
{
	public Camera guiCam;
	[System.Serializable]
	public class BackpackSlot
	{
		public Transform slot;
		public EquipmentObject occupant;
	}
	private EquipmentManager e_manager;
	public BackpackSlot[] slots; 
	private List<EquipmentObject> gear = new List<EquipmentObject>();
	
	public EquipmentManager E_Manager
	{
		get{return e_manager;}
		set{e_manager = value;}
	}

	public int GetBackPackSlot(EquipmentObject e_obj)
	{
		for(int i = 0; i < slots.Length; i++)
		{
			if(slots[i].occupant == e_obj)
				return i;
		}
		return -1;
	}

	private void SaveSlot(EquipmentObject e_obj)
	{
		// Saves -1 when the item is not yet in any slot, so occupant must be set before this call.
		PlayerPrefs.SetInt(e_obj.equipmentId.ToString(), GetBackPackSlot(e_obj));
	}
	
	private void DeleteSave(EquipmentObject e_obj)
	{
		PlayerPrefs.DeleteKey(e_obj.equipmentId.ToString());
	}
	
	public void ToggleGearColliders(bool state)
	{
		// The list is rebuilt from the current occupants on every call.
		gear.Clear();
		foreach(BackpackSlot s in slots)
		{
			if(s.occupant != null)
				gear.Add(s.occupant);
		}
		foreach(EquipmentObject eo in gear)
		{
			eo.gameObject.collider.enabled = state;
		}
	}
	
	public void StoreLootInBag(EquipmentObject e_obj)
	{
		int openSlot = GetOpenSlot();
		if(openSlot != -1)
		{
			e_obj.transform.parent = slots[openSlot].slot;
			e_obj.transform.localPosition = Vector3.zero;
			// Items are shown at ten times scale inside the slot.
			e_obj.transform.localScale = (Vector3.one * 10);
			e_obj.transform.localEulerAngles = Vector3.zero;
			slots[openSlot].occupant = e_obj;
			SaveSlot(e_obj);
			SetSlotColor(slots[openSlot]);
		}
	}
	public void StoreLootInBag(EquipmentObject e_obj, int slot)///overload to store loot in a specific slot
	{
		e_obj.transform.parent = slots[slot].slot;
		e_obj.transform.localPosition = Vector3.zero;
		e_obj.transform.localScale = (Vector3.one * 10);
		e_obj.transform.localEulerAngles = Vector3.zero;
		slots[slot].occupant = e_obj;
		SaveSlot(e_obj);
		SetSlotColor(slots[slot]);
	}
	public void StoreLootInBag(EquipmentObject e_obj, BackpackSlot slot)///store loot, using a BackpackSlot instead of int
	{
		e_obj.transform.parent = slot.slot;
		e_obj.transform.localPosition = Vector3.zero;
		e_obj.transform.localScale = (Vector3.one * 10);
		e_obj.transform.localEulerAngles = Vector3.zero;
		slot.occupant = e_obj;
		SaveSlot(e_obj);
		SetSlotColor(slot);
	}
	
	public int GetOpenSlot()
	{
		if(OpenSlotAvailable())
		{
			for(int i = 0; i < slots.Length; i++)
			{
				if(slots[i].occupant == null)
					return i;
			}
		}
		return -1;
	}
	public bool OpenSlotAvailable()
	{
		foreach(BackpackSlot s in slots)
		{
			if(s.occupant == null) return true;
		}
		return false;
	}

	public void RemoveLootFromSlot(EquipmentObject e_obj)
	{
		foreach(BackpackSlot s in slots)
		{
			if(s.occupant == e_obj)
			{
				s.occupant = null;
				DeleteSave(e_obj);
				SetSlotColor(s);
			}
		}
	}
	
	public void ChangeSlot(EquipmentObject e_obj, Transform newSlot)
	{
		//stop if there is nothing to change
		BackpackSlot target = null;
		foreach(BackpackSlot s in slots)
		{
			if(s.slot == newSlot) target = s;
		}
		BackpackSlot current = null;
		foreach(BackpackSlot s in slots)
		{
			if(s.occupant == e_obj) current = s;
		}
		// Also returns when neither the new slot nor the item's current slot is found, since both
		// stay null, and when an item in no slot meets an occupant that would have nowhere to go.
		if(target == current || (current == null && target != null && target.occupant)) return;
		
		//get the occupant
		EquipmentObject occupant = null;
		// The displaced occupant is read before the move, because storing e_obj overwrites
		// target.occupant.
		if(target != null && target.occupant)
			occupant = target.occupant;
		
		//clear the slot
		DeleteSave(e_obj);
		RemoveLootFromSlot(e_obj);//just in case
		//replace
		StoreLootInBag(e_obj, target);

		//place the occupant in the old slot
		if(occupant != null)
		{
			DeleteSave(occupant);
			RemoveLootFromSlot(occupant);//just in case
			// Swap puts the displaced item into the slot the moved item came from.
			StoreLootInBag(occupant, current);
		}
	}

	private void SetSlotColor(BackpackSlot slot)
	{
		UISprite us = slot.slot.GetComponent<UISprite>();
		TreasureManager.TreasureRarity rarity = TreasureManager.TreasureRarity.Common;
		Color col = Color.white;
		
		///get the rarity based on the stored occupant
		if(slot.occupant != null)
		{
			rarity = EquipmentManager.equipManager.GetData(slot.occupant.equipmentId).rarity;
		}

		// An empty slot keeps Common, so it shows the common color.
		switch(rarity)
		{
		case TreasureManager.TreasureRarity.Common:
			col = TreasureManager.instance.commonColor;
			break;
		case TreasureManager.TreasureRarity.Uncommon:
			col = TreasureManager.instance.uncommonColor;
			break;
		case TreasureManager.TreasureRarity.Rare:
			col = TreasureManager.instance.rareColor;
			break;
		case TreasureManager.TreasureRarity.Epic:
			col = TreasureManager.instance.epicColor;
			break;
		case TreasureManager.TreasureRarity.Legendary:
			col = TreasureManager.instance.legendaryColor;
			break;
		}
		us.color = col;
	}
}
