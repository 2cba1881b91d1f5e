/*
 * Shows or hides the tooltip panel by toggling its alpha tween, then fills it from the record
 * fetched by id. The name is tinted by rarity, and each stat gets one label.
 */
using UnityEngine;

public class EquipmentTooltip : MonoBehaviour {
	
	public TweenAlpha tween;
	public UILabel gearName;
	public UILabel[] statText;
	
	EquipmentData data;
	
	public void Tapped( int gearId)
	{
		tween.Toggle();
		data = EquipmentManager.equipManager.GetData( gearId);
		gearName.text = data.equipmentName;
		
		// A rarity not listed here keeps whatever color the name label last had.
		switch(data.rarity)
		{
		case TreasureManager.TreasureRarity.Common:
			gearName.color = TreasureManager.instance.commonColor;
			break;
		case TreasureManager.TreasureRarity.Legendary:
			gearName.color = TreasureManager.instance.legendaryColor;
			break;
		case TreasureManager.TreasureRarity.Rare:
			gearName.color = TreasureManager.instance.rareColor;
			break;
		case TreasureManager.TreasureRarity.Epic:
			gearName.color = TreasureManager.instance.epicColor;
			break;
		case TreasureManager.TreasureRarity.Uncommon:
			gearName.color = TreasureManager.instance.uncommonColor;
			break;
		}
		
		// Stats map to labels by index. With two stats and four labels, labels 0 and 1 show text
		// like "Damage Modifier: +3" and labels 2 and 3 are hidden. Stats beyond the label count
		// are not shown.
		for( int i =0; i < statText.Length; i++)
		{
			if( i < data.stats.Count)
			{
				statText[i].gameObject.SetActive(true);
				statText[i].color = data.stats[i].Stat.labelColor;
				statText[i].text = data.stats[i].Stat.outputName + ": +" + data.stats[i].Allocation.ToString();
			}
			else
			{
				statText[i].gameObject.SetActive(false);
			}
		}
	}
}
