/*
 * Makes a melee enemy start fighting when a "Player"-tagged collider enters its trigger. It then
 * hits that player's PCManager every attackInterval seconds until the target is gone.
 */
using UnityEngine;

public class MeleeNPC : MonoBehaviour {
    public float attackInterval = 1f;
    public int damageBasePoints;
    private tk2dSpriteAnimator anim;   
    private Transform tr_this;
    [HideInInspector]
    private bool attacking = false;    
    [System.NonSerialized]
    public PlayMakerFSM playmakerEffect;
    private float nextAttackTime = 0;

    public float damageMultiplierPerWave;

    private PCManager target;
	
	private void Awake () {
		anim = transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
		tr_this = transform;

        attacking = false;
        playmakerEffect = GameObject.Find("PlaymakerEffect").GetComponent<PlayMakerFSM>();
	}

	private void Update() {
        // Pausing freezes both the attacks and the cooldown countdown.
        if (GameManager.GetInstance().paused) {
            return;
        }

        if (attacking) {
            if (target == null) {
                attacking = false;
            } else if (nextAttackTime <= 0) {
                // Adding 0.5 before truncating rounds the damage: base 10 with multiplier 1.25
                // gives 13, and a multiplier left at 0 deals 0.
                target.OnDamage((int)(damageBasePoints * damageMultiplierPerWave + 0.5f), tr_this.position);
                playmakerEffect.SendEvent("DamageFlash");
                nextAttackTime = attackInterval;
            }else{
                nextAttackTime -= Time.deltaTime;
            }
        }
	}


    private void OnTriggerEnter(Collider collider) {
        if (collider.CompareTag("Player")) {
            anim.Play("Fight");
            target = collider.gameObject.transform.GetComponent<PCManager>();
            attacking = true;
        }
    }
    
    public bool Attacking {
        get {
            return attacking;
        }
        set {
            attacking = value;
        }
    }
}
