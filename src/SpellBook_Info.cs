/*
 * Shows fixed damage and mana cost values on a spell icon's labels, tinted with attrTextColor, and
 * stores the deltaTime of each long-tap gesture in pressDuration. The long-tap handler is attached
 * to the static EasyTouch event only while the component is enabled.
 */
using UnityEngine;
/* The spellbook info of the gameobject it's attached to. 
 * Use: Attach to a spell icon.
 */

public class SpellBook_Info : MonoBehaviour
{

    public Color attrValueColor = new Color(0.357f, 0.369f, 0.431f,1.0f);
    public Color attrTextColor = new Color(0.357f, 0.369f, 0.431f, 1.0f);

    public GameObject spellStatBox;
    public UILabel damageLabel;
    public UILabel manaCostLabel;
    private PlayerProjectile projectile;
    public float pressDuration = 0;

	// Use this for initialization
	void Start ()
	{
        int damage = 100;
        if (damageLabel != null)
		{
			// The [-] tag ends the colour span, so any text after it keeps its own colour.
			damageLabel.text = "[" + NGUIText.EncodeColor( attrTextColor) + "]"+damage+"[-]";
		}

        int manaCost = 100;
        if (manaCostLabel != null)
        {
            manaCostLabel.text = "[" + NGUIText.EncodeColor(attrTextColor) + "]"+ manaCost + "[-]";
        }
    }

    void OnEnable()
    {
        // Each enable adds one subscription, and OnDisable removes it again.
        EasyTouch.On_LongTapStart += OnLongTap;
    }
    void DisableTouchInput()
    {
        EasyTouch.On_LongTapStart -= OnLongTap;
    }
    void OnDisable()
    {
        DisableTouchInput();
    }
    
    void OnLongTap(Gesture press)
    {
            Hold(press.deltaTime);
    }
    private void Hold(float tapAndHold)
    {
        pressDuration = tapAndHold;
    }
}
