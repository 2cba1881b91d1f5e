/*
 * Loads a comma-separated spell table from a Resources text asset chosen by localization code,
 * builds a SpellData per row and files it into one list per element. Start publishes the component
 * through the static instance and then runs Initialize, so lookups made before that see empty
 * lists. GetData searches only the list for the requested element by name and rank, while
 * GetUnlockLevel searches all four lists by name alone. Initialize only appends, so a second call
 * adds each row again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;

public class SpellDatabase : MonoBehaviour {
    public static SpellDatabase instance;
    string localizationCode = "en";
    TextAsset spellData;
    static Dictionary<string, int> nb;

    public List<SpellData> fireSpells = new List<SpellData>();
    public List<SpellData> iceSpells = new List<SpellData>();
    public List<SpellData> lightningSpells = new List<SpellData>();
    public List<SpellData> poisonSpells = new List<SpellData>();

    void Start() {
        instance = this;
        Initialize();
    }

    /// <summary>
    /// Rank 0 returns null without logging; otherwise the first entry matching both name and rank
    /// wins, and a miss logs an error unless dontShowError is set.
    /// </summary>
    public SpellData GetData(string name, int rank, PlayerProjectile.SpellElement element, bool dontShowError = false) {
        if (rank == 0) {
            return null;
        }

        List<SpellData> spells = new List<SpellData>();
        switch (element) {
            case PlayerProjectile.SpellElement.Fire: spells = fireSpells; break;
            case PlayerProjectile.SpellElement.Ice: spells = iceSpells; break;
            case PlayerProjectile.SpellElement.Lightning: spells = lightningSpells; break;
            case PlayerProjectile.SpellElement.Poison: spells = poisonSpells; break;
        }
        
        foreach (SpellData spell in spells) {
            if (!spell.SpellName.Equals(name)) {
                continue;
            }
            if (spell.SpellRank == rank) {
                return spell;
            }
        }
        if (!dontShowError) {
            Debug.LogError("SpellDataBase::Error::No spell entry found for " + name + ". Make sure Data is properly added to the SpellData.txt file.");
        }
        return null;
    }

    public void Initialize() {
        // With the default code this loads the asset "SpellData_en"; if it is missing the cast
        // yields null and reading its text throws into the catch below.
        spellData = Resources.Load("SpellData_" + localizationCode) as TextAsset;
        try {
            string line;
            StringReader strData = new StringReader(spellData.text);
            // Discards the header row.
            strData.ReadLine();

            while ((line = strData.ReadLine()) != null) {
                // Plain comma split, so fields cannot hold commas. Columns, in SpellData's
                // constructor order: name, rank, min damage, max damage, mana cost, min elemental,
                // max elemental, element, unlock level, flavour text, aoe dps, cooldown.
                string[] data = line.Split(',');

                // An unrecognised element name falls back to Fire.
                PlayerProjectile.SpellElement element = PlayerProjectile.SpellElement.Fire;
                switch (data[7]) {
                    case "Fire":        element = PlayerProjectile.SpellElement.Fire; break;
                    case "Ice":         element = PlayerProjectile.SpellElement.Ice; break;
                    case "Lightning":   element = PlayerProjectile.SpellElement.Lightning; break;
                    case "Poison":      element = PlayerProjectile.SpellElement.Poison; break;
                }

                string name = data[0];
                // A non-numeric field or a row with fewer than twelve columns throws, which ends
                // the whole loop; rows already added stay loaded.
                int rank = int.Parse(data[1]);
                int minSpellDamage = int.Parse(data[2]);
                int maxSpellDamage = int.Parse(data[3]);
                int manaCost = int.Parse(data[4]);
                int minElemDamage = int.Parse(data[5]);
                int maxElemDamage = int.Parse(data[6]);

                int unlockLevel = int.Parse(data[8]);

                string flavorText = data[9];
                // Invariant culture makes "0.5" parse the same whatever the device locale.
                float aoeDps = float.Parse(data[10], CultureInfo.InvariantCulture);
                float coolDown = float.Parse(data[11], CultureInfo.InvariantCulture);

                SpellData spell = new SpellData(name, rank, minSpellDamage, maxSpellDamage, manaCost, minElemDamage, maxElemDamage, element, unlockLevel, flavorText, aoeDps, coolDown);

                switch (spell.Element) {
                    case PlayerProjectile.SpellElement.Fire: fireSpells.Add(spell); break;
                    case PlayerProjectile.SpellElement.Ice: iceSpells.Add(spell); break;
                    case PlayerProjectile.SpellElement.Lightning: lightningSpells.Add(spell); break;
                    case PlayerProjectile.SpellElement.Poison: poisonSpells.Add(spell); break;
                }
            }
        }
        catch (Exception e) {
            // Only the message is logged; no exception escapes Initialize.
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Returns UnlockRank of the first entry with this name, checking fire, ice, lightning then
    /// poison, whatever its rank; -1 if none match.
    /// </summary>
    public int GetUnlockLevel(string spellName) {
        List<SpellData> spells = new List<SpellData>();
        spells.AddRange(fireSpells);
        spells.AddRange(iceSpells);
        spells.AddRange(lightningSpells);
        spells.AddRange(poisonSpells);
        foreach (SpellData spell in spells) {
            if (spell.SpellName.Equals(spellName)) {
                return spell.UnlockRank;
            }
        }
        return -1;
    }
}
