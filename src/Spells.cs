using UnityEngine;

/// <summary>
/// Base caster that spawns one pooled projectile per shot and blocks further shots until its own
/// cooldown has counted down to zero or below.
/// </summary>
public class Spells : MonoBehaviour {
	public PCManager pc;
	public GameObject prefabSpell;

	PlayerProjectile usedSpell;
	
	//This variable holds the time (in seconds) at which this spell was last fired.
	protected float _lastFired;
	
	// The other variables are protected as they should only be accessed from this class or its subclasses
	// we use mixed capital and lowercase with an underscore as per http://unity3d.com/support/documentation/Manual/Coding%20Conventions.html
	protected Vector3 _targetPos;
	protected float _cooldownTime;
    public float _manaCost;

    public virtual bool IsUtilitySpell()
    {
        return false;
    }

    /// <summary>
    /// Fails while any cooldown remains or while the caster's GameObject is inactive.
    /// </summary>
    public bool CanFire()
    {
        bool isActive = gameObject.active;
        // Cannot Fire if reload is still running or spellcaster is not in the active state
        if (_cooldownTime > 0f || isActive != true)
        {
            return false;
        }
        return true;
    }

    public virtual bool Fire(Vector3 targetPos, float cooldown, out GameObject go)
    {
        //go is the bullet created by PoolManager.Spawn;
        //if canFire //then Fire the Spell onto the enemies
        if (CanFire() == false)
        {
            go = null;
            return false;
        }
        // The cooldown is set before spawning, so the next Update already starts counting it down;
        // the length comes from the caller, not from this object.
        _cooldownTime = cooldown;
        _Fire(targetPos, out go);
        return true;
    }
	
	//_Fire is a protected function:
	//  protected - this prevents _Fire from being called outside this class or its subclasses.
	//  _Fire does all the work that's specific to the individual type of weapon: e.g. spawning the bullets
	protected void _Fire(Vector3 targetPos, out GameObject go)
    {
        go = null;
		Vector3 gunLocation = gameObject.transform.position;
		// Both spawn point and target are flattened onto the same weapon depth, so the projectile
		// travels in one plane.
		gunLocation.y = GameManager.weaponDepth;
		go = PoolManager.Spawn(prefabSpell,gunLocation, Quaternion.identity, 0);
		_lastFired = Time.time;

        _targetPos = targetPos;
		_targetPos.y = GameManager.weaponDepth;

        usedSpell = go.GetComponent<PlayerProjectile>();

		// The spawned prefab must carry a PlayerProjectile component, or SetTarget throws.
		PlayerProjectile proj = go.GetComponent<PlayerProjectile>();
		proj.SetTarget(_targetPos);
	}

    void Update()
    {
        UpdateReloadTime();
    }
    protected void UpdateReloadTime()
    {
        // Counts down only while unpaused and stops once at or below zero, so the value can end
        // slightly negative, which CanFire still accepts.
        if(_cooldownTime > 0f )
        {
            if (GameManager.GetInstance().paused == false)
            {
                _cooldownTime -= Time.deltaTime;
            }
        }
    }
}
