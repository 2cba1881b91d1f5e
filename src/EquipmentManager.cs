/*
 * Manages the player's gear. On Start it caches the slot sprites, registers itself with the
 * backpack and as the static instance, reads per-slot item names from a localized text resource
 * and fills in missing per-slot stat allowances. It then reloads saved items from PlayerPrefs. New
 * items get a gear level from the next wave's range, a random slot, a name, a sprite and a random
 * stat budget bounded by rarity allowances, which is spread over random stats. Every item lives in
 * the equipment list under a unique nonzero id and is written to a numbered save slot that
 * nextSaveSlot and RemoveDataEntry keep in step. Equipping fills one EquipmentObject per slot,
 * tints the slot by rarity, saves the equipped ids and pushes summed stats to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class EquipmentManager : MonoBehaviour {

	public BackpackManager backpack;
	public TweenAlpha inventoryFullLabel;
	private TextAsset 		gearNames;
	
	/// <summary>
	/// Appended to "ItemNames_" to form the Resources path, so "en" loads the text asset
	/// ItemNames_en.
	/// </summary>
	private string			localizationCode = "en";					// This will determine which ItemName localization is loaded
	public static EquipmentManager equipManager;	// Singleton
	/// <summary>
	/// Starts at 0, so LoadEquipmentData renumbers loaded items 0, 1, 2 and so on. Each newly
	/// stored item takes this value and increments it, and RemoveDataEntry decrements it.
	/// </summary>
	private int nextSaveSlot; // This will be the highest index of the 'equipData' + i that are indexed in PlayerPrefs
	/// <summary>
	/// One sprite-name pool per slot. GetSprite picks uniformly from the pool, and an empty pool
	/// gives the item an empty sprite name.
	/// </summary>
	public string[]			chestSprites;
	public string[]			helmSprites;
	public string[]			shoulderSprites;
	public string[]			bracerSprites;
	public string[]			ringSprites;
	public string[]			trinketSprites;
	public string[]			weaponSprites;
	public string[]			bootSprites;
	public string[]			offhandSprites;
	
	/// <summary>
	/// Holds every generated, predefined or loaded item. Ids are kept unique across this list by
	/// CheckForValidID, and GetData searches it linearly.
	/// </summary>
	public List<EquipmentData>	equipment	= new List<EquipmentData>();
	/// <summary>
	/// Indexed first by gear level minus one and then, through tierAllowance, by rarity ordinal, so
	/// the 20 entries cover gear levels 1 to 20.
	/// </summary>
	public StatAllowance[]		universalStatAllowance		= new StatAllowance[20];
	/// <summary>
	/// SetupAllowances points any of these per-slot arrays at universalStatAllowance when their
	/// first tier value is 0, so after Start they may share the same array.
	/// </summary>
	public StatAllowance[]		chestStatAllowance			= new StatAllowance[20];
	public StatAllowance[]		helmStatAllowance			= new StatAllowance[20];
	public StatAllowance[]		shoulderStatAllowance		= new StatAllowance[20];
	public StatAllowance[]		bracersStatAllowance		= new StatAllowance[20];
	public StatAllowance[]		ringStatAllowance			= new StatAllowance[20];
	public StatAllowance[]		trinketStatAllowance		= new StatAllowance[20];
	public StatAllowance[]		weaponStatAllowance			= new StatAllowance[20];
	public StatAllowance[]		bootsStatAllowance			= new StatAllowance[20];
	public StatAllowance[]		offhandStatAllowance		= new StatAllowance[20];
	
	public int[]				baseConversionRates = new int[9];
	/// <summary>
	/// RandomStat draws from the whole array, so a definition listed twice is twice as likely.
	/// LoadPredefined picks entries by fixed index, and LoadEquipmentData matches them by
	/// savePrefix.
	/// </summary>
	public GearStat[]			stats		= new GearStat[12];
	
	// *********Equipment Slots
	private EquipmentObject		equippedChest		= null;
	private EquipmentObject		equippedHelm		= null;
	private EquipmentObject		equippedShoulder	= null;
	private EquipmentObject		equippedBracer		= null;
	private EquipmentObject		equippedRing		= null;
	private EquipmentObject		equippedTrinket		= null;
	private EquipmentObject		equippedWeapon		= null;
	private EquipmentObject		equippedBoots		= null;
	private EquipmentObject		equippedOffHand		= null;
	/// <summary>
	/// GetSlotSprites reads a UISprite from each of these, and every later tint or alpha change
	/// goes through those sprites.
	/// </summary>
	public	Transform			chestSlot;
	public	Transform			helmSlot;
	public	Transform			shoulderSlot;
	public	Transform			bracerSlot;
	public	Transform			ringSlot;
	public	Transform			weaponSlot;
	public	Transform			trinketSlot;
	public	Transform			bootSlot;
	public	Transform			offhandSlot;
	
	private UISprite			chestSprite;
	private UISprite			helmSprite;
	private UISprite			shoulderSprite;
	private UISprite			bracerSprite;
	private UISprite			ringSprite;
	private UISprite			weaponSprite;
	private UISprite			trinketSprite;
	private UISprite			bootSprite;
	private UISprite			offhandSprite;
	
	/// <summary>
	/// Set by ToggleSlotColor and cleared by ResetSlotColors, so slots are dimmed only once until
	/// they are reset.
	/// </summary>
	private bool				toggledAlphas = false;
	
	public GameObject			equipmentObjectPrefab;
	public EquipmentTooltip		tooltip;
	
	/// <summary>
	/// Filled by InitializeGearNames, and GetGearName draws from these lists.
	/// </summary>
	private List<string>		chestNames	= new List<string>();
	private List<string>		helmNames	= new List<string>();
	private List<string>		shoulderNames = new List<string>();
	private List<string>		bracerNames = new List<string>();
	private List<string>		ringNames = new List<string>();
	private List<string>		trinketNames = new List<string>();
	private List<string>		weaponNames	= new List<string>();
	private List<string>		bootNames = new List<string>();
	private List<string>		offhandNames = new List<string>();

	private List<int>			usedSaveSlots	= new List<int>();
	
	/// <summary>
	/// The values 0 to 8 match Random.Range(0,9) in GenerateEquipment and the slot number stored as
	/// the fourth field of a save string.
	/// </summary>
	public enum EquipmentSlots{
		Chest		= 0,
		helm		= 1,
		shoulders	= 2,
		bracers		= 3,
		ring		= 4,
		trinket		= 5,
		weapon		= 6,
		boots		= 7,
		offhand		= 8
	}
	
	// Use this for initialization
	void Start () {
		// Sprites, names and allowances must be ready before LoadEquipmentData runs, because
		// loading rewrites saves and spawns objects.
		GetSlotSprites();
		backpack.E_Manager = this;
		equipManager = this;
		InitializeGearNames();
		SetupAllowances();
		LoadEquipmentData();
	}
	
	private void GetSlotSprites(){
		chestSprite = chestSlot.GetComponent<UISprite>();
		helmSprite = helmSlot.GetComponent<UISprite>();
		shoulderSprite = shoulderSlot.GetComponent<UISprite>();
		bracerSprite = bracerSlot.GetComponent<UISprite>();
		ringSprite = ringSlot.GetComponent<UISprite>();
		weaponSprite = weaponSlot.GetComponent<UISprite>();
		trinketSprite = trinketSlot.GetComponent<UISprite>();
		bootSprite = bootSlot.GetComponent<UISprite>();
		offhandSprite = offhandSlot.GetComponent<UISprite>();
	}
	
	/// <summary>
	/// The first line of the asset is skipped as a header. Each later line is split on '|' into a
	/// category and a name, so a line "Helm|X" adds "X" to helmNames. Lines with other categories
	/// are ignored.
	/// </summary>
	private void InitializeGearNames(){
		gearNames = Resources.Load("ItemNames_" + localizationCode) as TextAsset;
		// A missing asset, or a known category with no '|' after it, throws here. The error is
		// logged and reading stops, leaving the lists with whatever was read so far.
		try{
			StringReader reader = new StringReader(gearNames.text);
			reader.ReadLine();
			while(true){
				string line = reader.ReadLine();
				if(line == null){
					break;
				}else{
					string[] data = line.Split('|');
					switch(data[0]){
					case "Chest":
						chestNames.Add(data[1]);
						break;
					case "Helm":
						helmNames.Add(data[1]);
						break;
					case "Shoulders":
						shoulderNames.Add(data[1]);
						break;
					case "Bracers":
						bracerNames.Add(data[1]);
						break;
					case "Ring":
						ringNames.Add(data[1]);
						break;
					case "Weapon":
						weaponNames.Add(data[1]);
						break;
					case "Offhand":
						offhandNames.Add(data[1]);
						break;
					case "Trinket":
						trinketNames.Add(data[1]);
						break;
					case "Boots":
						bootNames.Add(data[1]);
						break;
					}
				}
			}
		}catch(Exception ex){
			Debug.LogError( ex.Message);	
		}
	}
	
	/// <summary>
	/// A slot whose level-1, first-tier allowance is 0 is treated as unconfigured and replaced by a
	/// reference to the universal table. For this check to run, each array needs its first entry to
	/// exist with a tierAllowance.
	/// </summary>
	private void SetupAllowances(){
		if(chestStatAllowance[0].tierAllowance[0] == 0.0f){
			chestStatAllowance = universalStatAllowance;
		}
		if(helmStatAllowance[0].tierAllowance[0] == 0.0f){
			helmStatAllowance = universalStatAllowance;
		}		
		if(shoulderStatAllowance[0].tierAllowance[0] == 0.0f){
			shoulderStatAllowance = universalStatAllowance;
		}		
		if(bracersStatAllowance[0].tierAllowance[0] == 0.0f){
			bracersStatAllowance = universalStatAllowance;
		}		
		if(ringStatAllowance[0].tierAllowance[0] == 0.0f){
			ringStatAllowance = universalStatAllowance;
		}		
		if(trinketStatAllowance[0].tierAllowance[0] == 0.0f){
			trinketStatAllowance = universalStatAllowance;
		}		
		if(weaponStatAllowance[0].tierAllowance[0] == 0.0f){
			weaponStatAllowance = universalStatAllowance;
		}		
		if(bootsStatAllowance[0].tierAllowance[0] == 0.0f){
			bootsStatAllowance = universalStatAllowance;
		}		
		if(offhandStatAllowance[0].tierAllowance[0] == 0.0f){
			offhandStatAllowance = universalStatAllowance;
		}
	}
	
	/// <summary>
	/// gearLevel is 1-based, so level 3 reads index 2. The rarity ordinal selects the tier. An enum
	/// value outside the switch leaves the allowance at 0.
	/// </summary>
	private float GetAllowance(TreasureManager.TreasureRarity rarity, EquipmentManager.EquipmentSlots slotType, int gearLevel){
		float allowance = 0;
		switch(slotType){
		case EquipmentSlots.boots:
			allowance	= bootsStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.bracers:
			allowance	= bracersStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.Chest:
			allowance	= chestStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.helm:
			allowance	= helmStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.offhand:
			allowance	= offhandStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.ring:
			allowance	= ringStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.shoulders:
			allowance	= shoulderStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.trinket:
			allowance	= trinketStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		case EquipmentSlots.weapon:
			allowance	= weaponStatAllowance[gearLevel-1].tierAllowance[(int)rarity];
			break;
		}
		return allowance;
	}
	
	public void ToggleTooltip(int id){
		tooltip.Tapped(id);
	}
	
	/// <summary>
	/// Builds the rarity name, a space and a random name for the slot, for example "Epic X". An
	/// empty name list leaves only "Epic " with its trailing space.
	/// </summary>
	private string GetGearName(EquipmentSlots slot, TreasureManager.TreasureRarity rarity){
		string gearName = string.Empty;
		gearName += rarity.ToString() + " ";
		switch(slot){
		case EquipmentSlots.boots:
			if(bootNames.Count > 0){
				gearName += bootNames[UnityEngine.Random.Range(0,bootNames.Count)];
			}
			break;
		case EquipmentSlots.bracers:
			if(bracerNames.Count > 0){
				gearName += bracerNames[UnityEngine.Random.Range(0,bracerNames.Count)];
			}
			break;
		case EquipmentSlots.Chest:
			if(chestNames.Count > 0){
				gearName += chestNames[UnityEngine.Random.Range(0,chestNames.Count)];
			}
			break;
		case EquipmentSlots.helm:
			if(helmNames.Count > 0){
				gearName += helmNames[UnityEngine.Random.Range(0,helmNames.Count)];
			}
			break;
		case EquipmentSlots.offhand:
			if(offhandNames.Count > 0){
				gearName += offhandNames[UnityEngine.Random.Range(0,offhandNames.Count)];
			}
			break;
		case EquipmentSlots.ring:
			if(ringNames.Count > 0){
				gearName += ringNames[UnityEngine.Random.Range(0,ringNames.Count)];
			}
			break;
		case EquipmentSlots.shoulders:
			if(shoulderNames.Count > 0){
				gearName += shoulderNames[UnityEngine.Random.Range(0,shoulderNames.Count)];
			}
			break;
		case EquipmentSlots.trinket:
			if(trinketNames.Count > 0){
				gearName += trinketNames[UnityEngine.Random.Range(0,trinketNames.Count)];
			}
			break;
		case EquipmentSlots.weapon:
			if(weaponNames.Count > 0){
				gearName += weaponNames[UnityEngine.Random.Range(0,weaponNames.Count)];
			}
			break;
		}
		return gearName;
	}
	
	/// <summary>
	/// Picks a random sprite name from the slot's pool, or returns an empty string when the pool is
	/// empty.
	/// </summary>
	private string GetSprite(EquipmentSlots slot){
		string[] 	names	= new string[0];
		switch(slot){
		case EquipmentSlots.boots:
			if(bootSprites.Length > 0){
				names = bootSprites;
			}
			break;
		case EquipmentSlots.bracers:
			if(bracerSprites.Length > 0){
				names = bracerSprites;
			}
			break;
		case EquipmentSlots.Chest:
			if(chestSprites.Length > 0){
				names = chestSprites;
			}
			break;
		case EquipmentSlots.helm:
			if(helmSprites.Length > 0){
				names = helmSprites;
			}
			break;
		case EquipmentSlots.offhand:
			if(offhandSprites.Length > 0){
				names = offhandSprites;
			}
			break;
		case EquipmentSlots.ring:
			if(ringSprites.Length > 0){
				names = ringSprites;
			}
			break;
		case EquipmentSlots.shoulders:
			if(shoulderSprites.Length > 0){
				names = shoulderSprites;
			}
			break;
		case EquipmentSlots.trinket:
			if(trinketSprites.Length > 0){
				names = trinketSprites;
			}
			break;
		case EquipmentSlots.weapon:
			if(weaponSprites.Length > 0){
				names = weaponSprites;
			}
			break;
		}
		if(names.Length > 0){
			return names[UnityEngine.Random.Range(0,names.Length)];
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the new item's id, or 0 when the rolled gear level is 0; in that case nothing is
	/// stored and both out values are empty. The integer Random.Range excludes its maximum, so the
	/// +1 makes gearLevelMax reachable: a range of 2 to 4 gives 2, 3 or 4.
	/// </summary>
	public int GenerateEquipment(TreasureManager.TreasureRarity rarity, out string gearName, out string spriteName){
		int gearLevel = UnityEngine.Random.Range(WaveManager.waveManager.nextWave.gearLevelMin, WaveManager.waveManager.nextWave.gearLevelMax+1);
		gearName = string.Empty;
		spriteName = string.Empty;
		
		if(gearLevel == 0){
			return 0;
		}
		
		// Rolls 0 to 8, so each of the nine slots is equally likely.
		int			rand	= UnityEngine.Random.Range(0,9);				// Determine which slot for randomization
		EquipmentSlots	slotType = (EquipmentSlots)rand;
		gearName = GetGearName(slotType, rarity);
		spriteName = GetSprite(slotType);
		
		// 0 marks "no item" both in the return value and in the saved equipped slots. The loop
		// therefore rerolls until the id is nonzero and unused in the equipment list.
		int		equipmentId		= 0;
		while(equipmentId == 0){
			equipmentId = UnityEngine.Random.Range(0,1000000);
			if(!CheckForValidID(equipmentId)){
				equipmentId = 0;
			}
		}
		
		EquipmentData 	newData	= new EquipmentData(equipmentId, nextSaveSlot);
		newData.SetSlotType(slotType);
		newData.equipmentName = gearName;
		newData.rarity = rarity;
		newData.spriteName = spriteName;
		// The budget floor is the allowance of the next rarity down, so each rarity rolls between
		// the lower tier's cap and its own cap. For example, Rare at a level with Uncommon 10 and
		// Rare 16 gives a budget from 10 to 16. Common keeps a floor of 1.
		float			minAlloc	= 1;
		switch(rarity){
		case TreasureManager.TreasureRarity.Legendary:
			minAlloc	= GetAllowance(TreasureManager.TreasureRarity.Epic, slotType, gearLevel);
			break;
		case TreasureManager.TreasureRarity.Epic:
			minAlloc	= GetAllowance(TreasureManager.TreasureRarity.Rare, slotType, gearLevel);
			break;
		case TreasureManager.TreasureRarity.Rare:
			minAlloc	= GetAllowance(TreasureManager.TreasureRarity.Uncommon, slotType, gearLevel);
			break;
		case TreasureManager.TreasureRarity.Uncommon:
			minAlloc	= GetAllowance(TreasureManager.TreasureRarity.Common, slotType, gearLevel);
			break;
		}
		float			totalAlloc	= UnityEngine.Random.Range(minAlloc, GetAllowance(rarity, slotType, gearLevel));
		
		// Each pass spends a whole-number chunk on a random stat. A chunk ranges from 0 to
		// round(remaining)-1 and is raised to at least 1, so a budget of 12.3 ends with 13 points
		// spent in total.
		while(totalAlloc > 0){
			GearStat		stat	= RandomStat();
			float			miniAlloc	= UnityEngine.Random.Range(0, (int)(totalAlloc + 0.5f));
			if(miniAlloc < 1){
				miniAlloc	= 1;
			}
			int alloc = (int)(miniAlloc + 0.5f);
				
			totalAlloc	-= alloc;
			
			bool	alreadyAdded	= false;
			StatToken		existingToken	= null;
			// A repeated stat type is merged into its existing token, so each stat type appears at
			// most once on a generated item.
			if(newData.stats.Count > 0){
				foreach(StatToken token in newData.stats){
					if(token.Stat.statType == stat.statType){
						alreadyAdded	= true;
						existingToken	= token;
					}
				}
			}
			// MaxLife and MaxMana are treated like 10 stat points, so we must multiply their gained value by ten
			if(stat.statType == GearStat.StatType.maxLife || stat.statType == GearStat.StatType.maxMana){
				alloc	*= 10;
			}
			if(alreadyAdded){
				existingToken.Allocation	+= alloc;
			}else{
				StatToken		newToken	= new StatToken(stat, alloc);
				newData.AddStatToken(newToken);
			}
		}
		
		// EquipmentData received nextSaveSlot in its constructor, so SaveData writes to that slot
		// before the counter moves on.
		equipment.Add(newData);
		newData.SaveData();
		nextSaveSlot++;
		
		return equipmentId;
	}
	
	
	/// <summary>
	/// Logs the slot and id on one line, then each stat as "type: allocation  ||  ".
	/// </summary>
	private void DebugEquipment(EquipmentData data){
		string debugMsg	= string.Empty;
		debugMsg				+= data.slotType.ToString() + "   ID: " + data.equipmentId.ToString()+ "\n";
		foreach(StatToken token in data.stats){
			debugMsg				+= token.Stat.statType.ToString() + ": " + token.Allocation.ToString() + "  ||  ";
		}
		
		Debug.LogWarning(debugMsg);
	}
	
	/// <summary>
	/// Builds an item from a preset rather than rolling it, using the same unique-id rule, and
	/// returns the data instead of the id. No rarity budget or ×10 scaling is applied; the preset
	/// allocations are used as given.
	/// </summary>
	public EquipmentData LoadPredefined(PreloadedEquipmentData data, string name, string sprite){
		int		equipmentId		= 0;
		while(equipmentId == 0){
			equipmentId = UnityEngine.Random.Range(0,1000000);
			if(!CheckForValidID(equipmentId)){
				equipmentId = 0;
			}
		}
		EquipmentData	newData		= new EquipmentData(equipmentId, nextSaveSlot);
		nextSaveSlot++;
		newData.equipmentName				= name;
		newData.spriteName					= sprite;
		newData.rarity						= data.rarity;
		newData.slotType					= data.slotType;
		
		// Stat types are mapped to fixed indexes in stats, such as maxMana to 1 and maxLife to 8,
		// so the stats array must be ordered to match. An unlisted type keeps a new, empty
		// GearStat.
		for(int i = 0; i < data.stats.Count; i++){
			GearStat	stat	= new GearStat();
			switch(data.stats[i].stat){
			case GearStat.StatType.damage:
				stat	=stats[0];
				break;
			case GearStat.StatType.fireDamage:
				stat	=stats[2];
				break;
			case GearStat.StatType.iceDamage:
				stat	=stats[3];
				break;
			case GearStat.StatType.lightningDamage:
				stat	=stats[4];
				break;
			case GearStat.StatType.manaCost:
				stat	=stats[7];
				break;
			case GearStat.StatType.maxLife:
				stat	=stats[8];
				break;
			case GearStat.StatType.maxMana:
				stat	=stats[1];
				break;
			case GearStat.StatType.poisonDamage:
				stat	=stats[5];
				break;
			case GearStat.StatType.slow:
				stat	=stats[6];
				break;
			}
			StatToken 	token	= new StatToken(stat, data.stats[i].statAllocation);
			newData.AddStatToken(token);
		}
		
		equipment.Add(newData);
		newData.SaveData();
		
		return newData;
	}
	
	/// <summary>
	/// Picks one definition uniformly from the stats array.
	/// </summary>
	private GearStat RandomStat(){
		int rand = UnityEngine.Random.Range(0, stats.Length);
		return stats[rand];
	}
	
	/// <summary>
	/// Returns true when no stored item has this id, including when the list is empty.
	/// </summary>
	private bool CheckForValidID(int id){
		if(equipment.Count > 0){
			foreach(EquipmentData data in equipment){
				if(data.equipmentId == id){
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Only keys equipData0 to equipData49 are scanned. Each value has underscore-separated fields:
	/// id, name, sprite, slot number, rarity number, then prefix-allocation pairs joined by '-'. A
	/// name containing '_' or '-' would shift these fields.
	/// </summary>
	private void LoadEquipmentData(){
		for(int i = 0; i < 50; i++){
			if(PlayerPrefs.HasKey("equipData" + i.ToString())){
				string	rawValue	= PlayerPrefs.GetString("equipData" + i.ToString());
				
				string[]	chunks		= rawValue.Split('_');
				int			id			= int.Parse(chunks[0]);
				EquipmentData	data	= new EquipmentData(id, i);
				data.equipmentName		= chunks[1];
				data.spriteName			= chunks[2];
				EquipmentSlots slot		= (EquipmentSlots)(int.Parse(chunks[3]));
				TreasureManager.TreasureRarity rarity	= (TreasureManager.TreasureRarity)(int.Parse(chunks[4]));
				data.SetSlotType(slot);
				data.rarity				= rarity;
				
				// Stat pairs are read until the first empty field, such as the one a trailing
				// underscore produces.
				for(int j = 5; j < chunks.Length; j++){
					if(chunks[j].Equals(string.Empty)){
						break;
					}
					string[]	subchunks	= chunks[j].Split('-');
					// A prefix that matches no definition falls back to the first stat.
					GearStat	stat		= stats[0];
					foreach(GearStat st in stats){
						if(st.savePrefix.Equals(subchunks[0])){
							stat	= st;
							break;
						}
					}
					float		alloc	= float.Parse(subchunks[1]);
					StatToken	token	= new StatToken(stat, alloc);
					data.AddStatToken(token);
				}
				// Found items are renumbered into consecutive slots and their old keys are
				// deleted. Saved keys 0, 3 and 7 become slots 0, 1 and 2, and the loop after this
				// one writes them back.
				data.saveSlot	= nextSaveSlot;
				equipment.Add(data);
				nextSaveSlot++;
				PlayerPrefs.DeleteKey("equipData" + i.ToString());
				// Spawns a scene object for each loaded item at the origin and hands it the item's
				// id, sprite and name.
				EquipmentObject obj	=  ((GameObject)Instantiate(equipmentObjectPrefab, Vector3.zero, Quaternion.identity)).GetComponent<EquipmentObject>();
				obj.LoadEquipment(id, data.spriteName, data.equipmentName);
			}
		}
		
		foreach(EquipmentData data in equipment){
			data.SaveData();
		}
	}
	
	/// <summary>
	/// Returns null for an unknown id. RemoveDataEntry, UnequipGear, EquipGear and SetSlotColor use
	/// the result directly, so they need an id that exists.
	/// </summary>
	public EquipmentData GetData(int id){
		foreach(EquipmentData data in equipment){
			if(data.equipmentId == id){
				return data;
			}
		}
		return null;
	}

	public void StoreLoot(EquipmentObject e_object){
		backpack.StoreLootInBag(e_object);
	}
	
	/// <summary>
	/// Deletes the item's key and moves every item in a higher slot down by one, rewriting its key.
	/// Removing slot 2 of slots 0 to 4 moves 3 to 2 and 4 to 3, and nextSaveSlot drops from 5 to 4.
	/// </summary>
	public void RemoveDataEntry(int id){
		EquipmentData	data	= GetData(id);
		int				slot	= data.saveSlot;
		PlayerPrefs.DeleteKey("equipData" + slot.ToString());
		equipment.Remove(data);
		nextSaveSlot--;
		foreach(EquipmentData equipData in equipment){
			if(equipData.saveSlot > slot){
				PlayerPrefs.DeleteKey("equipData" + equipData.saveSlot.ToString());
				equipData.saveSlot--;
				equipData.SaveData();
			}
		}
	}

	/// <summary>
	/// Turns the collider of each occupied slot's object on or off and skips empty slots.
	/// </summary>
	public void ToggleEquippedColliders(bool state){
		if(equippedBoots != null){
			equippedBoots.gameObject.collider.enabled	= state;
		}
		if(equippedChest != null){
			equippedChest.gameObject.collider.enabled	= state;
		}
		if(equippedBracer != null){
			equippedBracer.gameObject.collider.enabled	= state;
		}
		if(equippedRing != null){
			equippedRing.gameObject.collider.enabled	= state;
		}
		if(equippedOffHand != null){
			equippedOffHand.gameObject.collider.enabled	= state;
		}
		if(equippedShoulder != null){
			equippedShoulder.gameObject.collider.enabled	= state;
		}
		if(equippedTrinket != null){
			equippedTrinket.gameObject.collider.enabled	= state;
		}
		if(equippedHelm != null){
			equippedHelm.gameObject.collider.enabled	= state;
		}
		if(equippedWeapon != null){
			equippedWeapon.gameObject.collider.enabled	= state;
		}
	}
	
	/// <summary>
	/// The slot comes from the item's data, so whatever object fills that slot is cleared and its
	/// tint reset to white. Saving and the stat recount run even when the slot was already empty.
	/// </summary>
	public void UnequipGear(EquipmentObject e_obj){
		EquipmentData	data	= GetData(e_obj.equipmentId);
		switch(data.slotType){
		case EquipmentSlots.boots:
			if(equippedBoots != null){
				SetSlotColor(bootSprite, null);
				equippedBoots	= null;
			}
			break;
		case EquipmentSlots.bracers:
			if(equippedBracer != null){
				SetSlotColor(bracerSprite, null);
				equippedBracer	= null;
			}
			break;
		case EquipmentSlots.Chest:
			if(equippedChest != null){
				SetSlotColor(chestSprite, null);
				equippedChest	= null;
			}
			break;
		case EquipmentSlots.helm:
			if(equippedHelm != null){
				SetSlotColor(helmSprite, null);
				equippedHelm	= null;
			}
			break;
		case EquipmentSlots.offhand:
			if(equippedOffHand != null){
				SetSlotColor(offhandSprite, null);
				equippedOffHand	= null;
			}
			break;
		case EquipmentSlots.ring:
			if(equippedRing != null){
				SetSlotColor(ringSprite, null);
				equippedRing	= null;
			}
			break;
		case EquipmentSlots.shoulders:
			if(equippedShoulder != null){
				SetSlotColor(shoulderSprite, null);
				equippedShoulder	= null;
			}
			break;
		case EquipmentSlots.trinket:
			if(equippedTrinket != null){
				SetSlotColor(trinketSprite, null);
				equippedTrinket	= null;
			}
			break;
		case EquipmentSlots.weapon:
			if(equippedWeapon != null){
				SetSlotColor(weaponSprite, null);
				equippedWeapon	= null;
			}
			break;
		}
		SaveEquipment();
		UpdateStats();
	}
	
	/// <summary>
	/// A null object resets the slot to white; otherwise the slot takes the rarity color from
	/// TreasureManager.instance.
	/// </summary>
	private void SetSlotColor(UISprite sprite, EquipmentObject e_obj){
		if(e_obj == null){
			sprite.color = Color.white;
		}else{
			TreasureManager.TreasureRarity rarity = GetData(e_obj.equipmentId).rarity;
			switch(rarity){
			case TreasureManager.TreasureRarity.Common:
				sprite.color = TreasureManager.instance.commonColor;
				break;
			case TreasureManager.TreasureRarity.Uncommon:
				sprite.color = TreasureManager.instance.uncommonColor;
				break;
			case TreasureManager.TreasureRarity.Rare:
				sprite.color = TreasureManager.instance.rareColor;
				break;
			case TreasureManager.TreasureRarity.Epic:
				sprite.color = TreasureManager.instance.epicColor;
				break;
			case TreasureManager.TreasureRarity.Legendary:
				sprite.color = TreasureManager.instance.legendaryColor;
				break;
			}
		}
	}
	
	/// <summary>
	/// Equipping the object already in the slot returns at once, skipping the stat update and the
	/// save. Any other occupant is told to unequip through its own UnequipGear before being
	/// replaced. Equipped ids are saved only when save is true.
	/// </summary>
	public void EquipGear(EquipmentObject e_obj, int id, bool save=false){
		EquipmentData 	data	= GetData(id);
		switch(data.slotType){
		case EquipmentSlots.boots:
			if(equippedBoots != null && equippedBoots == e_obj){
				return;
			}else if(equippedBoots != null){
				equippedBoots.UnequipGear();
			}
			equippedBoots	= e_obj;
			SetSlotColor(bootSprite, e_obj);
			break;
		case EquipmentSlots.bracers:
			if(equippedBracer != null && equippedBracer == e_obj){
				return;
			}else if(equippedBracer != null){
				equippedBracer.UnequipGear();
			}
			equippedBracer	= e_obj;
			SetSlotColor(bracerSprite, e_obj);
			break;
		case EquipmentSlots.Chest:
			if(equippedChest != null && equippedChest == e_obj){
				return;
			}else if(equippedChest != null){
				equippedChest.UnequipGear();
			}
			equippedChest	= e_obj;
			SetSlotColor(chestSprite, e_obj);
			break;
		case EquipmentSlots.helm:
			if(equippedHelm != null && equippedHelm == e_obj){
				return;
			}else if(equippedHelm != null){
				equippedHelm.UnequipGear();
			}
			equippedHelm	= e_obj;
			SetSlotColor(helmSprite, e_obj);
			break;
		case EquipmentSlots.offhand:
			if(equippedOffHand != null && equippedOffHand == e_obj){
				return;
			}else if(equippedOffHand != null){
				equippedOffHand.UnequipGear();
			}
			equippedOffHand	= e_obj;
			SetSlotColor(offhandSprite, e_obj);
			break;
		case EquipmentSlots.ring:
			if(equippedRing != null && equippedRing == e_obj){
				return;
			}else if(equippedRing != null){
				equippedRing.UnequipGear();
			}
			equippedRing	= e_obj;
			SetSlotColor(ringSprite, e_obj);
			break;
		case EquipmentSlots.shoulders:
			if(equippedShoulder != null && equippedShoulder == e_obj){
				return;
			}else if(equippedShoulder != null){
				equippedShoulder.UnequipGear();
			}
			equippedShoulder	= e_obj;
			SetSlotColor(shoulderSprite, e_obj);
			break;
		case EquipmentSlots.trinket:
			if(equippedTrinket != null && equippedTrinket == e_obj){
				return;
			}else if(equippedTrinket != null){
				equippedTrinket.UnequipGear();
			}
			equippedTrinket	= e_obj;
			SetSlotColor(trinketSprite, e_obj);
			break;
		case EquipmentSlots.weapon:
			if(equippedWeapon != null && equippedWeapon == e_obj){
				return;
			}else if(equippedWeapon != null){
				equippedWeapon.UnequipGear();
			}
			equippedWeapon	= e_obj;
			SetSlotColor(weaponSprite, e_obj);
			break;
		}
		UpdateStats();
		if(save){
			SaveEquipment();
		}
	}
	
	/// <summary>
	/// Writes one integer key per slot, with 0 for empty, which cannot clash with an item since ids
	/// are never 0. It then flushes PlayerPrefs to disk.
	/// </summary>
	private void SaveEquipment(){
		if(equippedChest != null){ 
			PlayerPrefs.SetInt("equippedChest", equippedChest.equipmentId); 
		}else{ 
			PlayerPrefs.SetInt("equippedChest", 0);
		}
		if(equippedHelm != null){
			PlayerPrefs.SetInt("equippedHelm", equippedHelm.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedHelm", 0); 
		}
		if(equippedShoulder != null){
			PlayerPrefs.SetInt("equippedShoulder", equippedShoulder.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedShoulder", 0);
		}
		if(equippedBracer != null){
			PlayerPrefs.SetInt("equippedBracer", equippedBracer.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedBracer", 0);
		}
		if(equippedRing != null){
			PlayerPrefs.SetInt("equippedRing", equippedRing.equipmentId);
		}else{
			PlayerPrefs.SetInt("equippedRing", 0);
		}
		if(equippedTrinket != null){
			PlayerPrefs.SetInt("equippedTrinket", equippedTrinket.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedTrinket", 0);
		}
		if(equippedWeapon != null){
			PlayerPrefs.SetInt("equippedWeapon", equippedWeapon.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedWeapon", 0);
		}
		if(equippedBoots != null){
			PlayerPrefs.SetInt("equippedBoots", equippedBoots.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedBoots", 0);
		}
		if(equippedOffHand != null){
			PlayerPrefs.SetInt("equippedOffHand", equippedOffHand.equipmentId); 
		}else{
			PlayerPrefs.SetInt("equippedOffHand", 0);
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Recomputes every total from zero, summing each equipped item's stat allocations by type. A
	/// helm with damage 5 and a weapon with damage 12 give a damageBonus of 17. The nine totals
	/// then go to PCManager.
	/// </summary>
	private void UpdateStats(){		// Called by Equip/Unequip Gear
		float	damageBonus			= 0;
		float	fireBonus			= 0;
		float	lightningBonus		= 0;
		float	poisionBonus		= 0;
		float	iceBonus			= 0;
		float	manaCost			= 0;
		float	maxLifeBonus		= 0;
		float	maxManaBonus		= 0;
		float	slowBonus			= 0;
		List<EquipmentData>	equippedEquipment	= new List<EquipmentData>();
		if(equippedChest != null){
			equippedEquipment.Add(GetData(equippedChest.equipmentId));
		}
		if(equippedHelm != null){
			equippedEquipment.Add(GetData(equippedHelm.equipmentId));
		}
		if(equippedShoulder != null){
			equippedEquipment.Add(GetData(equippedShoulder.equipmentId));
		}
		if(equippedBracer != null){
			equippedEquipment.Add(GetData(equippedBracer.equipmentId));
		}
		if(equippedRing != null){
			equippedEquipment.Add(GetData(equippedRing.equipmentId));
		}
		if(equippedTrinket != null){
			equippedEquipment.Add(GetData(equippedTrinket.equipmentId));
		}
		if(equippedWeapon != null){
			equippedEquipment.Add(GetData(equippedWeapon.equipmentId));
		}
		if(equippedBoots != null){
			equippedEquipment.Add(GetData(equippedBoots.equipmentId));
		}
		if(equippedOffHand != null){
			equippedEquipment.Add(GetData(equippedOffHand.equipmentId));
		}
		if(equippedEquipment.Count > 0){
			foreach(EquipmentData d in equippedEquipment){
				foreach(StatToken token in d.stats){
					switch(token.Stat.statType){
					case GearStat.StatType.damage:
						damageBonus += token.Allocation;
						break;
					case GearStat.StatType.fireDamage:
						fireBonus += token.Allocation;
						break;
					case GearStat.StatType.iceDamage:
						iceBonus += token.Allocation;
						break;
					case GearStat.StatType.lightningDamage:
						lightningBonus += token.Allocation;
						break;
					case GearStat.StatType.manaCost:
						manaCost += token.Allocation;
						break;
					case GearStat.StatType.maxLife:
						maxLifeBonus += token.Allocation;
						break;
					case GearStat.StatType.maxMana:
						maxManaBonus += token.Allocation;
						break;
					case GearStat.StatType.poisonDamage:
						poisionBonus += token.Allocation;
						break;
					case GearStat.StatType.slow:
						slowBonus += token.Allocation;
						break;
					}
				}
			}
		}
		PCManager.GetInstance().UpdatePlayerStats(damageBonus, fireBonus, iceBonus, lightningBonus, poisionBonus, manaCost, maxLifeBonus, maxManaBonus, slowBonus);
		
	}
	
	/// <summary>
	/// Dims all nine slot sprites to 0.2 alpha, then restores the slot that matches the item's type
	/// so it stands out. This runs only once until ResetSlotColors.
	/// </summary>
	public void ToggleSlotColor(EquipmentObject e_obj){
		if(!toggledAlphas){
			EquipmentSlots 	type	= GetData(e_obj.equipmentId).slotType;
			chestSprite.alpha	= 0.2f;
			helmSprite.alpha		= 0.2f;
			shoulderSprite.alpha	= 0.2f;
			bracerSprite.alpha	= 0.2f;
			ringSprite.alpha		= 0.2f;
			weaponSprite.alpha	= 0.2f;
			trinketSprite.alpha	= 0.2f;
			bootSprite.alpha		= 0.2f;
			offhandSprite.alpha	= 0.2f;
			switch(type){
			case EquipmentSlots.boots:
				bootSprite.alpha	= 1f;
				break;
			case EquipmentSlots.bracers:
				bracerSprite.alpha	= 1f;
				break;
			case EquipmentSlots.Chest:
				chestSprite.alpha	= 1f;
				break;
			case EquipmentSlots.helm:
				helmSprite.alpha	= 1f;
				break;
			case EquipmentSlots.offhand:
				offhandSprite.alpha	= 1f;
				break;
			case EquipmentSlots.ring:
				ringSprite.alpha	= 1f;
				break;
			case EquipmentSlots.shoulders:
				shoulderSprite.alpha= 1f;
				break;
			case EquipmentSlots.trinket:
				trinketSprite.alpha	= 1f;
				break;
			case EquipmentSlots.weapon:
				weaponSprite.alpha	= 1f;
				break;
			}
			toggledAlphas = true;
		}
	}
	
	/// <summary>
	/// Restores full alpha on all slots only if they were dimmed, then clears the flag so the next
	/// ToggleSlotColor takes effect.
	/// </summary>
	public void ResetSlotColors(){
		if(toggledAlphas){
			chestSprite.alpha	= 1f;
			helmSprite.alpha		= 1f;
			shoulderSprite.alpha	= 1f;
			bracerSprite.alpha	= 1f;
			ringSprite.alpha		= 1f;
			weaponSprite.alpha	= 1f;
			trinketSprite.alpha	= 1f;
			bootSprite.alpha		= 1f;
			offhandSprite.alpha	= 1f;
			toggledAlphas = false;
		}
	}
	
}
