/*
 * Drives an item's icon on the inventory screen. Its data comes from a fresh or predefined drop,
 * or from a saved id, and the item is then placed in the backpack or an equipment slot. TouchDown
 * arms a hold timer, and Update drags the icon with the pointer once the timer runs out. TouchUp
 * then raycasts under the pointer to destroy, equip or move the item. Sorting order is reset at
 * each step so the icon draws above or below its neighbours to match its state.
 */
using UnityEngine;

public class EquipmentObject : MonoBehaviour {
	
	tk2dSprite sprite;
	public string gearName;
	public string spriteName;
	public int equipmentId;
	
	/// <summary>
	/// Seconds a touch must be held before the item lifts; Update counts timeTilPickup down from
	/// this value.
	/// </summary>
	public float holdPickupDelay = .5f;
	/// <summary>
	/// Sorting order while a finger is down but the hold has not yet finished; during a drag
	/// UpdateIconPos uses 200 instead.
	/// </summary>
	public int pickedupLayer = 20;
	public int equippedLayer = 1;
	
	public EquipmentData data;
	public AudioClip destroySound;
	
	/// <summary>
	/// looted becomes true only in GenerateEquipment or LoadEquipment, so touches before the item
	/// has data are ignored.
	/// </summary>
	bool looted;
	bool equipped;
	
	/// <summary>
	/// When set, Start hides the object, and GenerateEquipment builds the data from definedData
	/// instead of rolling a new item.
	/// </summary>
	public bool predefinedStats;
	public PreloadedEquipmentData definedData;
	
	// Use this for initialization
	
	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}
	void Start () {
	
		if( predefinedStats)
		{
			gameObject.SetActive( false);
		}
	}
	
	/// <summary>
	/// Registers a new drop. After generating or loading, the record is read again from the manager
	/// by id, and the item is stored as loot. An empty sprite name falls back to "Life_Potion".
	/// </summary>
	public void GenerateEquipment( TreasureManager.TreasureRarity rarity)
	{
		if( !predefinedStats)
		{
			equipmentId = EquipmentManager.equipManager.GenerateEquipment( rarity, out gearName, out spriteName);
		}
		else
		{
			data = EquipmentManager.equipManager.LoadPredefined( definedData, this.gearName, this.spriteName);
			equipmentId = data.equipmentId;
		}
		
		if( sprite == null)
		{
			sprite = this.GetComponent<tk2dSprite>();
		}
		
		if( !string.IsNullOrEmpty( spriteName))
		{
			sprite.SetSprite( spriteName);
		}
		else
		{
			sprite.SetSprite("Life_Potion");
		}
		data = EquipmentManager.equipManager.GetData( equipmentId);
		EquipmentManager.equipManager.StoreLoot( this);	
		looted = true;
		
		sprite.SortingOrder = inventoryLayer;
	}
	
	
	/// <summary>
	/// Rebuilds a saved item. data must be fetched before CheckEquipped runs, because CheckEquipped
	/// switches on data.slotType.
	/// </summary>
	public void LoadEquipment( int id, string _sprite, string _name)
	{
		equipmentId = id;
		spriteName = _sprite;
		gearName = _name;
		
		data = EquipmentManager.equipManager.GetData( equipmentId);
		
		if( sprite == null)
		{
			sprite = this.GetComponent<tk2dSprite>();
		}
		
		if( !string.IsNullOrEmpty( spriteName))
		{
			sprite.SetSprite( spriteName);
		}
		
		sprite.SortingOrder = inventoryLayer;
		
		looted = true;
		
		// The backpack slot is stored under the bare id string. An equipped item has none: it takes
		// an open slot, not slot 0 of another item, until CheckEquipped moves it.
		if( PlayerPrefs.HasKey( equipmentId.ToString()))
			EquipmentManager.equipManager.backpack.StoreLootInBag( this, PlayerPrefs.GetInt( equipmentId.ToString()));
		else
			EquipmentManager.equipManager.backpack.StoreLootInBag( this);
		
		// Runs after the item is placed in the bag, so an item found to be equipped is taken back
		// out of the bag by EquipGear.
		CheckEquipped();
	}
	
	/// <summary>
	/// Each slot type has its own PlayerPrefs key holding the id of the equipped item, read with a
	/// default of 0. A match re-equips the item onto the manager's slot transform with save left
	/// false, since the saved state already records it.
	/// </summary>
	void CheckEquipped()
	{
		switch( data.slotType)
		{
		case EquipmentManager.EquipmentSlots.boots:
			if( PlayerPrefs.GetInt("equippedBoots", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.bootSlot);
			break;
		case EquipmentManager.EquipmentSlots.bracers:
			if( PlayerPrefs.GetInt("equippedBracer", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.bracerSlot);
			break;
		case EquipmentManager.EquipmentSlots.Chest:
			if( PlayerPrefs.GetInt("equippedChest", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.chestSlot);
			break;
		case EquipmentManager.EquipmentSlots.helm:
			if( PlayerPrefs.GetInt("equippedHelm", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.helmSlot);
			break;
		case EquipmentManager.EquipmentSlots.offhand:
			if( PlayerPrefs.GetInt("equippedOffHand", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.offhandSlot);
			break;
		case EquipmentManager.EquipmentSlots.ring:
			if( PlayerPrefs.GetInt("equippedRing", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.ringSlot);
			break;
		case EquipmentManager.EquipmentSlots.shoulders:
			if( PlayerPrefs.GetInt("equippedShoulder", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.shoulderSlot);
			break;
		case EquipmentManager.EquipmentSlots.trinket:
			if( PlayerPrefs.GetInt("equippedTrinket", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.trinketSlot);
			break;
		case EquipmentManager.EquipmentSlots.weapon:
			if( PlayerPrefs.GetInt("equippedWeapon", 0 ) == equipmentId)
				EquipGear( EquipmentManager.equipManager.weaponSlot);
			break;	
		}
	}
	
	/// <summary>
	/// The conversion value is read before the record is removed. The item then leaves the bag, its
	/// dust is credited, and its record is deleted. Destroy only takes effect at the end of the
	/// frame, so TouchUp keeps running after this call.
	/// </summary>
	public void DestroyGear()
	{
		int convertValue = data.ConversionValue();
		
		if( null != destroySound )
		{
			SoundManager.PlayAudioClip( destroySound, this.transform.position);
		}
		
		EquipmentManager.equipManager.backpack.RemoveLootFromSlot( this);
		
		ArcaneDustManager.Instance.AddArcane( convertValue);
		EquipmentManager.equipManager.RemoveDataEntry( equipmentId);
		
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// Only looted items react. Tapping toggles the tooltip and drops the icon back from its lifted
	/// sorting order to its resting one.
	/// </summary>
	public void Tapped()
	{
		if( looted)
		{
			EquipmentManager.equipManager.ToggleTooltip( equipmentId);
			if( !equipped)
			{ 
				sprite.SortingOrder = inventoryLayer;
			}
			else
			{
				sprite.SortingOrder = equippedLayer;
			}
		} 
	}
	
	float timeTilPickup;
	bool fingerDown;
	bool pickedUp;
	
	/// <summary>
	/// Sorting order for an item resting in the backpack.
	/// </summary>
	public int inventoryLayer;
	
	bool toggledAlphas;
	
	/// <summary>
	/// Starts the hold: the icon is raised and the countdown that Update checks is reset.
	/// </summary>
	public void TouchDown()
	{
		if( looted)
		{
			sprite.SortingOrder = pickedupLayer;
			timeTilPickup = holdPickupDelay;
			fingerDown = true;
		}
	}
	
	/// <summary>
	/// Snaps the item to the slot's origin, removes it from the bag and turns its collider back on,
	/// since dragging turns it off. The manager then records the item; save is true only for
	/// drag-and-drop equips.
	/// </summary>
	public void EquipGear( Transform slot, bool save = false)
	{
		sprite.SortingOrder = equippedLayer;
		equipped = true;
		this.transform.parent = slot;
		this.transform.localPosition = Vector3.zero;
		
		EquipmentManager.equipManager.backpack.RemoveLootFromSlot( this);
		collider.enabled = true;
		
		EquipmentManager.equipManager.EquipGear( this, equipmentId, save);
	}
	/// <summary>
	/// Puts the item back into the bag using the bag's default placement before the manager clears
	/// the equipped slot.
	/// </summary>
	public void UnequipGear()
	{
		equipped = false;
		EquipmentManager.equipManager.backpack.StoreLootInBag( this);
		EquipmentManager.equipManager.UnequipGear( this);
		sprite.SortingOrder = inventoryLayer;
	}
	
	/// <summary>
	/// Acts only after a completed hold; a short tap just clears fingerDown, because pickedUp is
	/// never set.
	/// </summary>
	public void TouchUp()
	{
		if( looted)
		{
			fingerDown = false;
			if( pickedUp)
			{
				// Other gear colliders are turned off so the ray reaches slots, attachments and
				// the anvil instead of items; they are all turned back on at the end.
				EquipmentManager.equipManager.backpack.ToggleGearColliders(false);
				EquipmentManager.equipManager.ToggleEquippedColliders( false);
				
				sprite.SortingOrder = 10;
					
				// The first collider hit under the pointer decides the action by its name. An
				// attachment name counts only when it matches the item's own slot type, so
				// dropping on a wrong slot does nothing.
				Ray ray = EquipmentManager.equipManager.backpack.guiCam.ScreenPointToRay( Input.mousePosition);
				RaycastHit hit;
				// Whether this drop equipped the item; this.equipped holds its state before the
				// drop.
				bool equippedByDrop = false;
				if( Physics.Raycast( ray, out hit))
				{
					if( hit.collider.name.Equals("Anvil"))
					{
						if( this.equipped)
						{
							UnequipGear();
						}
						// The object is only queued for destruction, so the rest of this method
						// still runs on it this frame.
						DestroyGear();
					}
					
					
					if( hit.collider.name.Equals ("Attachment_Body") && data.slotType == EquipmentManager.EquipmentSlots.Chest)
					{
						EquipGear (hit.collider.transform, true);
						equippedByDrop = true;
					}
					if( hit.collider.name.Equals("Attachment_Boots") && data.slotType == EquipmentManager.EquipmentSlots.boots)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals ("Attachment_Bracers")&& data.slotType == EquipmentManager.EquipmentSlots.bracers)
					{
						EquipGear ( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals ("Attachment_Head") && data.slotType == EquipmentManager.EquipmentSlots.helm)
					{
						EquipGear ( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals("Attachment_OffHand") && data.slotType == EquipmentManager.EquipmentSlots.offhand)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals("Attachment_Ring") && data.slotType == EquipmentManager.EquipmentSlots.ring)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals("Attachment_Shoulder") && data.slotType == EquipmentManager.EquipmentSlots.shoulders)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					if( hit.collider.name.Equals("Attachment_Trinket") && data.slotType == EquipmentManager.EquipmentSlots.trinket)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					if( hit.collider.name.Equals("Attachment_Weapon") && data.slotType == EquipmentManager.EquipmentSlots.weapon)
					{
						EquipGear( hit.collider.transform, true);
						equippedByDrop = true;
					}
					
					
					// Dropping on a backpack slot unequips the item if needed and then moves it. With the
					// bag full an equipped item stays equipped.
					if( hit.collider.name.Equals("Slot"))
					{
						if( this.equipped && EquipmentManager.equipManager.backpack.OpenSlotAvailable())
						{
							this.equipped = false;
							UnequipGear();
						}
						EquipmentManager.equipManager.backpack.ChangeSlot( this, hit.collider.transform);
					}
				}
				
				// Items not equipped by this drop snap to the origin of their parent. That is the
				// old slot, the new slot after ChangeSlot, or the equipment slot they already
				// held.
				if( !equippedByDrop)
				{
					collider.enabled = true;
					this.transform.localPosition = Vector3.zero;
				}
				
				pickedUp = false;
				
				if( !this.equipped)
				{
					sprite.SortingOrder = inventoryLayer;
				}
				else
				{
					sprite.SortingOrder = equippedLayer;
				}
				
				EquipmentManager.equipManager.ResetSlotColors();
				EquipmentManager.equipManager.backpack.ToggleGearColliders( true);
				EquipmentManager.equipManager.ToggleEquippedColliders( true);
			}
		}
	}
	
	/// <summary>
	/// Called every frame during a drag. The collider is turned off so the drop raycast sees what
	/// lies beneath, and z is set to 0 to keep the icon on the GUI plane.
	/// </summary>
	void UpdateIconPos()
	{
		EquipmentManager.equipManager.ToggleSlotColor( this);
		
		if( collider.enabled)
		{
			collider.enabled = false;
		}
		Vector3 iconPos = EquipmentManager.equipManager.backpack.guiCam.ScreenToWorldPoint( Input.mousePosition);
		iconPos.z = 0;
		this.transform.position = iconPos;
		sprite.SortingOrder = 200;
	}
	
	/// <summary>
	/// While a finger is down, the hold timer counts down. Once it reaches zero, pickedUp is set
	/// and the icon follows the pointer each frame until TouchUp clears fingerDown.
	/// </summary>
	void Update()
	{
		if( fingerDown)
		{
			timeTilPickup -= Time.deltaTime;
			
			if( timeTilPickup <= 0)
			{
				pickedUp = true;
				UpdateIconPos();
			}
		}
	}
}
