using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lingering damage zone added to a spawned explosion. It ticks damage and slow on enemies within a
/// squared radius, then despawns its host.
/// </summary>
public class ResidualDamageEffect : MonoBehaviour
{
	[Serializable]
	public class EffectSound
	{
		public AudioClip clip = null;

		/// <summary>
		/// Gap in seconds after a clip finishes before it plays again. This is a delay, not a rate.
		/// </summary>
		public float minPlayFrequency = 1.0f;
		public float maxPlayFrequency = 2.0f;

		private float nextPlaytime = 0.0f;

		private bool isActive = false;

		private Transform transform;

		private void Play()
		{
			if(null != clip)
			{
                SoundManager.PlayAudioClip(clip, transform.position, 1.0f, 1.0f, false);
			}
		}

		public void SoundUpdate()
		{
			if (!isActive)
				return;

			if(null != clip)
			{
				if(nextPlaytime > 0)
				{
					nextPlaytime -= Time.deltaTime;
				}
				else
				{
					// The clip length is added so replays never overlap the previous play.
					nextPlaytime = UnityEngine.Random.Range(minPlayFrequency, maxPlayFrequency) + clip.length;
					Play();
				}
			}
		}

		public bool Active
		{
			set { isActive = value;}
			get { return isActive;}
		}

		public Transform Trans
		{
			set {transform = value;}
		}
	}

    /// <summary>
    /// total damage time
    /// </summary>
    public float damageTime;
    /// <summary>
    /// Interval between damage ticks
    /// </summary>
    private float damageInterval;

    public float timeToLive;

    public float damage;

    public float aoeSquared;

    public EffectSound sound = new EffectSound();

    // Slow effect when an enemy is under the aoe
    private float slowEffect;

    // The element the enemies will be recieving damage from
    private PlayerProjectile.SpellElement element;
    private float radius;
    private string spellName = string.Empty;
    private List<GameObject> _affectedNPCs = new List<GameObject>();
    /// <summary>
    /// Setup the aoe damage properties 
    /// </summary>
    /// <param name="aoe_"> The squared radius of the damage area</param>
    /// <param name="damage_">The damage the enemies will recieve</param>
    /// <param name="damageTime_">The interval between spell tick damage</param>
    /// <param name="lifeTime_">The duration of the aoe before it despawns</param>
    /// <param name="_slowEffect">The rate at which NPCs will be slowed</param>
    /// <param name="_element">The element of the spell casted</param>
    /// <param name="s_name">The spell casted</param>
    public void Setup(float aoe_, float damage_, float damageTime_, float lifeTime_, float _slowEffect,
                              PlayerProjectile.SpellElement _element, string s_name,AudioClip clip = null)
    {
        // Lifetime is raised to at least one interval. The first tick fires on the first frame
        // anyway, because damageTime starts at the interval and only reaches 0 after it elapses.
        if (damageTime_ > lifeTime_)
        {
            lifeTime_ = damageTime_;
        }
        spellName = s_name;
        element = _element;
        aoeSquared = aoe_;
        radius = Mathf.Sqrt(aoeSquared);
        damage = damage_;
        damageTime = damageTime_;
        // Kept separately because damageTime counts down and is refilled from this.
        damageInterval = damageTime_;
        timeToLive = lifeTime_;
        slowEffect = _slowEffect;
		if(null!=clip)
		{
			sound.clip = clip;
		}
    }
	
	// Update is called once per frame
	void Update ()
	{
		if (GameManager.GetInstance ().paused)
			return;

		timeToLive -= Time.deltaTime;

		// Delay check between damage ticks
		if(damageTime<=0)
		{
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            
			// The sound stays on only while at least one enemy is inside on a tick.
			sound.Active = false;
			
			foreach (GameObject e in enemies)
			{
                // If the player or enemy is within damage aoe and is within range
                if (VectorExtensions.SquaredDistance(this.gameObject.transform.position, e.transform.position) <= aoeSquared)
				{
					sound.Active = true;
		   			
		   			NpcStats npc = e.GetComponent<NpcStats>();

                    if (npc)
                    {
                        // Damage the enemy
                        npc.OnDamage(0, e.transform.position, element,damage, false);
                        
                        if (npc.isAlive == false)
                        {
                           SpellStatTracker.SpellKill(spellName);
						}
                    }
                    else
                    {
                        // An enemy-tagged object without stats is neither slowed nor tracked.
                        continue;
                    }

                    // Slow unslowed enemies 
                    if (slowEffect > 0 && !_affectedNPCs.Contains(e))
                    {
						// Infinite slow; it is lifted only when the enemy leaves the zone or the
						// zone expires.
						npc.Slow(Mathf.Infinity, slowEffect);
						npc.condition.SetCondition(ConditionSprite.Conditions.Slow, Mathf.Infinity ,false);
					}
                    else if (element == PlayerProjectile.SpellElement.Fire)
                    {
                        npc.condition.SetCondition(ConditionSprite.Conditions.Burn, Mathf.Infinity ,true);
					}
                    // Apply the conditions on already slowed enemies
                    else if (element == PlayerProjectile.SpellElement.Poison)
                    {
                        npc.condition.SetCondition(ConditionSprite.Conditions.Poison, Mathf.Infinity,true);
					}
                    // Added on every tick while inside, so the list can hold the same enemy
                    // several times. Exit handling removes one entry at a time.
                    _affectedNPCs.Add(e);
                }
				// For npc's that have exited the aoe
				for (int i = _affectedNPCs.Count - 1; i >= 0; i--)
				{
					if (VectorExtensions.SquaredDistance(_affectedNPCs[i].transform.position, this.transform.position) > aoeSquared)
					{
						_affectedNPCs[i].GetComponent<NpcStats>().ResetSpeed();
						if (slowEffect > 0 || element == PlayerProjectile.SpellElement.Fire || element == PlayerProjectile.SpellElement.Poison)
						{
							_affectedNPCs[i].GetComponent<NpcStats>().condition.ResetCondition();
						} 
						_affectedNPCs.Remove(_affectedNPCs[i]);
					}
				}
			}

			damageTime = damageInterval;
		}
		else
		{
			damageTime -= Time.deltaTime;
		}
		
        sound.SoundUpdate();

        if (timeToLive < 0)
        {
            for (int i = _affectedNPCs.Count - 1; i >= 0; i--)
            {
                if (_affectedNPCs[i] && _affectedNPCs[i].GetComponent<NpcStats>())
                {
                    _affectedNPCs[i].GetComponent<NpcStats>().ResetSpeed();
                    if (_affectedNPCs[i].GetComponent<NpcStats>().condition)
                    {
                        _affectedNPCs[i].GetComponent<NpcStats>().condition.ResetCondition();
                    }
                    _affectedNPCs.Remove(_affectedNPCs[i]);
                }
            }
			// Removes only this component; the pooled explosion object is then despawned.
			Destroy (this);
			PoolManager.Despawn (this.gameObject, 0);
		}
	}

	private void OnDrawGizmos()
	{
		// The stored value is squared, so the square root gives the real radius.
		Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(aoeSquared));
	}
}
