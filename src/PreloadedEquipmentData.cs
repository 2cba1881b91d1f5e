/*
 * A fixed item set in the inspector: its slot, rarity and per-stat allocations, which
 * EquipmentObject passes to the manager's LoadPredefined.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PreloadedEquipmentData
{
	[System.Serializable]
	public class PreloadStats
	{
		public GearStat.StatType stat;
		public float statAllocation = 1;
	}
	
	public EquipmentManager.EquipmentSlots slotType;
	public TreasureManager.TreasureRarity rarity;
	public List<PreloadStats> stats = new List<PreloadStats>();
}
