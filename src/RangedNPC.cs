/*
 * Makes an enemy shoot at a player character after it enters a fire zone. OnTriggerEnter takes the
 * target from the zone's WeakSpot root and turns firing on. Update counts down between shots while
 * the game is unpaused, and CreateProjectile spawns a pooled bolt aimed across the ground plane,
 * with an optional spawn effect and firing sound. Firing stops once the target reads as null.
 */
using UnityEngine;

public class RangedNPC : MonoBehaviour
{
	private tk2dSpriteAnimator anim;

	public GameObject projectileObj;
	public GameObject projectileSpawnFx;
	public Transform projectileSpawnFxLocation;
	public AudioClip soundWhenFiring;

	public AudioClip altSoundWhenFiring;

	//cached transf
	private Transform tr_this;
	
	[HideInInspector]
	private bool firing;
	public float fireInterval = 1.0f;
	private float nextAttackTime;
	private PCManager target;
	public float waveDamageModifier;
	private GameObject dir;

	void Awake()
	{
		anim = transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
		tr_this = transform;
		firing = false;
		dir = new GameObject("rangedDir");
		Transform dirtr = dir.transform;
		dirtr.parent = transform;
		dir.transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		if( GameManager.GetInstance().paused )
			return;
		if(firing)
		{
			if(target == null)
			{
				firing = false;
				return;
			}
			// nextAttackTime starts at zero, so the first shot leaves on the first unpaused frame
			// after entering a zone; after that, a shot fires each time fireInterval seconds have
			// counted down.
			if(nextAttackTime <= 0.0f)
			{
				CreateProjectile();
				nextAttackTime = fireInterval;
			}
			else
			{
				nextAttackTime -= Time.deltaTime;
			}
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("FireZone"))
		{
			anim.Play("Fight");
			firing = true;
			target = null;
			target = collider.GetComponent<WeakSpot>().rootPC.GetComponent<PCManager>();
		}
	}

	public void CreateProjectile()
	{
		dir.transform.rotation = target.transform.rotation;
		Vector3 pos = transform.position;
		// Uses the target's x and z at this NPC's own height, so the shot is aimed level rather
		// than up or down.
		Vector3 targetPostion = new Vector3(target.transform.position.x, pos.y, target.transform.position.z);
		Vector3 d = targetPostion-pos;
		dir.transform.rotation = Quaternion.LookRotation(d);
		// Writes to the spawned bolt's component, so a pooled bolt takes this wave's modifier.
		PoolManager.Spawn (projectileObj, pos, dir.transform.rotation, 0).GetComponent<NPC_projectile>().waveDamageModifier = waveDamageModifier;

		if(null != projectileSpawnFx)
		{
			PoolManager.Spawn(projectileSpawnFx, projectileSpawnFxLocation.transform.position, projectileSpawnFx.transform.rotation, 0);
		}

		if(null != altSoundWhenFiring)
		{
			// Integer Range excludes its upper bound, so roll is 0 or 1 and each clip plays about
			// half the time.
			int roll = UnityEngine.Random.Range(0, 2);
			if(roll == 0)
			{
				SoundManager.PlayAudioClip(soundWhenFiring, transform.position, 1, 1, false);
			}
			else
			{
				SoundManager.PlayAudioClip(altSoundWhenFiring, transform.position, 1, 1, false);
			}
		}
		else
		{
			SoundManager.PlayAudioClip(soundWhenFiring, transform.position, 1, 1, false);
		}
	}

	//get set
	public bool Firing
	{
		get{return firing;}
		set{firing = value;}
	}
}
