/*
 * Makes a pooled pickup react to taps: EasyTouch's tap event reaches Tapped, which applies the
 * reward for objectType, then plays effects and returns the object to the pool. Equipment instead
 * stays in the world as a generated item and loses this component, or, when the backpack is full,
 * stays tappable. Spawning through the pool raises the static lootSpawned event.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Manages the Loot Object.
/// </summary>
public class Loot : MonoBehaviour {
    /// <summary>
    /// The event is static, so subscribers hear about every loot object that spawns, with that
    /// object as the argument.
    /// </summary>
    public static event Action<GameObject> lootSpawned;
    public TreasureManager.Loot.TreasureLootObject objectType;

    public int arcaneDust_minValue;
    public int arcaneDust_maxValue;
    private Transform tr_this;
    [System.NonSerialized]
    public PlayMakerFSM playmakerEffect;
    /// <summary>
    /// This is shared by all loot and found by the first instance to wake.
    /// </summary>
    public static PCManager pcManager;
    public GameObject pickfxPrefab;
    public AudioClip pickUpSound;
    public TreasureManager.TreasureRarity rarity;

    private Autodestruct destruct;
    public GameObject equipmentFx;
    public AudioSource legendaryLootSound;

    private void Awake() {
        // Every instance hears every tap and filters by the picked object, which is why OnDestroy
        // must remove the handler.
        EasyTouch.On_SimpleTap += OnSimpleTap;
        destruct = GetComponent<Autodestruct>();
        tr_this = transform;
        playmakerEffect = GameObject.Find("PlaymakerEffect").GetComponent<PlayMakerFSM>();
        if (!pcManager) {
            pcManager = FindObjectOfType(typeof(PCManager)) as PCManager;
        }
    }

    private void OnDestroy() {
        EasyTouch.On_SimpleTap -= OnSimpleTap;
    }

    private void OnSpawn() {
        if (lootSpawned != null) {
            lootSpawned.Invoke(gameObject);
        }
    }

    private void OnSimpleTap(Gesture gesture) {
        if (gesture.pickObject == gameObject) {
            Tapped();
        }
    }

    private void Tapped() {
        ProcessReward();
        if (null != pickfxPrefab) {
            PoolManager.Spawn(pickfxPrefab, tr_this.position, pickfxPrefab.transform.rotation);
        }
        if (pickUpSound != null) {
            SoundManager.PlayAudioClip(pickUpSound, transform.position, 1, 1, false);
        }
        // Equipment is not despawned here; ProcessReward decides whether it stays and removes this
        // component itself.
        if (objectType != TreasureManager.Loot.TreasureLootObject.Equipment) {
            PoolManager.Despawn(gameObject);
        }
    }

    private void ProcessReward() {
        if (objectType == TreasureManager.Loot.TreasureLootObject.LifePotion) {
            pcManager.ResetLife();

            // The key's presence, not its value, marks that a potion was ever drunk, so the
            // first-time challenge and achievement fire once per save.
            if (!PlayerPrefs.HasKey("PotionFound")) {
                PlayerPrefs.SetInt("PotionFound", 0);
                ChallengeManager.Instance.DrinkMe();
                MageAchievements.aID.DrinkMe();
            }

        } else if (objectType == TreasureManager.Loot.TreasureLootObject.ManaPotion) {
            pcManager.ResetMana();

            if (!PlayerPrefs.HasKey("PotionFound")) {
                PlayerPrefs.SetInt("PotionFound", 0);
                ChallengeManager.Instance.DrinkMe();
                MageAchievements.aID.DrinkMe();
            }

        } else if (objectType == TreasureManager.Loot.TreasureLootObject.Orb) {
            // Integer Range excludes the maximum: with 5 and 10 the dust is 5 to 9, and equal
            // bounds always give that value.
            int dust = Random.Range(arcaneDust_minValue, arcaneDust_maxValue);
            ArcaneDustManager.Instance.AddArcane(dust);
            playmakerEffect.SendEvent("LootFlash");

            if (!PlayerPrefs.HasKey("Shiny")) {
                PlayerPrefs.SetInt("Shiny", 0);
                ChallengeManager.Instance.Shiny();
                MageAchievements.aID.Shiny();
            }
            // These are exact-equality checks, so the achievements fire only when the stored total
            // lands on exactly 500 or 1000.
            if (PlayerPrefs.GetInt("arcaneDust") == 500) {
                MageAchievements.aID.Rich();
            }
            if (PlayerPrefs.GetInt("arcaneDust") == 1000) {
                MageAchievements.aID.Wealthy();
            }

        } else if (objectType == TreasureManager.Loot.TreasureLootObject.Equipment) {
            if (EquipmentManager.equipManager.backpack.OpenSlotAvailable()) {
                if (!PlayerPrefs.HasKey("GotLoot")) {
                    PlayerPrefs.SetInt("GotLoot", 0);
                    ChallengeManager.Instance.TreasurePick();
                    MageAchievements.aID.TreasurePick();
                }

                // Destroying the Autodestruct and then this component leaves the generated item in
                // place, and OnDestroy unsubscribes the tap handler so later taps skip this reward
                // code.
                gameObject.SendMessage("GenerateEquipment", rarity);

                // Отключаем автоуничтожение, пускай висит, до подбора
                Destroy(destruct);
                if (equipmentFx) {
                    equipmentFx.SetActive(false);
                }
                if (legendaryLootSound) {
                    legendaryLootSound.enabled = false;
                }
                Destroy(this);
            } else {
                // An openSLot didn't exist.
                EquipmentManager.equipManager.inventoryFullLabel.Toggle();
            }
        }
    }
}
