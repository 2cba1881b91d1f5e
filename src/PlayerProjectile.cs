using UnityEngine;

/// <summary>
/// Player projectile controller.
/// </summary>
public class PlayerProjectile : MonoBehaviour 
{
	/// <summary>
	/// The name of the spell.
	/// </summary>
	public string spellName = "Fireball";

	/// <summary>
	/// A graphical prefab of a target shown on spells that are thrown and not fired.
	/// </summary>
	public GameObject targetSprite = null;
	
	/// <summary>
	/// The name of the icon attached with the spell effect.
    /// Currently using graphics instead.
	/// </summary>
	public string iconName = string.Empty;
	
	/// <summary>
	/// The sound to play when first cast.
	/// </summary>
	public AudioClip sfxOnSpawn = null;
	
	/// <summary>
	/// The sound to play continuously during the entire spell.
	/// </summary>
	public AudioClip sfxLoopOnActive = null;
	
	/// <summary>
	/// The sound to play when the spell hits an enemy.
	/// </summary>
	public AudioClip impactSound = null;
	/// <summary>
	/// Alternate impact sound. When set, each impact picks between this and impactSound with equal
	/// odds.
	/// </summary>
	public AudioClip impactSound_alt = null;
	/// <summary>
	/// Played on every enemy hit by either spell type, in addition to the impact sound.
	/// </summary>
	public AudioClip damageSoundOnBeam = null;

	/// <summary>
	/// The prefab of an particle effect to use as an explosion for this spell.
	/// </summary>
	public GameObject prefabExplosion = null; 

	/// <summary>
	/// The prefab of a particle trail to move behind this spell.
	/// </summary>
	public GameObject prefabGeomTrail = null;
	
	/// <summary>
	/// The prefab of a spark effects to use when this spell hits a target.
	/// </summary>
	public GameObject prefabFxSpark = null;
	
	/// <summary>
	/// Fetched only during tick damage, where leech is applied to it.
	/// </summary>
	private PCManager pc = null;
	
	/// <summary>
	/// How many enemies a spell kills when piercing.
	/// </summary>
	private int multiKills = 0;

	/// <summary>
	/// Picks which elemental modifier SetModifiers copies into elementalModifier.
	/// </summary>
	public SpellElement spellElement;
	public SpellFireType spellType;
	
	/// <summary>
	/// The initial velocity of a moving spell.
	/// </summary>
	public float startVelocity = 1.0f;
	
	/// <summary>
	/// The maximum velocity the spell will accelerate to.
	/// </summary>
	public float maxVelocity = 10.0f;
	
	/// <summary>
	/// How fast the spell will accelerate.
	/// </summary>
	public float acceleration = 1.0f;
	
	/// <summary>
	/// The amount of damage a spell deals.
	/// </summary>
	public int damage = 1;
	
	/// <summary>
	/// How much elemental damage this spell deals.
	/// </summary>
	public float elementalDamage = 0;
	
	/// <summary>
	/// The amount of time a spell with a lingering effect lasts for.
	/// </summary>
	public float aoeDuration = 0;
	
	/// <summary>
	/// The reduction in movement while under a spell's area of effect.
	/// </summary>
	public float slowEffect = 0.25f;

	/// <summary>
	/// Duration for the spell's slow effect.
	/// </summary>
	public float slowDuration = 1.0f;
	
	/// <summary>
	/// The size of a spell's area of effect.
	/// </summary>
	public float areaOfEffectSize = 2;

	/// <summary>
	/// The interval between ticks of damage of spell on normal mobs/bosses.
	/// </summary>
	public float tickBetweenDamage = 0.1f;
	
	/// <summary>
	/// The damage per second of a spells lingering effect.
	/// </summary>
	public float aoeDPS = 0.1f;
	
	/// <summary>
	/// The reduction in movement when walking inside a spell's lingering effect.
	/// </summary>
	public float speedDecreaseWalkingInAoe = 0.1f;
	
	/// <summary>
	/// The cooldown time of the spell.
	/// </summary>
	public float cooldownTime = 1;

	/// <summary>
	/// The delay before the trail is destroyed after the spell despawns.
	/// </summary>
	public float geomTrailDestroyTime = 1;
	
	/// <summary>
	/// Holds the inspector cooldown from Start, before SetModifiers replaces cooldownTime with the
	/// database value.
	/// </summary>
	private float _cooldownTime;

    /// <summary>
    /// Added once per OnTriggerStay call, so the amount gained scales with how many physics steps
    /// the enemy stays inside, not with seconds.
    /// </summary>
    private float lifeLeechAmount = 0.25f;
    private float manaLeechAmount = 0.5f;
    public float manaCost = 10;
    /// <summary>
    /// Lifetime passed to the pool for sparks and for explosions that leave no residual damage.
    /// </summary>
    public float _defaultTimeout = 3f;
	
	/// <summary>
	/// Determines whether a spell will consider ignores npc collision or not.
	/// </summary>
	public bool ignoreNPCs = false;
	
	/// <summary>
	/// Determines whether a spell will pierce through enemies or not.
	/// </summary>
	public bool piercing = false;
	
	/// <summary>
	/// Determines whether a spell has persistent damage or not.
	/// </summary>
	public bool constant = false;
	
	/// <summary>
	/// Determines whether a spell is in demo mode or not.
	/// </summary>
	public bool towerDefense = false;
	
	/// <summary>
	/// Determines whether a spell drains life or not.
	/// </summary>
	public bool lifeLeech = false;
	
	/// <summary>
	/// Determines whether a spell drains mana or not.
	/// </summary>
	public bool manaLeech = false;
	
	/// <summary>
	/// Set once the spell has exploded, so Update stops moving it and a non-piercing spell hits no
	/// further enemy while the delayed despawn is pending.
	/// </summary>
	private bool _inactive = false;
	
	/// <summary>
	/// Squared so residual-zone range checks can compare squared distances without a square root.
	/// </summary>
	private float _aoeSquared = 0;
	private Vector3 _targetPos;
	private float _velocity;
	private Vectrosity.VectorLine _path;
	private float _pathDist;
	private GameObject _loopingSFX = null;

	private GameObject _geomTrail = null;
	
	private Transform tr_this;
	private Transform tr_targetLocation;

	/// <summary>
	/// Each charge adds aoeRangePerSecond to the residual zone's squared range and
	/// damageMultiplierPerSecond to hit damage. Set by PCManager when fired; cleared after every
	/// trigger contact.
	/// </summary>
	private int chargeIntervals = 0;
	
	float fireModifier = 0.0f;
	float iceModifier = 0.0f;
	float lightningModifier = 0.0f;
	float poisonModifier = 0.0f;
	float spellSpeedModifier = 0.0f;
	float slowEffectModifier = 0.0f;
	float aoeRangeModifier = 0.0f;
	float residualSlowDurationModifier = 0.0f;
	float damageModifier = 0.0f;
	float elementalModifier = 0.0f;
	public float manaPerSecondCharging = 2.5f;
	public float aoeRangePerSecond = 2;
	public float damageMultiplierPerSecond = 0.1f;
	public float chargeInterval = 1.5f;

	public int maxChargeIntervals = 10;

    public ConditionSprite.Conditions conditionApplied;
    public float conditionDuration = 3.0f;

    public AudioClip persitentEffectClip;

    public enum SpellElement
    {
		Fire = 0,
		Ice = 1,
		Lightning = 2,
		Poison = 3,
		None = 4

    }

	public enum SpellFireType
    {
		Tap = 0,
		Hold = 1
    }

    /// <summary>
    /// Nothing shown assigns this, so GetInstance returns whatever other code stores here, or null.
    /// </summary>
    private static PlayerProjectile _instance = null;

	public static PlayerProjectile GetInstance()
	{
		return _instance;
	}
	
	public void UpdateChargeIntervals(int charges)
    {
        chargeIntervals = charges;
    }

	public void ResetCharge()
    {
        chargeIntervals = 0;
    }

    // Use this for initialization
    void Start() 
	{
		_cooldownTime = cooldownTime; // creation cooldown time
    }

	/// <summary>
	/// elementalModifier is left alone here; SetModifiers sets it again straight after from the
	/// element switch.
	/// </summary>
	void ResetModifiers()
    {
        fireModifier = 0;
        iceModifier = 0;
        lightningModifier = 0;
        poisonModifier = 0;
        spellSpeedModifier = 0;
        slowEffectModifier = 0;
        aoeRangeModifier = 0;
        residualSlowDurationModifier = 0;
        damageModifier = 0;
    }

	/// <summary>
	/// Modifiers are fractions added to 1, so 0.5 means +50%. The slow modifier is a percentage,
	/// as PCManager caps it at 100; see OnTriggerEnter.
	/// </summary>
	public void SetModifiers(float fireMod, float iceMod, float lightningMod, float poisonMod, float speedMod, float slowMod, float aoeMod, float residualSlowMod, float damageMod)
    {
        ResetModifiers();
		fireModifier = fireMod;
		iceModifier = iceMod;
		lightningModifier = lightningMod;
		poisonModifier = poisonMod;
		spellSpeedModifier = speedMod;
		slowEffectModifier = slowMod;
		aoeRangeModifier = aoeMod;
		residualSlowDurationModifier = residualSlowMod;
		damageModifier = damageMod;

        switch (spellElement)
        {
            case SpellElement.Fire:
                elementalModifier = fireModifier;
                break;
            case SpellElement.Ice:
                elementalModifier = iceModifier;
                break;
            case SpellElement.Lightning:
                elementalModifier = lightningModifier;
                break;
            case SpellElement.Poison:
                elementalModifier = poisonModifier;
                break;
        }

        // A spell with no saved level is read as level 1.
        int spellLevel = PlayerPrefs.GetInt(spellName + "Level", 1);
        SpellData data = SpellDatabase.instance.GetData(spellName, spellLevel, spellElement, false);
        // Random.Range on ints excludes the upper bound, hence +1 so the maximum can be rolled.
        // Damage is rolled once here, not per hit.
        damage = Random.Range(data.MinSpellDamage, data.MaxSpellDamage + 1);
        elementalDamage = Random.Range(data.MinElemDamage, data.MaxElemDamage + 1);
        manaCost = data.ManaCost;
        aoeDPS = data.AoeDps;
        // Overwrites the inspector cooldown; _cooldownTime still holds the value captured in
        // Start.
        cooldownTime = data.CoolDown;
	}

	/// <summary>
	/// Runs on each reuse from the pool, so per-flight state is reset here, not in Start.
	/// </summary>
	void OnEnable()
	{
		if (tr_this == null) 
		{
			tr_this = transform;
		}
		_inactive = false;
		// Uses the size at enable time; changing areaOfEffectSize later has no effect until the
		// next enable.
		_aoeSquared = (areaOfEffectSize * areaOfEffectSize);
		_velocity = startVelocity;
	}

	void OnDisable()
	{
        if (null != _loopingSFX)
        {
            SoundManager.GetInstance().ReturnToPool(_loopingSFX);
        }
    }

	public void SetTarget (Vector3 pos) 
	{
		_targetPos = pos;
		transform.LookAt(_targetPos);
	}

	// Update is called once per frame
	void Update () 
	{
		if (GameManager.GetInstance ().paused) return;

		// don't update
		if (_inactive) 
		{
			return;
		}	
		if (towerDefense == false) 
		{
			// Speed cap is maxVelocity scaled by the speed modifier. For example, 10 with +0.2
			// gives 12.
			if (_velocity < (maxVelocity*(1f + spellSpeedModifier))) 
			{ // i.e. it's not as fast as you want it to be
				//this will accelerate it
				_velocity += (acceleration * Time.deltaTime);
				if (_velocity > (maxVelocity*(1f + spellSpeedModifier))) // if its faster than max
				{
					// Clamp so one large frame step cannot overshoot the cap.
					_velocity = (maxVelocity*(1f + spellSpeedModifier));
				}
			}
			
			// MoveTowards never passes the target, so the distance reaches exactly 0 and the
			// equality test below fires.
			tr_this.position = Vector3.MoveTowards (tr_this.position, _targetPos, _velocity * Time.deltaTime); // move
			
			if (null != targetSprite) 
			{
				targetSprite.transform.position = _targetPos;
			}

			float dist = Vector3.Distance(tr_this.position, _targetPos);

			// Also explodes once the spell leaves the play field, so a stray spell cannot fly
			// forever.
			if (dist == 0 || !GameManager.GetInstance().playFieldExtents.bounds.Contains(transform.position))
            {
                Explode(null);
            }
		}

		else 
		{
			// Demo mode skips flight and explodes at once at a fixed point.
			tr_this.position = new Vector3(-3 , 3, 2.5f);
			
			Explode(null);
		}
		
	}

	/// <summary>
	/// The despawn action of the object.
	/// </summary>
	void OnDespawn()
    {
        // Case labels must match spellName exactly, including case, or no unlock runs.
        // PlayerPrefs.HasKey makes each reward fire only once; the stored value is never read.
        switch (spellName)
		{
			case "Obelisk":
				// OutOfThisWorld 
				if (SpellStatTracker.obeliskKills >= 100 && !PlayerPrefs.HasKey ("SpaceOdyssey")) 
				{
					PlayerPrefs.SetInt("SpaceOdyssey", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "500 XP";
					PCManager.GetInstance().AddXP(500);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.OutOfThisWorld();
				}
				
				// ArcaneMage04_Unlocked 
				if (SpellStatTracker.obeliskKills >= 1 && !PlayerPrefs.HasKey ("ArcaneMage4")) 
				{
					PlayerPrefs.SetInt ("ArcaneMage4", 0);
				}
				
				break;
			case "BlackHole":
				// ParallelUniverse 
				if (SpellStatTracker.blackHoleKills >= 100 && !PlayerPrefs.HasKey ("ParallelUniverse")) 
				{
					PlayerPrefs.SetInt ("ParallelUniverse", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "500 XP";
					PCManager.GetInstance().AddXP(500);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.ParallelUniverse();
				}

				// ArcaneMage05_Unlocked 
				if (SpellStatTracker.blackHoleKills >= 1 && !PlayerPrefs.HasKey ("ArcaneMage5")) 
				{
					PlayerPrefs.SetInt ("ArcaneMage5", 0);
				}
				
				break;
			case "FireBall":
				// FireMage2_Unlocked 
				if (SpellStatTracker.fireBallKills >= 1 && !PlayerPrefs.HasKey ("FireMage2")) 
				{
					PlayerPrefs.SetInt ("FireMage2", 0);
				}
				break;

			case "FireSlash":
				// FireMage1_Unlocked 
				if (SpellStatTracker.fireSlashKills >= 1 && !PlayerPrefs.HasKey ("FireMage1")) 
				{
					PlayerPrefs.SetInt ("FireMage1", 0);
				}

				// CatchingFire
				if (SpellStatTracker.fireSlashKills >= 5 && !PlayerPrefs.HasKey ("CatchingFire")) 
				{
					PlayerPrefs.SetInt("CatchingFire", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "15 XP";
					PCManager.GetInstance().AddXP(15);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.CatchingFire();
				}
				break;

			case "LavaBeam":
				// FireMage3_Unlocked 
				if (SpellStatTracker.lavaBeamKills >= 1 && !PlayerPrefs.HasKey ("FireMage3")) 
				{
					PlayerPrefs.SetInt ("FireMage3", 0);
				}
				break;

			case "Meteor":
				// FireMage4_Unlocked 
				if (SpellStatTracker.meteorKills >= 1 && !PlayerPrefs.HasKey ("FireMage4")) 
				{
					PlayerPrefs.SetInt ("FireMage4", 0);
				}
				break;

			case "Hydra":
				// FireMage5_Unlocked 
				if (SpellStatTracker.hydraKills >= 1 && !PlayerPrefs.HasKey ("FireMage5")) 
				{
					PlayerPrefs.SetInt ("FireMage5", 0);
				}
				break;

			case "ColdSnap":
				// FrostMage1_Unlocked 
				if (SpellStatTracker.coldSnapKills >= 1 && !PlayerPrefs.HasKey ("FrostMage1")) 
				{
					PlayerPrefs.SetInt ("FrostMage1", 0);
				}
					
				// WinterIsComing
				if (SpellStatTracker.coldSnapKills >= 5 && !PlayerPrefs.HasKey ("WinterIsComing")) 
				{
					PlayerPrefs.SetInt("WinterIsComing", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "15 XP";
					PCManager.GetInstance().AddXP(15);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.WinterIsComing();
				}
				break;

			case "FrostBlast":
				// FrostMage2_Unlocked 
				if (SpellStatTracker.frostBlastKills >= 1 && !PlayerPrefs.HasKey ("FrostMage2")) 
				{
					PlayerPrefs.SetInt ("FrostMage2", 0);
				}
				break;

			case "FrostBeam":
				// FrostMage3_Unlocked 
				if (SpellStatTracker.frostBeamKills >= 1 && !PlayerPrefs.HasKey ("FrostMage3")) 
				{
					PlayerPrefs.SetInt ("FrostMage3", 0);
				}
				break;

			case "Blizzard":
				// FrostMage4_Unlocked 
				if (SpellStatTracker.blizzardKills >= 1 && !PlayerPrefs.HasKey ("FrostMage4")) 
				{
					PlayerPrefs.SetInt ("FrostMage4", 0);
				}
				break;

			case "Zap":
                // ArcaneMage1_Unlocked 
                if (SpellStatTracker.zapKills >= 1 && !PlayerPrefs.HasKey ("ArcaneMage1")) 
				{
					PlayerPrefs.SetInt ("ArcaneMage1", 0);
				}
                
				// Electro 
				if (SpellStatTracker.zapKills >= 5 && !PlayerPrefs.HasKey ("Electro")) 
				{
					PlayerPrefs.SetInt("Electro", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "150 XP";
					PCManager.GetInstance().AddXP(150);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.Electro();
				}
				break;

			case "LightningFlux":
				// ArcaneMage2_Unlocked 
				if (SpellStatTracker.lightningFluxKills >= 1 && !PlayerPrefs.HasKey ("ArcaneMage2")) 
				{
					PlayerPrefs.SetInt ("ArcaneMage2", 0);
				}
				break;

			case "EnergyShield":
				// ArcaneMage3_Unlocked 
				if (SpellStatTracker.energyShieldKills >= 1 && !PlayerPrefs.HasKey ("ArcaneMage3")) 
				{
					PlayerPrefs.SetInt ("ArcaneMage3", 0);
				}

				// Shielded
				if (SpellStatTracker.energyShieldKills >= 15 && !PlayerPrefs.HasKey ("Shielded")) 
				{
					PlayerPrefs.SetInt("Shielded", 0);
					ChallengeManager.Instance.achievementPopup.Toggle();
					ChallengeManager.Instance.rewardText.text = "250 XP";
					PCManager.GetInstance().AddXP(250);
					SoundManager.PlayAudioClip(ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
					MageAchievements.aID.Shielded();
				}
				break;

			case "SpidersSwarm":
				// NecroMancer1_Unlocked 
				if (SpellStatTracker.spiderSwarmKills >= 1 && !PlayerPrefs.HasKey ("NecroMancer1")) 
				{
					PlayerPrefs.SetInt ("NecroMancer1", 0);
				}
				break;

			case "CursedGrasp":
				// NecroMancer2_Unlocked 
				if (SpellStatTracker.cursedGraspKills >= 1 && !PlayerPrefs.HasKey ("NecroMancer2")) 
				{
					PlayerPrefs.SetInt ("NecroMancer2", 0);
				}
				break;

			case "PoisonBarrage":
				// NecroMancer3_Unlocked
				if (SpellStatTracker.poisonBarrageKills >= 1 && !PlayerPrefs.HasKey ("NecroMancer3")) 
				{
					PlayerPrefs.SetInt ("NecroMancer3", 0);
				}
				break;
			default:
				break;
        }

		
		// multiKills counts deaths seen during this flight; it is reported here, then cleared so a
		// pooled reuse starts from 0.
		if (piercing == true) 
		{
			SpellStatTracker.Multikills (spellName, multiKills);

			switch (spellName) 
			{
				case "Zap":
					break;

				case "FireBall":

					if (!PlayerPrefs.HasKey ("DualKillSuccess")) 
					{
						//DualKillSuccess
						if (multiKills >= 5) 
						{
							PlayerPrefs.SetInt ("DualKillSuccess", 0);
							ChallengeManager.Instance.achievementPopup.Toggle ();
							ChallengeManager.Instance.rewardText.text = "100 XP";
							PCManager.GetInstance ().AddXP (100);
							SoundManager.PlayAudioClip (ChallengeManager.Instance.rewardSound, transform.position, 1.0f, 1.0f, false);
							MageAchievements.aID.FireBlaster ();
						}
						// Reached only while the key is absent, so this deletes a key that does
						// not exist.
						if (multiKills < 5) {
							PlayerPrefs.DeleteKey ("DualKillSuccess");
						}
					} 
					break;

				case "PoisonBarrage":
					break;

				case "IceBall":
					break;
				default:
					break;
			}
		}
		multiKills = 0;

		// Detach before destroying so the trail outlives the pooled spell by geomTrailDestroyTime
		// instead of being despawned with it.
		if (null != _geomTrail) 
		{
            _geomTrail.transform.parent = null;
			Destroy(_geomTrail, geomTrailDestroyTime);
			_geomTrail = null;
		}
	}

	private void _SpawnExplosion()
	{
		_inactive = true;
		
		if (null != prefabExplosion) 
		{
              
              // With tick damage, lifetime 0 is passed to the pool, and the residual effect
              // despawns the explosion itself when its time runs out.
              GameObject explosion = PoolManager.Spawn(prefabExplosion, transform.position, prefabExplosion.transform.rotation, (tickBetweenDamage>0) ? 0 : _defaultTimeout);
              if(tickBetweenDamage>0)
              {
              // A new component is added on each spawn of a pooled explosion. ResidualDamageEffect
              // destroys itself at expiry, so they do not pile up.
              ResidualDamageEffect residualDamage = explosion.AddComponent<ResidualDamageEffect>();
              // The range argument is squared. For example, size 2 gives 4, plus 2 per charge
              // times 3 charges gives 10, and with +0.5 modifier gives 15.
              residualDamage.Setup((_aoeSquared + (aoeRangePerSecond*chargeIntervals)) * (1f + aoeRangeModifier), aoeDPS, tickBetweenDamage, 
                                                     aoeDuration, speedDecreaseWalkingInAoe*(1f + residualSlowDurationModifier), spellElement, spellName, persitentEffectClip);
              }
        }
		
		// Short delay so impact sound and effects are started before the object returns to the
		// pool.
		PoolManager.Despawn(this.gameObject, 0.01f);
    }

	public void Explode(GameObject ignoreCollider) 
	{
		_SpawnExplosion();
		
		// The spell's impact sound.
        if (null != impactSound_alt)
        {
            int number = Random.Range(0, 2);
            if (number == 0)
            {
                SoundManager.PlayAudioClip(impactSound, transform.position, 1.0f, 1.0f,false);
            }
            else
            {
                SoundManager.PlayAudioClip(impactSound_alt, transform.position, 1.0f, 1.0f, false);
            }
        }
        else
        {
            SoundManager.PlayAudioClip(impactSound, transform.position, 1.0f, 1.0f, false);       
        }

        
		// Aoe damage
		if (tickBetweenDamage < float.Epsilon) 
		{
			// Only the ignored collider is skipped; the loop applies no damage.
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			
			foreach (GameObject e in enemies)
			{
				if (e == ignoreCollider)
					continue;
			}
		}
	}

	/// <summary>
	/// The spawn behavior of the object.
	/// </summary>
	private void OnSpawn() 
	{
        // Play a sound that originates from the spawn point, if any audioclip is given.
        if (null != sfxOnSpawn) 
		{ 
            SoundManager.PlayAudioClip(sfxOnSpawn, transform.position, 1.0f, 1.0f, false);
        }
		
		// Play a sound that is continuously played every frame during the spells 'active' phase.
		if (null != sfxLoopOnActive) 
		{
			_loopingSFX = SoundManager.PlayAudioClip(sfxLoopOnActive, transform.position, 1.0f, 1.0f, true);
		}
        
		
		// Spawns a trailing behind the spell effect.
		if (null != prefabGeomTrail) 
		{ 
			// Instantiated, not pooled; OnDespawn destroys it.
			_geomTrail = Instantiate(prefabGeomTrail, tr_this.position, prefabGeomTrail.transform.rotation) as GameObject; 
			// Parented so the trail follows the spell in flight.
			_geomTrail.transform.parent = tr_this;
		}
	}

    void OnTriggerEnter(Collider collider) 
	{
		// for non piercing spells
		if (collider.CompareTag ("Enemy") && !ignoreNPCs && piercing == false && !_inactive) 
		{
			NpcStats npc = null;
			npc = collider.GetComponent<NpcStats>();
            // Charge and modifier scale the damage. For example, 10 damage, 3 charges at 0.1, and
            // +0.5 gives 10 × 1.3 × 1.5 = 19.5.
            npc.OnDamage((damage*(1f+damageMultiplierPerSecond*chargeIntervals))*(1f+damageModifier), tr_this.position, spellElement, elementalDamage * (1f + elementalModifier),true);

            if (npc.condition)
            {
                npc.condition.SetCondition(conditionApplied, conditionDuration, false);
            }


			// Placed after npc has already been used, so this test cannot guard the calls above
			// it.
			if (null != npc) 
			{
				_SpawnExplosion ();
				
				// The spell's explosion sound. Only to be played on impact.
				if (null != impactSound_alt)
                {
                    int number = Random.Range(0, 2);
                    if (number == 0)
                    {
                        SoundManager.PlayAudioClip(impactSound, transform.position, 1.0f, 1.0f, false);
                    }
                    else
                    {
                        SoundManager.PlayAudioClip(impactSound_alt, transform.position, 1.0f, 1.0f, false);
                    }
                }
                else
                {
                    SoundManager.PlayAudioClip(impactSound, transform.position, 1.0f, 1.0f, false);
                }

                if (null != damageSoundOnBeam)
				{
					SoundManager.PlayAudioClip(damageSoundOnBeam, transform.position, 1.0f, 1.0f, false);
				}
				
				// Impact spark effect.
				if (null != prefabFxSpark) 
				{
					PoolManager.Spawn(prefabFxSpark, collider.transform.position, prefabFxSpark.transform.rotation,_defaultTimeout);
				}
				
				if (npc.isAlive == false) 
				{
					SpellStatTracker.SpellKill(spellName);
				}
				
				if (slowEffect > 0 && slowDuration > 0) 
				{
					// The slow modifier is read as a percentage (25 means +25%), on the piercing
					// path below too.
					npc.Slow(slowDuration, slowEffect * (1 + slowEffectModifier / 100));
				}
			}
		}
		
		/* For piercing spells */ 
		if (collider.CompareTag ("Enemy") && piercing == true && !ignoreNPCs) 
		{ // and the spell can hit NPCs
			NpcStats npc = null;
			
			npc = collider.GetComponent<NpcStats> ();
			// Piercing hits pass 0 base damage, so only elemental damage applies, and the spell
			// keeps flying.
			npc.OnDamage (0, tr_this.position, spellElement, elementalDamage * (1 + elementalModifier), false);

            // add conditions
            if (npc.condition)
            {
                npc.condition.SetCondition(conditionApplied, conditionDuration, false);
            }


			if (null != npc) 
			{
				// Play damage sound.
				if (null != damageSoundOnBeam) 
				{
					SoundManager.PlayAudioClip(damageSoundOnBeam, transform.position, 1.0f, 1.0f, false);
				}
				
				// Impact spark effect
				if (null != prefabFxSpark) 
				{
					PoolManager.Spawn (prefabFxSpark, collider.transform.position, prefabFxSpark.transform.rotation, _defaultTimeout);
				}

				if (npc.isAlive == false) 
				{
					SpellStatTracker.SpellKill (spellName);
					multiKills++; // number of enemies dead
				}
				
				if (slowEffect > 0 && slowDuration > 0) 
				{
					npc.Slow (slowDuration, slowEffect * (1 + slowEffectModifier / 100));
				}
			}
		}

		// Runs on every trigger contact, including non-enemy colliders, so any later hit uses
		// uncharged damage.
		ResetCharge();
	}

	
	/// <summary>
	/// Called every physics step while overlapping, so damage and leech scale with the fixed
	/// timestep.
	/// </summary>
	void OnTriggerStay(Collider collider) // tick damage
	{
		
		if (collider.CompareTag ("Enemy") && piercing == true && constant == true && !ignoreNPCs) 
		{ // and the spell can hit NPCs
			NpcStats npc = null;
			
			npc = collider.GetComponent<NpcStats>();
			npc.OnDamage(0, tr_this.position, spellElement, elementalDamage*(1+elementalModifier), false);
			
			if (npc.isAlive == false) 
			{
				SpellStatTracker.SpellKill(spellName);
			}

            if (npc.condition)
            {
                npc.condition.SetCondition(conditionApplied, conditionDuration, false);
            }

            // Apply and recover mana and life.
            pc = PCManager.GetInstance();
			if (lifeLeech) // just a check to see if its turned on
			{
				pc.health = pc.health + lifeLeechAmount;
				// Clamp keeps leech from pushing health above the maximum.
				if (pc.health > pc.MaxHealth())
				{
					pc.health = pc.MaxHealth();
				}
			}
			if (manaLeech) 
			{
				pc.mana = pc.mana + manaLeechAmount;
				if (pc.mana > pc.MaxMana)
				{
					pc.mana = pc.MaxMana;
				}
			}
		}
	}
}
