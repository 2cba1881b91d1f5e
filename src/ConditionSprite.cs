/*
 * Tracks one timed status condition for the NpcStats on the same object, playing a matching
 * particle effect and, for Burn and Poison, dealing damage once per second. SetCondition starts a
 * condition and its timer; Update counts the timer down while the game isn't paused and calls
 * ResetCondition when it runs out, which stops every effect. Update and SetCondition rely on the
 * npc reference fetched in Start.
 */
using UnityEngine;

public class ConditionSprite : MonoBehaviour {

	public ParticleSystem conditionSprite ;
	private NpcStats npc;

	public enum Conditions{

		None,
		Poison,
		Slow,
		Burn,
		Freeze,
	};
	
	public Conditions currentCondition = Conditions.None;
	public bool statusEffect;

	public ParticleSystem burningEffect ;	
	public ParticleSystem frozenEffect ;
	public ParticleSystem poisonEffect ;
	public ParticleSystem slowEffect ;

	private float conditionDuration = 0 ;
	private float damageTick = 1;
	private float damage = 1 ;
	private bool overrideDamage = false ;

	// Use this for initialization
	void Start () {

		npc = GetComponent<NpcStats>();

		ResetCondition ();
	}
	
	// Update is called once per frame
	void Update () {

		if(GameManager.GetInstance().paused)
		{
			return;
		}
	
		if(conditionDuration > 0)
		{
				conditionDuration -= Time.deltaTime ;	
			
			if((currentCondition == Conditions.Burn) || (currentCondition == Conditions.Poison))
			{
				// When the caller passed damageOverride, Burn and Poison still show their effect
				// but deal no tick damage here.
				if(!overrideDamage)
				{
					// Only counts down while the NPC is dead or the second hasn't passed; with
					// damage 1, a 3-second burn on a live NPC deals about three hits.
					if(!npc.isAlive || (damageTick > 0))
					{
						damageTick -= Time.deltaTime ;
					}
					else
					{
						PlayerProjectile.SpellElement element = PlayerProjectile.SpellElement.Fire ;
	
						if((currentCondition == Conditions.Poison))
						{
							element = PlayerProjectile.SpellElement.Poison ;
						}
						
						npc.OnDamage(0,transform.position,element , damage,false);
						damageTick = 1 ;

					}
				}
			}
		}else{
			ResetCondition();
		}
	}

	public void ResetCondition()
	{
		currentCondition = Conditions.None;
		conditionDuration = 0 ;
		damageTick = 1;

		if(burningEffect)
		{
			burningEffect.Stop();
		}
		
		if(frozenEffect)
		{
			frozenEffect.Stop();
		}

		if(poisonEffect)
		{
			poisonEffect.Stop();
		}

		if(slowEffect)
		{
			slowEffect.Stop();
		}
	}

	public void SetCondition(Conditions newcondition ,float duration ,bool damageOverride = false)
	{
			// None is ignored, so passing it leaves any current condition running.
			if(newcondition != Conditions.None)
		{
			overrideDamage = damageOverride ;
			currentCondition = newcondition;

			statusEffect = true;
			
			conditionDuration = duration;
			
			switch(currentCondition)
			{
			case Conditions.None:
				break;
			case Conditions.Freeze:
				if(frozenEffect)
				{
					if(!npc.immunity.isSlowImmune)
					{
					frozenEffect.Play();
					}
				}
				// Calls npc.Slow for the full duration whether or not the frozen effect exists or
				// the slow-immunity check above passed.
				npc.Slow(duration, 1);

				break;
			case Conditions.Burn:
				if(burningEffect)
				{
					if(!npc.immunity.isFireImmune)
					{
					burningEffect.Play ();
					}
				}
				break;
			case Conditions.Poison:
				if(poisonEffect)
				{
					if(!npc.immunity.isPoisonImmune)
					{
					poisonEffect.Play ();
					}
				}
				break;
			case Conditions.Slow:
				if(slowEffect)
				{
					if(!npc.immunity.isSlowImmune)
					{
					slowEffect.Play ();
					}
				}
				break;
				
			}
			damageTick = 1;
			
		}	
	}
}
