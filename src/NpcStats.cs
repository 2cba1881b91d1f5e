/*
 * Controls one pooled enemy. Reset places it at a spawn point, scales its health and damage to the
 * wave, and builds a randomized spline toward the player or a shooting range; Update then walks
 * that spline at a speed normalized to the path length. Slow, ResetSpeed and OnTriggerEnter all
 * change that one speed value, and Update restores it when a slow runs out. OnDamage applies the
 * Immunity flags to elemental damage and clamps health. On the first blow that takes health to
 * zero or below, it drops loot, plays sounds, reports the kill to the wave, XP, stats and
 * achievements, and despawns the object. While the game is paused, Update freezes animation, boss
 * audio, slow timers and movement.
 */
using UnityEngine;
using System;
using Vectrosity;

/// <summary>
/// Per-enemy stats, movement and death handling. The required ConditionSprite is fetched in Awake
/// and cleared on spawn, on lethal damage and on death.
/// </summary>
[RequireComponent(typeof(ConditionSprite))]
public class NpcStats : MonoBehaviour
{
    /// <summary>
    /// Inspector flags read only in OnDamage and Slow. Per element, the immune flag zeroes
    /// elemental damage, or turns it into a small heal when the matching absorb flag is also set.
    /// The weak flag then multiplies whatever is left by 1.5. An absorb flag has no effect unless
    /// its immune flag is also set.
    /// </summary>
    [Serializable]
    public class Immunity
    {
        public bool isFireImmune;
        public bool isFireWeak;
        public bool absorbFire;

        public bool isIceImmune;
        public bool isIceWeak;
        public bool absorbIce;

        public bool isPoisonImmune;
        public bool isPoisonWeak;
        public bool absorbPoison;

        public bool isLightningImmune;
        public bool isLightningWeak;
        public bool absorbLightning;

        /// <summary>
        /// Zeroes only the plain damage part; elemental damage still applies.
        /// </summary>
        public bool isDmgImmune;

        /// <summary>
        /// Makes Slow do nothing.
        /// </summary>
        public bool isSlowImmune;
    }
    /// <summary>
    /// Bounds for the random spawn speed in Reset, before it is divided by the path length.
    /// </summary>
    public int minSpeed = 1;
    public int maxSpeed = 2;
    public GameObject deathPrefab;
    public float health = 100.0f;
    public ConditionSprite condition;
    public string npcName;
    public int experienceOnDeath = 10;
    public int waveProgressOnDeath = 1;
    /// <summary>
    /// True from Reset until the first lethal OnDamage. It guards the death branch so that it runs
    /// once per spawn, and it gates Slow and the boss audio in Update.
    /// </summary>
    [HideInInspector] public bool isAlive = false;
    /// <summary>
    /// Speed saved by Slow and put back by ResetSpeed.
    /// </summary>
    private float resetSpeed;
    private tk2dSpriteAnimator anim;
    private MeleeNPC melee;
    private RangedNPC ranged;
    public bool isBossNPC = false;
    public AudioClip bossSound;
    private GameObject _bossLoopingSFX;
    /// <summary>
    /// Unscaled base health, copied from health in Awake; Reset scales a copy of it for the wave
    /// without changing it.
    /// </summary>
    public float maxhealth;
    /// <summary>
    /// Wave-scaled cap set in Reset. Health is refilled to it on spawn and clamped to it after
    /// absorption, and the health bar shows health as a fraction of it.
    /// </summary>
    private float modifiedMaxHealth;
    public UISlider healthbar;
    public UILabel healthAmount;
    public float commonTreasureRate;
    public float uncommonTreasureRate;
    public float rareTreasureRate;
    public float epicTreasureRate = 0.005f;
    public float legendaryTreasureRate;
    public TreasureManager treasure;
    /// <summary>
    /// Shared by all NPCs and mirrored to PlayerPrefs; Start reloads it and each kill writes it
    /// back.
    /// </summary>
    private static int npcTotalKills = 0;

    public AudioClip deathSound;
    public AudioClip deathSoundAlt;
    public AudioClip damageSound;

    /// <summary>
    /// Spline created once per NPC and reused on later spawns. While it exists, Update moves along
    /// it instead of along _direction.
    /// </summary>
    private VectorLine _path;
    /// <summary>
    /// Position along the spline as a 0 to 1 fraction of its length, reset to 0 each time the path
    /// is rebuilt.
    /// </summary>
    private float _pathDist;

    /// <summary>
    /// When Reset builds a path, this holds fractions of the path per second rather than world
    /// units; zero stops the NPC.
    /// </summary>
    private float _speed;
    public float CurrentSpeed { get { return _speed; } set { _speed = value; } }
    private Vector3 _direction;

    /// <summary>
    /// Half-width of the random z jitter applied to the two inner spline control points.
    /// </summary>
    public float _splineVariance = 25.0f;
    public BoxCollider spawnNpcZone;

    public GameObject shootingRange;

    private AudioSource bossSoundSource;
    public Immunity immunity;

    private PCManager _player;
    public bool isRanged;
    public float damagePointAddedPerWave = 0.1f;

    private Transform tr_this;
    private Transform tr_player;
    private Transform tr_shootingRange;

    /// <summary>
    /// Seconds left on the current slow; Update counts it down only while unpaused.
    /// </summary>
    private float slowDuration;

    /// <summary>
    /// Blocks a second slow from stacking until ResetSpeed clears it.
    /// </summary>
    private bool isSlowed = false;
    public WaveManager waveManager;
    public float waveHealthModifier;
    /// <summary>
    /// Strength of the active slow, read by ResetSpeed to tell a full stop by the slow from a stop
    /// by a trigger.
    /// </summary>
    private float lastSlow;

    public bool uniqueDrop = false;
    public GameObject uniqueLootObject;

    /// <summary>
    /// Scales speed by 1 - slowEffect for duration seconds; a speed of 0.01 with slowEffect 0.3
    /// becomes 0.007. Calls made while already slowed, dead, stopped or slow immune are ignored, so
    /// a stronger slow cannot replace a weaker one until it expires.
    /// </summary>
    public void Slow(float duration, float slowEffect)
    {
        if (isAlive && _speed > 0.0f && !immunity.isSlowImmune && !isSlowed)
        {
            if (_speed > 0.0f)
            {
                resetSpeed = _speed;
            }
            // A slowEffect of 1 stops the NPC outright; ResetSpeed still restores it because
            // lastSlow is then 1.
            CurrentSpeed *= 1.0f - slowEffect;
            lastSlow = slowEffect;
            slowDuration = duration;
            isSlowed = true;
        }
    }

    /// <summary>
    /// Caches components once when the object is created; the per-spawn setup is done in Reset.
    /// </summary>
    void Awake()
    {
        tr_this = transform;

        // Update and Reset use this animator directly, so the prefab needs a child named "sprite"
        // carrying a tk2dSpriteAnimator.
        anim = transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
        // The inspector health value becomes the base maximum before any wave scaling.
        maxhealth = health;
        modifiedMaxHealth = maxhealth;
        // Either behaviour may be absent; Reset configures melee first and falls back to ranged
        // only when there is no melee.
        if (GetComponent<MeleeNPC>())
        {
            melee = GetComponent<MeleeNPC>();
        }
        if (GetComponent<RangedNPC>())
        {
            ranged = GetComponent<RangedNPC>();
        }
        condition = GetComponent<ConditionSprite>();
    }

    /// <summary>
    /// Looks up the treasure manager by object name; OnDamage uses it for non-unique drops on
    /// death.
    /// </summary>
    void Start()
    {
        if (GameObject.Find("Treasure Manager"))
        {
            treasure = GameObject.Find("Treasure Manager").GetComponent<TreasureManager>();
        }
        // Every instance reloads the shared counter; this matches the stored value because each
        // kill saves it at once.
        npcTotalKills = PlayerPrefs.GetInt("totalNPCKilled");
    }

    /// <summary>
    /// Syncs pause state and the health label every frame, then advances the slow timer and
    /// movement only when unpaused.
    /// </summary>
    void Update()
    {
        bool pausesGame = GameManager.GetInstance().paused;

        // Only a living boss that still holds a loop source is synced with pause; ReleaseBossLoop
        // clears the source, so after it this block no longer touches the loop.
        if (isBossNPC && isAlive && bossSoundSource)
        {
            if (pausesGame && bossSoundSource.isPlaying)
            {
                bossSoundSource.Pause();
            }
            else if (!pausesGame && !bossSoundSource.isPlaying)
            {
                bossSoundSource.Play();
            }
        }

        if (pausesGame)
        {
            if (anim.Playing)
            {
                anim.Pause();
            }
        }
        else
        {
            if (!pausesGame && anim.Paused)
            {
                anim.Resume();
            }
        }

        // The label is refreshed even while paused. Adding 0.5 before the cast rounds to the
        // nearest whole number: 12.5 shows 13 and 12.4 shows 12.
        if (null != healthAmount)
        {
            int i = (int)(health + 0.5f);
            SetHealthAmount(i.ToString());
        }

        // Returning here freezes the slow timer and path progress while paused.
        if (pausesGame)
        {
            return;
        }

        if (isSlowed)
        {
            // Speed is restored on the first frame after the timer reaches zero or below, not on
            // the frame it crosses.
            if (slowDuration > 0.0f)
            {
                slowDuration -= Time.deltaTime;
            }
            else
            {
                ResetSpeed();
            }
        }

        // The NPC is placed at the current fraction before the fraction advances, and _direction
        // records the last step taken along the curve.
        if (_path != null)
        {
            Vector3 prevPoint = tr_this.position;
            tr_this.position = _path.GetPoint3D01(_pathDist);
            // With a normalized speed of 0.005, the fraction takes 200 seconds to go from 0 to 1.
            _pathDist += Time.deltaTime * _speed;
            _direction = tr_this.position - prevPoint;
        }
        else
        {
            // Straight-line movement; _direction is normalized at the end of Reset, so speed here
            // is in world units per second.
            tr_this.position += _direction * (_speed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Splits a hit into plain and elemental damage, adjusts the elemental part by the Immunity
    /// flags, reports the sum, and subtracts it from health. The sum is negative when absorption
    /// outweighs the plain damage, which heals the NPC. Floating text appears only when the caller
    /// asks for it and the text manager has it enabled.
    /// </summary>
    public void OnDamage(float damage, Vector3 impactPos, PlayerProjectile.SpellElement element = PlayerProjectile.SpellElement.None, float elementalDamage = 0, bool showDamage = false)
    {
        bool textEnabled = false;
        if (FloatingTextManager.instance.useText)
        {
            textEnabled = true;
        }

        Color col = Color.red;
        // Plain damage is zeroed before the element switch, so a damage-immune NPC can still take
        // elemental damage.
        if (immunity.isDmgImmune)
        {
            damage = 0;
        }

        bool absorbElemental = false;
        bool resistElemental = false;
        // The four element cases follow one pattern. Fire example: 40 elemental damage becomes 0
        // with immunity, -2 with immunity and absorb, 60 when weak, and -3 when immune, absorbing
        // and weak, since the weak multiplier runs after the absorb step. SpellElement.None
        // matches no case and leaves elementalDamage unchanged.
        switch (element)
        {
            case PlayerProjectile.SpellElement.Fire:
                if (immunity.isFireImmune)
                {
                    if (immunity.absorbFire)
                    {
                        elementalDamage *= -0.05f;
                        absorbElemental = true;
                    }
                    else
                    {
                        elementalDamage = 0;
                        resistElemental = true;
                    }
                }
                if (immunity.isFireWeak)
                {
                    elementalDamage *= 1.5f;
                }
                break;
            case PlayerProjectile.SpellElement.Ice:
                if (immunity.isIceImmune)
                {
                    if (immunity.absorbIce)
                    {
                        elementalDamage *= -0.05f;
                        absorbElemental = true;
                    }
                    else
                    {
                        elementalDamage = 0;
                        resistElemental = true;
                    }
                }
                if (immunity.isIceWeak)
                {
                    elementalDamage *= 1.5f;
                }
                break;
            case PlayerProjectile.SpellElement.Lightning:
                if (immunity.isLightningImmune)
                {
                    if (immunity.absorbLightning)
                    {
                        elementalDamage *= -0.05f;
                        absorbElemental = true;
                    }
                    else
                    {
                        elementalDamage = 0;
                        resistElemental = true;
                    }
                }
                if (immunity.isLightningWeak)
                {
                    elementalDamage *= 1.5f;
                }
                break;
            case PlayerProjectile.SpellElement.Poison:
                if (immunity.isPoisonImmune)
                {
                    if (immunity.absorbPoison)
                    {
                        elementalDamage *= -0.05f;
                        absorbElemental = true;
                    }
                    else
                    {
                        elementalDamage = 0;
                        resistElemental = true;
                    }
                }
                if (immunity.isPoisonWeak)
                {
                    elementalDamage *= 1.5f;
                }
                break;
        }
        // The total reported here already includes absorption, so it can be zero or negative.
        UltimateSpellManager.instance.DamageDealt(damage + elementalDamage);

        if (showDamage && textEnabled)
        {
            Color textColor = Color.white;
            if (element == PlayerProjectile.SpellElement.Fire)
            {
                textColor = new Color(1.0f, 0.4f, 0.0f);
            }
            if (element == PlayerProjectile.SpellElement.Ice)
            {
                textColor = Color.blue;
            }
            if (element == PlayerProjectile.SpellElement.Poison)
            {
                textColor = Color.green;
            }
            if (element == PlayerProjectile.SpellElement.Lightning)
            {
                textColor = Color.cyan;
            }
            FloatingTextManager.instance.SpawnText(transform.position, damage.ToString(), col);
            string str = string.Empty;
            // Resisted wins over absorbed. Otherwise the elemental amount is shown as a plus line,
            // even when it is zero, as with SpellElement.None.
            if (resistElemental)
            {
                str = "\n \n Resisted";
            }
            else if (!resistElemental && absorbElemental)
            {
                str = "\n \n  absorbed [" + elementalDamage.ToString() +"]";
            }
            else if (!resistElemental && !absorbElemental)
            {
                str = "\n \n +" + elementalDamage.ToString();
            }
            FloatingTextManager.instance.SpawnText(transform.position, str, textColor);
        }
        health -= (damage + elementalDamage);
        SetUnitFrame();
        if (null == waveManager)
        {
            Debug.LogError("Null waveManager" + gameObject.name);
            Debug.Break();
        }
        // This block runs for any lethal hit, including hits that arrive after death, while the
        // death work below runs only once because of isAlive.
        if (health <= 0)
        {
            ResetSpeed();
            if (condition)
            {
                condition.ResetCondition();
            }
        }
        // Health is lowered before this clamp, so a heal from absorption is capped at the
        // wave-scaled maximum: 169 health with a cap of 170 and a heal of 3 ends at 170.
        if (health > modifiedMaxHealth)
        {
            health = modifiedMaxHealth;
        }
        // Death is handled only on the first hit that finds health at or below zero; isAlive is
        // cleared inside, so later hits before the despawn skip this block.
        if (health <= 0.0f && isAlive)
        {
            if (condition)
            {
                condition.ResetCondition();
            }
            // Normal loot is rolled once against the five rates. Equipment drops are instantiated,
            // and other drops come from the pool.
            if (!uniqueDrop)
            {
                GameObject drop = treasure.GetRandomTreasure(commonTreasureRate, uncommonTreasureRate, rareTreasureRate, epicTreasureRate, legendaryTreasureRate);
                if (drop)
                {
                    if (drop.GetComponent<EquipmentObject>())
                    {
                        Instantiate(drop, transform.position, drop.transform.rotation);
                    }
                    else
                    {
                        PoolManager.Spawn(drop, tr_this.position, drop.transform.rotation, 0.0f);
                    }
                }
            }
            else
            {
                // The unique loot object is enabled and unparented, so it no longer moves or
                // deactivates together with this NPC.
                uniqueLootObject.gameObject.SetActive(true);
                uniqueLootObject.transform.parent = null;
            }
            isAlive = false;
            npcTotalKills++;
            UpdateKillData();

            if (null != bossSound && isBossNPC && bossSoundSource && bossSoundSource.isPlaying)
            {
                bossSoundSource.Pause();
            }
            // The loop goes back to the pool, so the next spawn takes its own.
            ReleaseBossLoop();

            // With an alternate clip present, each death sound has an even chance; Random.Range
            // with ints excludes 2, so the roll is 0 or 1.
            if (null != deathSoundAlt)
            {
                int rndDeathSound = UnityEngine.Random.Range(0, 2);
                if (rndDeathSound == 0)
                {
                    SoundManager.PlayAudioClip(deathSound, transform.position, 1.0f, 1.0f, false);
                }
                else
                {
                    SoundManager.PlayAudioClip(deathSoundAlt, transform.position, 1.0f, 1.0f, false);
                }
            }
            else
            {
                SoundManager.PlayAudioClip(deathSound, transform.position, 1.0f, 1.0f, false);
            }
            // The wave is told of the kill before the object is despawned after a short delay; XP
            // goes to the player on the same frame.
            if (waveManager)
            {
                waveManager.Kill();
            }
            PoolManager.Despawn(gameObject, 0.01f);
            PCManager.GetInstance().AddXP(experienceOnDeath);

            if (null != deathPrefab)
            {
                PoolManager.Spawn(deathPrefab, gameObject.transform.position, deathPrefab.transform.rotation, 10.0f);
            }
            // These are substring matches and are not exclusive; a Ratkin is kept out of Rat.
            if (npcName.Contains("Goblin"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledGoblin, 1);
                MageAchievements.aID.KilledGoblin();
                ChallengeManager.Instance.KilledGoblin();
            }
            if (npcName.Contains("Minotaur"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledMinotaur, 1);
                MageAchievements.aID.KilledMinotaur();
                ChallengeManager.Instance.KilledMinotaur();
            }
            if (npcName.Contains("Ratkin"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledRatkin, 1);
                MageAchievements.aID.KilledRatkin();
                ChallengeManager.Instance.KilledRatkin();
            }
            // Human, Vampire, Crab and Beholder kills update only the stat, with no achievement or
            // challenge call.
            if (npcName.Contains("Human"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledHuman, 1);
            }
            if (npcName.Contains("LizardMan"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledLizardMan, 1);
                MageAchievements.aID.KilledLizard();
                ChallengeManager.Instance.KilledLizard();
            }
            if (npcName.Contains("Skeleton"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledSkeleton, 1);
                MageAchievements.aID.KilledSkeleton();
                ChallengeManager.Instance.KilledSkeleton();
            }
            if (npcName.Contains("Wolf"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledWolf, 1);
                MageAchievements.aID.KilledWolf();
                ChallengeManager.Instance.KilledWolf();
            }
            if (npcName.Contains("Spider"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledSpider, 1);
                MageAchievements.aID.KilledSpider();
                ChallengeManager.Instance.KilledSpider();
            }
            if (npcName.Contains("Rat") && !npcName.Contains("Ratkin"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledRat, 1);
                MageAchievements.aID.KilledRat();
                ChallengeManager.Instance.KilledRat();
            }
            if (npcName.Contains("Giant"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledGiant, 1);
                MageAchievements.aID.KilledGiant();
                ChallengeManager.Instance.KilledGiant();
            }
            if (npcName.Contains("Imp"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledImp, 1);
                MageAchievements.aID.KilledImp();
                ChallengeManager.Instance.KilledImp();
            }
            if (npcName.Contains("Vampire"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledVampire, 1);
            }
            if (npcName.Contains("Crab"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledCrab, 1);
            }
            if (npcName.Contains("Beholder"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledBeholder, 1);
            }
            if (npcName.Contains("Scorpion"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledScorpion, 1);
                MageAchievements.aID.KilledScorpion();
                ChallengeManager.Instance.KilledScorpion();
            }
            if (npcName.Contains("Worm"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledWorm, 1);
                MageAchievements.aID.KilledWorm();
                ChallengeManager.Instance.KilledWorm();
            }
            // From here on, kills update the stat and the achievement but not the challenge
            // manager.
            if (npcName.Contains("Kerberus"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledKerberus, 1);
                MageAchievements.aID.KilledKerberus();
            }
            // A name containing MadKing is counted under the Styx stat and achievement.
            if (npcName.Contains("MadKing"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledStyx, 1);
                MageAchievements.aID.KilledStyx();
            }
            if (npcName.Contains("Scorn"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledScorn, 1);
                MageAchievements.aID.KilledScorn();
            }
            if (npcName.Contains("Sylkar"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledSylkar, 1);
                MageAchievements.aID.KilledSylkar();
            }
            if (npcName.Contains("Drax"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledDrax, 1);
                MageAchievements.aID.KilledDrax();
            }
            if (npcName.Contains("Smok"))
            {
                StatisticsTracker.Instance.UpdateStat(StatType.KilledSmok, 1);
                MageAchievements.aID.KilledSmok();
            }
        }
    }

    /// <summary>
    /// Shows health as a fraction of the wave-scaled cap: 85 of 170 sets the slider to 0.5.
    /// </summary>
    public void SetUnitFrame()
    {
        if (healthbar)
        {
            healthbar.value = health / modifiedMaxHealth;
        }
    }

    /// <summary>
    /// Expects healthAmount to be assigned; Update checks it before calling.
    /// </summary>
    public void SetHealthAmount(string as_text)
    {
        healthAmount.text = as_text;
    }

    /// <summary>
    /// Writes the shared counter to PlayerPrefs and is called on every kill.
    /// </summary>
    static void UpdateKillData()
    {
        PlayerPrefs.SetInt("totalNPCKilled", npcTotalKills);
    }

    /// <summary>
    /// Prepares a spawned NPC for a wave. It clears conditions, binds the wave manager, scales
    /// attack and health to the wave index, starts the run animation and boss loop, places the NPC,
    /// and builds its path. Until it runs, isAlive is false, so OnDamage never takes the death
    /// branch.
    /// </summary>
    public void Reset(Vector3 spawnPos, WaveManager wm)
    {
        if (condition)
        {
            condition.ResetCondition();
        }

        Vector3 pos = spawnPos;
        _player = PCManager.GetInstance();
        if (tr_player == null)
        {
            tr_player = _player.transform;
        }

        waveManager = wm;
        isAlive = true;

        // At wave 5 with the default 0.1 per wave, the multiplier is 1.5. Only one of melee or
        // ranged is set up, and melee takes precedence.
        if (melee)
        {
            melee.Attacking = false;
            melee.damageMultiplierPerWave = 1.0f + (damagePointAddedPerWave * waveManager.WaveIndex);
        }
        else
        if (ranged)
        {
            ranged.Firing = false;
            ranged.waveDamageModifier = 1.0f + (damagePointAddedPerWave * waveManager.WaveIndex);
        }

        anim.Play("Run");
        // The loop is not started while paused or while an ultimate is active, and in that case
        // this spawn gets no boss loop.
        if (isBossNPC && !GameManager.GetInstance().paused && !UltimateSpellManager.instance.ultimateTriggered && bossSound != null)
        {
            _bossLoopingSFX = SoundManager.PlayAudioClip(bossSound, transform.position, 1.0f, 1.0f, true);
            bossSoundSource = null != _bossLoopingSFX ? _bossLoopingSFX.GetComponent<AudioSource>() : null;
        }

        modifiedMaxHealth = maxhealth;
        // Base 100, wave index 3 and modifier 0.2 give 100 * (1 + 0.6 + 0.1) = 170; at wave 0 the
        // result is 110, not 100.
        modifiedMaxHealth *= 1.0f + (waveManager.WaveIndex * waveHealthModifier + 0.1f);
        health = modifiedMaxHealth;
        if (healthbar)
        {
            healthbar.value = 1.0f;
        }

        // A zero spawn position asks for a random point inside spawnNpcZone, with y set to the
        // shared weapon depth.
        if (pos.Approximately(Vector3.zero))
        {
            pos = spawnNpcZone.bounds.RandomPos();
            pos.y = GameManager.weaponDepth;
        }
        tr_this.position = pos;

        // The int overload of Random.Range excludes the maximum, so the defaults 1 and 2 always
        // give 1.
        _speed = UnityEngine.Random.Range(minSpeed, maxSpeed);

        // Melee NPCs aim at a random point inside the player's collider on x and z, so a group
        // spreads across the player's width instead of converging on one spot.
        if (null != _player && !isRanged)
        {
            Vector3 targetPos = tr_player.position;
            targetPos.x = UnityEngine.Random.Range(_player.collider.bounds.min.x, _player.collider.bounds.max.x);
            targetPos.y = GameManager.weaponDepth;
            targetPos.z = UnityEngine.Random.Range(_player.collider.bounds.min.z, _player.collider.bounds.max.z);

            _direction = targetPos - tr_this.position;
            SetupMovementPath(targetPos);
            // Converts world units per second into path fractions per second: a speed of 1 on a
            // path 200 long gives 0.005.
            _speed /= _path.GetLength();
        }
        else if (null != shootingRange)
        {
            if (tr_shootingRange == null)
            {
                tr_shootingRange = shootingRange.transform;
            }

            // Ranged NPCs head instead for a random point inside the shooting range's renderer
            // bounds.
            Vector3 targetPos = tr_shootingRange.position;
            targetPos.x = UnityEngine.Random.Range(shootingRange.renderer.bounds.min.x, shootingRange.renderer.bounds.max.x);
            targetPos.y = GameManager.weaponDepth;
	        targetPos.z = UnityEngine.Random.Range(shootingRange.renderer.bounds.min.z, shootingRange.renderer.bounds.max.z);

            _direction = targetPos - tr_this.position;
            SetupMovementPath(targetPos);
            _speed /= _path.GetLength();
        }
        // Path movement overwrites _direction on the next unpaused Update, so this normalization
        // matters only for straight-line movement.
        _direction.Normalize();
    }

    /// <summary>
    /// Touching the player stops the NPC, and a ranged NPC entering a FireZone stops and releases
    /// its boss loop. A stop made during a slow holds, because ResetSpeed keeps a zero speed when
    /// lastSlow is below 1.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            _speed = 0.0f;
        }
        if (isRanged && collider.CompareTag("FireZone"))
        {
            _speed = 0.0f;
            ReleaseBossLoop();
        }
    }

    /// <summary>
    /// Returns the boss loop to the pool, if one plays, and lets go of it, so that Update no
    /// longer plays or pauses it.
    /// </summary>
    void ReleaseBossLoop()
    {
        if (null != _bossLoopingSFX)
        {
            SoundManager.GetInstance().ReturnToPool(_bossLoopingSFX);
            _bossLoopingSFX = null;
            bossSoundSource = null;
        }
    }

    /// <summary>
    /// Ends an active slow at once and does nothing otherwise. A zero speed with lastSlow below 1
    /// means something else stopped the NPC, so it stays stopped; in every other case the saved
    /// speed returns.
    /// </summary>
    public void ResetSpeed()
    {
        if (isSlowed)
        {
            slowDuration = 0;
            if (CurrentSpeed == 0 && lastSlow < 1.0f)
            {
                _speed = 0;
            }
            else
            {
                _speed = resetSpeed;
            }
            isSlowed = false;
        }
    }

    /// <summary>
    /// Builds a five-point spline from the current position to targetPos, with control points at 0,
    /// 25, 50, 75 and 100 percent of the offset. The 25 and 50 percent points are shifted on z by
    /// up to _splineVariance either way. From (0,0,0) to (100,0,0) with the default 25, the second
    /// point lands at x 25 with z anywhere from -25 to 25.
    /// </summary>
    void SetupMovementPath(Vector3 targetPos)
    {
        Vector3[] pos = new Vector3[5];
        Vector3 offset = targetPos - tr_this.position;
        pos[0] = tr_this.position;
        pos[1] = tr_this.position + offset * 0.25f;
        pos[1].z += UnityEngine.Random.Range(-_splineVariance, _splineVariance);
        pos[2] = tr_this.position + offset * 0.5f;
        pos[2].z += UnityEngine.Random.Range(-_splineVariance, _splineVariance);
        pos[3] = tr_this.position + offset * 0.75f;
        pos[4] = targetPos;

        // 35 segments need 36 points, hence the buffer of steps + 1.
        int steps = 35;
        // The VectorLine is created once and reused on later spawns, cleared with ZeroPoints
        // instead of reallocated.
        if (_path == null)
        {
            _path = new VectorLine("Spline", new Vector3[steps + 1], null, 2.0f, LineType.Continuous);
            _path.vectorObject.transform.parent = GameManager.GetInstance().gameObject.transform;
        }
        else
        {
            _path.ZeroPoints();
        }
        _path.MakeSpline(pos, steps, false);
        // Restarting at 0 makes Update begin the walk at the spawn point.
        _pathDist = 0.0f;
    }
}
