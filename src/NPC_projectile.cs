/*
 * Moves an enemy projectile forward on every frame that is not paused. When it hits a
 * Player-tagged collider, it deals rounded, scaled damage, sends a flash event and returns itself
 * to the pool.
 */
using System;
using UnityEngine;

public class NPC_projectile : MonoBehaviour
{
    public GameObject impactEffectObj;
    public float speed;
    [NonSerialized]
    public PlayMakerFSM playmakerEffect;
    public int damageBasePoints;
    public float waveDamageModifier;

    private Transform tr_this;
    public static PCManager pcManager;

    private void Awake()
    {
        tr_this = transform;
        // The static pcManager is shared by all projectiles, so the scene search runs only while
        // it is unset.
        if (!pcManager)
        {
            pcManager = FindObjectOfType(typeof(PCManager)) as PCManager;
        }
        playmakerEffect = GameObject.Find("PlaymakerEffect").GetComponent<PlayMakerFSM>();
    }

    private void Update()
    {
        if (GameManager.GetInstance().paused) return;

        rigidbody.MovePosition(rigidbody.transform.position + transform.forward * speed * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            // The hit collider must carry a WeakSpot, and this line overwrites the shared static
            // reference.
            pcManager = collider.GetComponent<WeakSpot>().rootPC.GetComponent<PCManager>();
            // Adding 0.5 before the cast rounds positive values: 10 × 1.25 = 12.5, plus 0.5 gives
            // 13.
            pcManager.OnDamage((int)(damageBasePoints * waveDamageModifier + 0.5f), tr_this.position);
            playmakerEffect.SendEvent("DamageFlash");
            PoolManager.Despawn(gameObject, 0.01f);
        }
    }
}
