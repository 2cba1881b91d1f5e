/*
 * Runs a pooled loot carrier across a spawn zone. Reset scales its health by wave and places it
 * just inside one z edge of the enlarged zone. A repeating 0.03-second tick then walks it toward
 * the opposite edge and despawns it once it leaves the zone. Enabling starts the tick and
 * disabling stops it.
 */
using UnityEngine;
using Vectrosity;

public class LootNpc : MonoBehaviour {
    public int minSpeed = 1;
    public int maxSpeed = 2;
    public float health = 100;


    private float _offscreenBuffer = 10f;


    private float resetSpeed;
    private tk2dSpriteAnimator anim;    
    [HideInInspector]
    public bool isAlive;
    public float maxhealth;
    private float modifiedMaxHealth;
    public UISlider healthbar;
    public UILabel healthAmount;
    public BoxCollider spawnLootNpcZone;
    private Bounds bo_spawnBounds;
    
    public float waveHealthModifier = 0;
    private Transform tr_spawnArea;
    private Transform tr_this;
    
    public WaveManager waveManager;
    public GameObject treasurePortal;

    private VectorLine _path;
    private float _pathDist;

    private float _speed;
    public float _splineVariance = 25f;
    private Vector3 _direction;


    private void Awake() {
        tr_this = transform;
        anim = transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
        maxhealth = health;
        modifiedMaxHealth = maxhealth;
    }

    private void OnDespawn() {        
    }

    private void OnEnable() {
        if (tr_this == null) {
            tr_this = transform;
        }
        if (tr_spawnArea == null) {
            tr_spawnArea = GameObject.Find("LootNpcZone").transform;
        }
        // Update_ multiplies each step by the same 0.03, so _speed works out to about units per
        // second.
        InvokeRepeating("Update_", 0.03f, 0.03f);
    }

    public void SetUnitFrame() {
        if (healthbar) {
            healthbar.value = health / modifiedMaxHealth;
        }
    }

	public void Reset(Vector3 spawnPos, WaveManager wm) {
        waveManager = wm;

        isAlive = true;        
        anim.Play("Run");
        
        modifiedMaxHealth = maxhealth;
        // With maxhealth 100, WaveIndex 2 and waveHealthModifier 0.5, health becomes 100 × (1 + 1
        // + 0.1) = 210; on wave 0 it is 110.
        modifiedMaxHealth *= 1 + (waveManager.WaveIndex * waveHealthModifier + 0.1f);        
        
        health = modifiedMaxHealth;

        if (healthbar) {
            healthbar.value = 1;
        }

	    Vector3 destination = spawnPos;

        bo_spawnBounds = spawnLootNpcZone.bounds;
        // Expand grows the size by 10, so each extent grows by 5; GameManager.weaponDepth must
        // fall inside the enlarged box's height, or the first tick despawns the NPC.
        bo_spawnBounds.Expand(_offscreenBuffer);
        destination = tr_spawnArea.position;

        destination.x += Random.Range(-bo_spawnBounds.extents.x, bo_spawnBounds.extents.x);
	    destination.y = GameManager.weaponDepth;
        float randomSpawnDirection = Random.Range(-1f, 1f);
        // The start sits 0.1 inside the chosen z edge and the direction points across, so the NPC
        // crosses the whole zone before it leaves.
        if (randomSpawnDirection > 0) {
            destination.z += bo_spawnBounds.extents.z - 0.1f;
            _direction = Vector3.back;
        } else {
            destination.z -= bo_spawnBounds.extents.z - 0.1f;
            _direction = Vector3.forward;
        }

        tr_this.position = destination;
	    // Integer Range excludes the maximum, so the defaults 1 and 2 always give a speed of 1.
	    _speed = Random.Range(minSpeed, maxSpeed);
	    _direction.Normalize();
    }

    private void Update_()
    {

        if (GameManager.GetInstance().paused)
        {
            return;
        }

        tr_this.LookAt(tr_this.position+_direction);
        tr_this.position += _direction * _speed * 0.03f;

        if(!bo_spawnBounds.Contains(this.transform.position))
        {
            PoolManager.Despawn(this.gameObject);
        }
        
    }

    private void OnDisable() {
        CancelInvoke("Update_");
    }
}
