/*
 * Inspector-editable settings for one stat: the save prefix and conversion value feed
 * EquipmentData, and the label color and output name feed the tooltip.
 */
using UnityEngine;

[System.Serializable]
public class GearStat 
{
	public enum StatType
	{
		damage,
		fireDamage,
		iceDamage,
		lightningDamage,
		poisonDamage,
		slow,
		manaCost,
		maxLife,
		maxMana
	};
	
	public StatType statType;
	public Color labelColor;
	public string savePrefix = "dmg";
	public string outputName = "Damage Modifier";
	public float statWeight = 1;
	public int conversionValue = 1;
}
