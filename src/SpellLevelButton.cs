/*
 * Drives one spell-book entry. Rank, charges and scroll price are read from PlayerPrefs under keys
 * built from spellName plus "Level", "Charges" or "Price". OnEnable and Update show the rank, the
 * lock state and whether the player can afford a scroll. A press held for touchLength seconds
 * makes the icon follow the pointer. On release, a raycast picks the slot that gets the spell.
 * TapForData fills the stat panels for the current level and the next.
 */
using UnityEngine;

public class SpellLevelButton : MonoBehaviour
{
    public Camera bookCam;
	public Camera mainGuiCam;
	public 	bool 		isUtility; //!< Set to true if this is a utility spell	
	public  string      		spellName;
	public	PlayerProjectile.SpellElement	element;
	public  int         		defaultLevel;
	public  GameObject  		lockIcon;
	public  GameObject  		notEnoughArcane;
	public	bool				locked;
	public  UILabel    			rankLevel;
	public  UILabel    			scrollCount;
	public  GameObject 			rankUp;
	
	private MagicManager		magicManager;
	private int					charges;
	
	public UILabel		scrollPriceLabel;
	public int			lockLevel = -1;
	public  int			maxRank = 5;
	public  int			maxScrollAmount = 5;
	public 	int			scrollPrice = 100;
	
	/// <summary>
	/// Replaced in Start by the icon's own depth, and restored in TouchUp after GrabIcon raises the
	/// icon to 200.
	/// </summary>
	private 	int			defaultDepth = 40;
	
	private int spellLevel;
	
	public GameManager gameManager;	
	// Dragging information.
	public UISprite spellIcon;
	/// <summary>
	/// Seconds a press must be held before the icon starts to follow the pointer.
	/// </summary>
	public float touchLength = 0.5f;
	private float touchTime;
	private bool touchDown = false;
	private Vector3 defaultIconPosition;
	
	public UILabel spellDescription;
	public UILabel manaLabel;
	public UILabel damage;
	public UILabel elementalDamage;
	public UILabel cooldownLabel;
	public UILabel nextLevelMana;
	public UILabel nextLevelDamage;
	public UILabel nextLevelElemental;	
	public UILabel nextLevelCooldownLabel;
	public UILabel lockedInfo;
	public TweenAlpha lockInfoAlpha;
	public TweenAlpha dataInfoAlpha;
	public GameObject purchaseUtilityLabel;
	void Start ()
	{
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if (spellIcon)
		{
            // Saves the icon's resting position so TouchUp can put it back after a drag.
            defaultIconPosition = spellIcon.transform.position;
            defaultDepth = spellIcon.depth;
        }
		
		magicManager = GameObject.Find("MagicManager").GetComponent<MagicManager>();
        spellLevel = PlayerPrefs.GetInt(spellName + "Level", defaultLevel);
	}
	
	public void RankUp()
	{		
		// The shown rank is not changed here; Update reads the level key again on the next frame
		// and picks up the new value.
		GameManager.GetInstance().SpellRankUp(spellName, defaultLevel);
	}
	
	void OnEnable()
	{
        // Runs first, so locked reflects the player's current level before the rank-up button is
        // shown.
        GetLockLevel();
		spellLevel = PlayerPrefs.GetInt(spellName + "Level", defaultLevel);
        // Writes the value back so the key exists and holds the default from then on.
        PlayerPrefs.SetInt(spellName + "Level", spellLevel);
		rankLevel.text = spellLevel.ToString();		
		
		if (gameManager.Player.UnspentSkill > 0 && !locked)
		{
			rankUp.SetActive(true);				
	 	}
	   
		if (isUtility)
		{			
			// The fallback is the current field value, which is 0 on first use.
			charges = PlayerPrefs.GetInt(spellName + "Charges", charges);
            PlayerPrefs.SetInt(spellName + "Charges", charges);
			scrollPrice = PlayerPrefs.GetInt(spellName + "Price", scrollPrice);
			scrollPriceLabel.text = scrollPrice.ToString();
			
			if (scrollCount != null)
			{
				scrollCount.text = charges.ToString();
			}
			
			if(notEnoughArcane != null)
			{
				// A missing "arcaneDust" key reads as 0. For example, a price of 100 against 80
				// dust shows the warning, and against 100 dust hides it.
				if(scrollPrice > PlayerPrefs.GetInt("arcaneDust"))
				{
					notEnoughArcane.SetActive(true);
				}
				else if(scrollPrice <= PlayerPrefs.GetInt("arcaneDust"))
				{
					notEnoughArcane.SetActive(false);
				}
			}
		}		
	}
	
    void Update()
	{
        // Read again every frame, so rank changes made elsewhere show at once.
        spellLevel = PlayerPrefs.GetInt(spellName + "Level", defaultLevel);
        rankLevel.text = spellLevel.ToString();
        PlayerPrefs.SetInt(spellName + "Level", spellLevel);
		
		if (isUtility)
		{			
			charges = PlayerPrefs.GetInt(spellName + "Charges", charges);
			
			if (scrollCount != null)
			{
				scrollCount.text = charges.ToString();
			}
			
			// At maxScrollAmount charges (5 by default) the purchase label is hidden and the count
			// shows "Max" in red. The affordability block below still runs afterward and sets
			// notEnoughArcane by price alone.
			if (charges == maxScrollAmount)
			{
				purchaseUtilityLabel.SetActive(false);
				scrollCount.text = "Max";
				scrollCount.color = Color.red;
				notEnoughArcane.SetActive(false);
			}
			else
			{
				purchaseUtilityLabel.SetActive(true);
			}
			
			if(notEnoughArcane != null)
			{
				if(scrollPrice > PlayerPrefs.GetInt("arcaneDust"))
				{
					notEnoughArcane.SetActive(true);
				}
				else if(scrollPrice <= PlayerPrefs.GetInt("arcaneDust"))
				{
					notEnoughArcane.SetActive(false);
				}
			}
		}		
		
		if (gameManager.Player.UnspentSkill == 0)
		{
			rankUp.SetActive(false);
		}
		
		// Any rank at or above maxRank shows "Max" in red and hides rank-up. The check below turns
		// the label white again whenever the rank is lower.
		if (spellLevel >= maxRank)
		{
			rankUp.SetActive(false);
			rankLevel.text = "Max";	
			rankLevel.color = Color.red;
		}		
      
	  if(spellLevel < maxRank)
	  {
		rankLevel.color = Color.white;  
	  }
	  
		// Once the hold timer reaches zero, GrabIcon runs every frame until release, so the icon
		// keeps following the pointer.
		if (touchDown && !locked)
		{
			touchTime -= Time.deltaTime;
			
			if (touchTime <= 0)
			{
				GrabIcon();
			}
		}
	}
	
	void GrabIcon()
	{
		// Maps the pointer through the book camera into world space. The z is flattened, and depth
		// 200 draws the icon above the other widgets.
		Vector3 mouse = bookCam.ScreenToWorldPoint(Input.mousePosition);
        mouse.z = 0f;
        spellIcon.transform.position = mouse;
        spellIcon.depth = 200;
	}
	
	public void TouchDown()
	{
        // A drag starts only for a learned spell (level above 0). Utility spells also need at
        // least one charge, and a missing charge key reads as 0.
        if (!isUtility && PlayerPrefs.GetInt(spellName + "Level", defaultLevel) > 0)
		{
			touchTime = touchLength;
			touchDown = true;			
		}
		else if(isUtility && PlayerPrefs.GetInt(spellName+"Level", defaultLevel) > 0 && PlayerPrefs.GetInt(spellName +"Charges") > 0)
		{
            touchTime = touchLength;
            touchDown = true;
        }
	}
	
	public void TouchUp()
	{
		if(touchDown)
		{
			// The name of the collider's object picks the target. Normal spells go to slots 0, 1
			// or 2 through MagicManager. Utility spells send AssignSpell to the hit object itself,
			// and RequireReceiver logs an error if nothing there handles it.
			Ray ray = mainGuiCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit))
			{
				if (hit.collider.transform.name.Equals ("Primary Spell") && !isUtility)
				{
					magicManager.AssignSpellToSlot(0, spellName);
				}
				
				if (hit.collider.transform.name.Equals ("Secondary Spell") && !isUtility)
				{
					magicManager.AssignSpellToSlot(1, spellName);
				}
				
				if (hit.collider.transform.name.Equals ("Tertiary Spell") && !isUtility)
				{
					magicManager.AssignSpellToSlot(2, spellName);
				}
				
				if (hit.collider.transform.name.Equals ("Utility Spell_1") && isUtility)
				{					
					hit.collider.gameObject.SendMessage("AssignSpell", spellName, SendMessageOptions.RequireReceiver);
				}
				
				if (hit.collider.transform.name.Equals ("Utility Spell_2") && isUtility)
				{
					hit.collider.gameObject.SendMessage("AssignSpell", spellName, SendMessageOptions.RequireReceiver);
				}
			}
							
			// The drag state and the icon reset whether or not the ray hit a slot.
			touchDown = false;
			
			spellIcon.transform.position = defaultIconPosition;
			spellIcon.depth = defaultDepth;
		}
	}
	
	/// <summary>
	/// Only non-utility spells respond. A locked spell toggles the lock panel with its unlock
	/// level; an unlocked one toggles the data panel and fills it.
	/// </summary>
	public void TapForData()
	{
		if(!isUtility)
		{
			spellLevel = PlayerPrefs.GetInt(spellName + "Level", defaultLevel);
			if(!locked)
			{
				dataInfoAlpha.Toggle();
				// Gets the data for the current level with false as the last argument. The
				// next-level lookup below uses level plus one with true.
				SpellData spellData = SpellDatabase.instance.GetData(spellName, PlayerPrefs.GetInt(spellName + "Level", defaultLevel), element, false);
				
				float modifier = 0.0f;
				
				switch(element)
				{
				    case PlayerProjectile.SpellElement.Fire:
				    {
						modifier = PCManager.GetInstance().fireModifier;
						break;
					}
				    case PlayerProjectile.SpellElement.Ice:
				    {
						modifier = PCManager.GetInstance().iceModifier;
						break;
					}
				    case PlayerProjectile.SpellElement.Lightning:
				    {
						modifier = PCManager.GetInstance().lightningModifier;
						break;
					}
				    case PlayerProjectile.SpellElement.Poison:
				    {
						modifier = PCManager.GetInstance().poisonModifier;
						break;
					}
				}
				
				float spellPowerModifier = PCManager.GetInstance().damageModifier;
				
				if(spellData != null)
				{
					manaLabel.text = "Mana Cost: " + spellData.ManaCost;
		        	damage.text = "Inflicts " + spellData.MinSpellDamage + " - " + spellData.MaxSpellDamage + " Physical Damage";
		        	elementalDamage.text = "Inflicts " + spellData.MinElemDamage + " - " + spellData.MaxElemDamage + " Element Damage";		
		        	cooldownLabel.text = "Spell Cooldown: " + spellData.CoolDown.ToString();
					
					if(spellDescription != null)
					{
						spellDescription.text = spellData.FlavorText.ToString();
					}
				}		
		
				// A null result for the next level is shown as "Max Rank Reached".
				spellData = SpellDatabase.instance.GetData(spellName, PlayerPrefs.GetInt(spellName + "Level", defaultLevel) + 1, element, true);
				
				if(spellData != null)
				{
		        	nextLevelMana.text = "Mana Cost: " + spellData.ManaCost;
		        	nextLevelDamage.text = "Inflicts " + spellData.MinSpellDamage + " - " + spellData.MaxSpellDamage + " Physical Damage";
		        	nextLevelElemental.text = "Inflicts " + spellData.MinElemDamage + " - " + spellData.MaxElemDamage + " Element Damage";		
		        	nextLevelCooldownLabel.text = "Spell Cooldown: " + spellData.CoolDown.ToString();
					
					if(spellDescription != null)
					{
						// When next-level data exists, its flavour text replaces the description
						// set above.
						spellDescription.text = spellData.FlavorText.ToString();
					}
				}
				else
				{
					nextLevelMana.text = string.Empty;
			    	nextLevelDamage.text = "Max Rank Reached";
			    	nextLevelElemental.text = string.Empty;
				}
			}
			else
			{
				if(lockedInfo)
				{
					lockInfoAlpha.Toggle();
					lockedInfo.text = "Unlock at level " + lockLevel.ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// A lockLevel of -1 means it has not been looked up yet. It is fetched once, from
	/// SpellDatabase for normal spells or UtilitySpell for utility ones. The spell unlocks when the
	/// player's level is at least lockLevel; for example, lockLevel 4 and player level 5 unlock it
	/// and hide the lock icon. Nothing here ever locks a spell again.
	/// </summary>
	public void GetLockLevel()
	{
		if(!isUtility)
		{
			if(locked)
			{
				if(lockLevel == -1)
				{
					lockLevel = SpellDatabase.instance.GetUnlockLevel(spellName);
				}
				if(GameManager.GetInstance().Player.Level >= lockLevel)
				{
					locked = false;
					lockIcon.SetActive(false);
					
					if (gameManager.Player.UnspentSkill > 0)
					{
						rankUp.SetActive(true);				
	 				}
				}
			}	
		}
		else if(locked)
		{
			if(lockLevel == -1)
			{
				lockLevel = UtilitySpell.instance.GetLevelForUnlock(spellName);
			}
			if(GameManager.GetInstance().Player.Level >= lockLevel)
			{
				locked = false;
				lockIcon.SetActive(false);
			}
		}
	}
}
