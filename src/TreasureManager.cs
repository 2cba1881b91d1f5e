/*
 * Picks a loot prefab in two random steps: a rarity tier from the chances passed to
 * GetRandomTreasure, then an item within that tier by its weight. Start turns each tier's weights
 * into back-to-back ranges and stores the tier's total weight. GetRandomTreasure draws a number
 * between 0 and that total, and the tier's Drop method returns the item whose range holds it.
 * Before Start runs, every total is 0 and every range is empty, so any drop returns null.
 */
using UnityEngine;

public class TreasureManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; other scripts reach the loot tables through it.
	/// </summary>
	public static TreasureManager instance;
	
	/// <summary>
	/// Tier tables filled in the Inspector; a weight counts only against the other weights in the
	/// same array.
	/// </summary>
	public WeighedLoot[] commonLoot;
	public WeighedLoot[] uncommonLoot;
	public WeighedLoot[] rareLoot;
	public WeighedLoot[] epicLoot;
	public WeighedLoot[] legendaryLoot;
	
	/// <summary>
	/// Sum of the weights in the matching array, set by its Initialize method; stays 0 for an empty
	/// array.
	/// </summary>
	private float commonWeight;
	private float uncommonWeight;
	private float rareWeight;
	private float epicWeight;
	private float legendaryWeight;
	
	public enum TreasureRarity{
		Common = 0,
		Uncommon = 1,
		Rare = 2,
		Epic = 3,
		Legendary = 4
	}
	
	
	public class Loot {
		public enum TreasureLootObject {
			Chest = 0,
			GoldBag = 1,
			LifePotion = 2,
			Orb = 3,
			Trap = 4,
			ManaPotion = 5,
			Equipment = 6
		};
		public TreasureLootObject lootObject;
	}
	
	public Color commonColor;
	public Color uncommonColor;
	public Color rareColor;
	public Color epicColor;
	public Color legendaryColor;
	
	
	/// <summary>
	/// MinRange and MaxRange sit on private fields, which Unity does not serialize, so Start
	/// rebuilds them from the weights.
	/// </summary>
	[System.Serializable]
	public class WeighedLoot {
		public GameObject prefab;
		public float weight;
		
		private float minRange;
		private float maxRange;
		
		public float MinRange { get { return minRange; } set { minRange = value; } }
		public float MaxRange { get { return maxRange; } set { maxRange = value; } }
	}
	
	void Awake () {
		instance = this;
	}
	
	void Start(){
		InitializeLootLists();
	}
	
	/// <summary>
	/// Each tier is built on its own, so the call order does not matter.
	/// </summary>
	void InitializeLootLists(){
		InitializeCommonList();
		InitializeLegendaryList();
		InitializeRareList();
		InitializeEpicList();
		InitializeUncommonList();
	}
	
	/// <summary>
	/// Running sum of the weights: weights 3, 1, 6 give ranges 0–3, 3–4 and 4–10 and a total of 10.
	/// A weight of 0 gives an empty range that can never be picked.
	/// </summary>
	void InitializeCommonList(){
		if(commonLoot.Length > 0){
			
			float minRange = 0;
			
			for(int i = 0; i < commonLoot.Length; i++){
				commonLoot[i].MinRange = minRange;
				minRange += commonLoot[i].weight;
				commonLoot[i].MaxRange = minRange;
			}
			commonWeight = minRange;
		}
	}
	
	
	/// <summary>
	/// Same running sum as the common list, for the uncommon tier.
	/// </summary>
	void InitializeUncommonList(){
		if(uncommonLoot.Length > 0){
			
			float minRange = 0;
			
			for(int i = 0; i < uncommonLoot.Length; i++){
				uncommonLoot[i].MinRange = minRange;
				minRange += uncommonLoot[i].weight;
				uncommonLoot[i].MaxRange = minRange;
			}
			uncommonWeight = minRange;
		}
	}
	void InitializeRareList(){
		if(rareLoot.Length > 0){
			
			float minRange = 0;
			
			for(int i = 0; i < rareLoot.Length; i++){
				rareLoot[i].MinRange = minRange;
				minRange += rareLoot[i].weight;
				rareLoot[i].MaxRange = minRange;
			}
			rareWeight = minRange;
		}
	}
	void InitializeEpicList(){
		if(epicLoot.Length > 0){
			
			float minRange = 0;
			
			for(int i = 0; i < epicLoot.Length; i++){
				epicLoot[i].MinRange = minRange;
				minRange += epicLoot[i].weight;
				epicLoot[i].MaxRange = minRange;
			}
			epicWeight = minRange;
		}
	}
	void InitializeLegendaryList(){
		if(legendaryLoot.Length > 0){
			
			float minRange = 0;
			
			for(int i = 0; i < legendaryLoot.Length; i++){
				legendaryLoot[i].MinRange = minRange;
				minRange += legendaryLoot[i].weight;
				legendaryLoot[i].MaxRange = minRange;
			}
			legendaryWeight = minRange;
		}
	}
	
	/// <summary>
	/// Both bounds are exclusive. With the ranges 0–3, 3–4 and 4–10, a draw of 3.5 returns the
	/// second item. A draw of exactly 3, or of exactly 0, matches no item and returns null.
	/// </summary>
	GameObject CommonDrop (float value) {
		
		for(int x = 0; x < commonLoot.Length; x++){
			if(value > commonLoot[x].MinRange && value < commonLoot[x].MaxRange){
				return commonLoot[x].prefab;
			}
		}
		
		return null;
	}
	
	GameObject UncommonDrop (float value) {
		
		for(int x = 0; x < uncommonLoot.Length; x++){
			if(value > uncommonLoot[x].MinRange && value < uncommonLoot[x].MaxRange){
				return uncommonLoot[x].prefab;
			}
		}
		
		return null;
	}
	
	GameObject RareDrop (float value) {
		
		for(int x = 0; x < rareLoot.Length; x++){
			if(value > rareLoot[x].MinRange && value < rareLoot[x].MaxRange){
				return rareLoot[x].prefab;
			}
		}
		
		return null;
	}
	
	GameObject EpicDrop (float value) {
		
		for(int x = 0; x < epicLoot.Length; x++){
			if(value > epicLoot[x].MinRange && value < epicLoot[x].MaxRange){
				return epicLoot[x].prefab;
			}
		}
		
		return null;
	}
	
	GameObject LegendaryDrop (float value) {
		
		for(int x = 0; x < legendaryLoot.Length; x++){
			if(value > legendaryLoot[x].MinRange && value < legendaryLoot[x].MaxRange){
				return legendaryLoot[x].prefab;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Each argument is the chance of its tier, and the tiers are stacked from legendary down to
	/// common across 0..1. With legendary 0.05, epic 0.1 and common 0.85, a roll of 0.12 lands in
	/// epic. A tier left out takes no part of 0..1, so the tiers after it keep their ranges.
	/// Returns null for a roll past the sum of the chances, for a roll on a tier boundary, or for a
	/// tier with no loot.
	/// </summary>
	public GameObject GetRandomTreasure(float common, float uncommon = 0f, float rare = 0f, float epic = 0f, float legendary = 0f){
		
		
		// Unity's float Random.Range can return either end of the range. Only the legendary test
		// uses <=, so a roll of exactly 0 takes the legendary branch even when legendary is 0.
		float randomNumberToChooseRarity = Random.Range(0f, 1f);		
			
		
			if(randomNumberToChooseRarity <= legendary){
				if(legendaryLoot.Length > 0){
					// Draws within the tier's total weight, so each item's chance is its weight
					// divided by that total.
					float randomNumber = Random.Range(0f, legendaryWeight);
					return LegendaryDrop(randomNumber);
				}
				
			} else if(randomNumberToChooseRarity > legendary && randomNumberToChooseRarity < legendary + epic){
				if(epicLoot.Length > 0){
					float randomNumber = Random.Range(0f, epicWeight);
					return EpicDrop(randomNumber);
				}
				
			} else if(randomNumberToChooseRarity > legendary+ epic && randomNumberToChooseRarity < legendary + epic + rare){
				if(rareLoot.Length > 0){
					float randomNumber = Random.Range(0f, rareWeight);
					return RareDrop(randomNumber);
				}
				
			} else if(randomNumberToChooseRarity > legendary + epic + rare && randomNumberToChooseRarity < legendary + epic + rare + uncommon){
				if(uncommonLoot.Length > 0){
					float randomNumber = Random.Range(0f, uncommonWeight);
					
					return UncommonDrop(randomNumber);
				}
				
			} else if (randomNumberToChooseRarity > legendary + epic + rare + uncommon  && randomNumberToChooseRarity < legendary + epic + rare + uncommon + common){
			
				if(commonLoot.Length > 0){
					float randomNumber = Random.Range(0f, commonWeight);
					return CommonDrop(randomNumber);
				}
				
			} else {
				// Reached for a roll that lies on a tier boundary or past the sum of all the
				// chances.
				return null;
			}

		
		
		// Reached when the chosen tier's array is empty.
		return null;
	}

}
