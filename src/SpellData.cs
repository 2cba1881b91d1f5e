/*
 * Holds one spell's fixed stats: name, rank, damage range, mana cost, elemental damage range and
 * element, unlock rank, flavor text, area damage and cooldown. The constructor copies its twelve
 * arguments into private fields. Each field is exposed only through a get-only property, so no
 * value can change after construction.
 */
using UnityEngine;

public class SpellData
{
    private string spellName;
    private int spellRank;
    private int minSpellDamage;
    private int maxSpellDamage;
    private int manaCost;

    private int minElemDamage;
    private int maxElemDamage;
    private PlayerProjectile.SpellElement element;
    private int unlockRank;

    private string flavorText;
    private float aoeDamage;
    private float coolDown;

    /// <summary>
    /// Stores each argument as given, with no check that minimums stay below maximums or that costs
    /// are non-negative. aoeDps is stored in aoeDamage and read back through AoeDps.
    /// </summary>
    public SpellData(string name, int rank, int minDam, int maxDamage, int mana, int minElem, int maxElem, PlayerProjectile.SpellElement elem, int unlock, string flavor, float aoeDps, float cooldowntime)
    {
        spellName = name;
        spellRank = rank;

        minSpellDamage = minDam;
        maxSpellDamage = maxDamage;
        manaCost = mana;

        minElemDamage = minElem;
        maxElemDamage = maxElem;
        element = elem;
        unlockRank = unlock;

        flavorText = flavor;
        aoeDamage = aoeDps;
        coolDown = cooldowntime;
    }

    public string SpellName { get { return spellName; }}
    public string FlavorText { get { return flavorText; }}
    public int SpellRank { get { return spellRank; }}
    public int MinSpellDamage { get { return minSpellDamage; }}
    public int MaxSpellDamage { get { return maxSpellDamage; }}
    public int ManaCost { get { return manaCost; } }
    public float CoolDown { get { return coolDown; } }
    public int MinElemDamage { get { return minElemDamage; }}
    public int MaxElemDamage { get { return maxElemDamage; }}
    public float AoeDps { get { return aoeDamage; } }
    public PlayerProjectile.SpellElement Element { get { return element; }}
    public int UnlockRank { get { return unlockRank; }}
}
