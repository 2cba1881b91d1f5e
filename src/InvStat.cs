using UnityEngine;
using System.Collections.Generic;  // IList<>, List<>
using System.Text;  // StringBuilder

/// <summary>
/// Inventory stat modifier. Has an ID, amount, and some helper functions.
/// </summary>

[System.Serializable]
public class InvStat
{
	/// <summary>
	/// Unity stores enum fields as ints, so reordering these changes saved values and the sort keys
	/// below.
	/// </summary>
	public enum Identifier
	{
		Speed,                                  // S
		Damage,                                 // Damage modifier, like a power damage of a bow
		Crit,                                   // C
		Fire,                                   // FD
		Ice,                                    // ID
		Lightning,                              // LD
		Poison,                                 // PD
		ResidualRange,                          // RR
		ResidualDuration,                       // RD
		Armor,                                  // A
		Health,                                 // H
		Other,
	}

	public enum Modifier
	{
		Added,
		Percent,
	}

	/// <summary>
	/// The stat ID dictates what exactly this modifier will affect and how.
	/// </summary>

	public Identifier id;

    /// <summary>
    /// How the bonus gets applied.
    /// </summary>
    
    public Modifier modifier;
    
	public int amount;

	/// <summary>
	/// Helper method -- get the name of the specified ID.
	/// </summary>

	static public string GetName (Identifier i)
	{
		return i.ToString();
	}

    /// <summary>
    /// Returns null for Other.
    /// </summary>
    static public string GetDescription (Identifier i)
    {
        switch (i)
        {
			case Identifier.Speed:
				return "Speed modifies spellSpeedModifier";
			case Identifier.Fire:
				return "Fire increases fire Damage";
			case Identifier.Ice:
				return "Ice increases Ice Damage";
			case Identifier.Lightning:
				return "Lightning increases Lightning Damage";
			case Identifier.Poison:
				return "Poison increases Poison Damage";
			case Identifier.ResidualRange:
				return "ResidualRange increases Residual Damage Range";
			case Identifier.ResidualDuration:
				return "ResidualDuration increases Residual Damage Duration";
           	case Identifier.Damage:
				return "Damage modifies damageModifier";
     		case Identifier.Crit:
				return "Crit modifies criticalChanceModifier";
			case Identifier.Armor:
				return "Armor protects from damage";
			case Identifier.Health:
				return "Health modifies lifeModifier";
        }
        return null;
    }

	/// <summary>
	/// Builds a sort key: Armor first (−10000), then Damage (−5000), then the rest in enum order.
	/// Within an id, negative amounts get +1000 and Percent gets +100. For example, Armor Added 5
	/// gives 9−10000 = −9991, Armor Percent gives −9891, negative Armor gives −8991, and Damage
	/// gives −4999.
	/// </summary>
	static public int CompareArmor (InvStat a, InvStat b)
	{
		int idA = (int)a.id;
		int idB = (int)b.id;

		if (a.id == Identifier.Armor) idA -= 10000;
		else if (a.id == Identifier.Damage) idA -= 5000;

		if (b.id == Identifier.Armor) idB -= 10000;
		else if (b.id == Identifier.Damage) idB -= 5000;

		if (a.amount < 0) idA += 1000;
		if (b.amount < 0) idB += 1000;

		if (a.modifier == Modifier.Percent) idA += 100;
		if (b.modifier == Modifier.Percent) idB += 100;

		if (idA < idB) return -1;
		if (idA > idB) return 1;
		return 0;
	}

	/// <summary>
	/// Same as CompareArmor, but with Damage and Armor swapped, so Damage sorts first.
	/// </summary>
	static public int CompareWeapon (InvStat a, InvStat b)
	{
		int idA = (int)a.id;
		int idB = (int)b.id;

		if (a.id == Identifier.Damage) idA -= 10000;
		else if (a.id == Identifier.Armor) idA -= 5000;

		if (b.id == Identifier.Damage) idB -= 10000;
		else if (b.id == Identifier.Armor) idB -= 5000;

		if (a.amount < 0) idA += 1000;
		if (b.amount < 0) idB += 1000;

		if (a.modifier == Modifier.Percent) idA += 100;
		if (b.modifier == Modifier.Percent) idB += 100;

		if (idA < idB) return -1;
		if (idA > idB) return 1;
		return 0;
	}
}
