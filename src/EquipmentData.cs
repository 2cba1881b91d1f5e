/*
 * Holds one item's rolled properties and stats, writes them to PlayerPrefs as a single
 * underscore-delimited string, and works out the item's conversion value.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentData
{
	public int equipmentId;
	public string spriteName = string.Empty;
	public string equipmentName = string.Empty;
	public TreasureManager.TreasureRarity rarity;
	public EquipmentManager.EquipmentSlots slotType;
	public int saveSlot;
	public List<StatToken> stats = new List<StatToken>();
	
	public EquipmentData(int idNumber, int saveSlot_)
	{
		equipmentId = idNumber;
		saveSlot = saveSlot_;
	}
	
	public void SetSlotType(EquipmentManager.EquipmentSlots st)
	{
		slotType = st;
	}
	
	public void AddStatToken(StatToken token)
	{
		stats.Add( token);
	}
	
	public void SaveData()
	{
		// The record is keyed by save slot, so saving again to the same slot replaces it. Layout
		// is id_name_sprite_slot_rarity_ followed by one prefix-allocation_ pair per stat, e.g.
		// "7_Sword_sword01_4_2_dmg-3_" for one damage stat of 3.
		string saveKey = "equipData" + saveSlot.ToString();
		string data = string.Empty;
		
		data += equipmentId.ToString() + "_";
		data += equipmentName + "_";
		data += spriteName + "_";
		data += ((int)slotType).ToString () + "_";
		data += ((int)rarity).ToString () + "_";
		
		if(stats.Count > 0)
		{
			foreach(StatToken token in stats)
			{
				string tokInfo = token.Stat.savePrefix + "-";
				tokInfo += token.Allocation.ToString() + "_";
				data += tokInfo;
			}
		}
		
		PlayerPrefs.SetString(saveKey, data);
	}
	
	/// <summary>
	/// Starts from the slot's base rate and adds each stat's allocation times its conversion value,
	/// rounded half up. For example, allocation 2.5 at rate 3 gives 7.5, plus .5 is 8.0, truncated
	/// to 8.
	/// </summary>
	public int ConversionValue()
	{
		int conversionValue = EquipmentManager.equipManager.baseConversionRates[(int)slotType];
		
		foreach(StatToken tok in stats)
		{
			float val = tok.Allocation;
			val *= tok.Stat.conversionValue;
			conversionValue += (int)(val + .5f);
		}
		
		return conversionValue;
	}
}
