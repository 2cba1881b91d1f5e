/*
 * Finds a MagicManager on the same object if none was assigned, then removes this component on the
 * first Start.
 */
using UnityEngine;

public class RnMUI_Assign_SpellSlot : MonoBehaviour 
{	
	public MagicManager				slot;	
	public SpellDatabase			spellDatabase;
	public	int						assignSpell = 0;
	//////////////////////////////////////////////////////////////////////
	
    // Use this for initialization
    void Start () 
	{
		if(slot == null)
		{
			// Falls back to a MagicManager on the same GameObject when none was set in the
			// inspector.
			slot = (MagicManager)GetComponent(typeof(MagicManager));
		}
		
		if(slot == null || spellDatabase == null)
		{
			this.Destruct();
			return;
		}
		
		// Both branches end in Destruct, so this component never lives past its first Start.
		this.Destruct();
	}	
	
	//////////////////////////////////////////////////////////////////////
	#region	"DESTRUCTOR"
	//////////////////////////////////////////////////////////////////////	
	private void	Destruct()
	{
		DestroyImmediate(this);
	}
	//////////////////////////////////////////////////////////////////////		
	#endregion	
	//////////////////////////////////////////////////////////////////////	
}
