using UnityEngine;

/// <summary>
/// Kill counts per spell for the spell achievements. Each counter is saved under
/// "stat_" + spell name + "Kills"; the best multikill per spell under "stat_" + spell name +
/// "Multikills".
/// </summary>
public static class SpellStatTracker {
	public static int fireSlashKills;
	public static int fireBallKills;
	public static int lavaBeamKills;
	public static int meteorKills;
	public static int hydraKills;
	public static int coldSnapKills;
	public static int frostBlastKills;
	public static int frostBeamKills;
	public static int blizzardKills;
	public static int zapKills;
	public static int lightningFluxKills;
	public static int energyShieldKills;
	public static int obeliskKills;
	public static int blackHoleKills;
	public static int spiderSwarmKills;
	public static int cursedGraspKills;
	public static int poisonBarrageKills;

	private static readonly string[] spellNames = {
		"FireSlash", "FireBall", "LavaBeam", "Meteor", "Hydra",
		"ColdSnap", "FrostBlast", "FrostBeam", "Blizzard",
		"Zap", "LightningFlux", "EnergyShield", "Obelisk", "BlackHole",
		"SpidersSwarm", "CursedGrasp", "PoisonBarrage"
	};

	/// <summary>
	/// Sets every counter to its saved value, 0 when nothing is saved.
	/// </summary>
	public static void LoadSaveData() {
		foreach (string spellName in spellNames) {
			SetKills(spellName, PlayerPrefs.GetInt(KillKey(spellName), 0));
		}
	}

	/// <summary>
	/// Adds one to the saved count of spellName and copies it into that spell's counter.
	/// </summary>
	public static void SpellKill(string spellName) {
		int kills = PlayerPrefs.GetInt(KillKey(spellName), 0) + 1;
		PlayerPrefs.SetInt(KillKey(spellName), kills);
		SetKills(spellName, kills);
	}

	/// <summary>
	/// Saves kills as the spell's best multikill when it beats the saved best.
	/// </summary>
	public static void Multikills(string spellName, int kills) {
		string key = "stat_" + spellName + "Multikills";
		if (kills > PlayerPrefs.GetInt(key, 0)) {
			PlayerPrefs.SetInt(key, kills);
		}
	}

	private static string KillKey(string spellName) {
		return "stat_" + spellName + "Kills";
	}

	private static void SetKills(string spellName, int kills) {
		switch (spellName) {
		case "FireSlash":		fireSlashKills = kills; break;
		case "FireBall":		fireBallKills = kills; break;
		case "LavaBeam":		lavaBeamKills = kills; break;
		case "Meteor":			meteorKills = kills; break;
		case "Hydra":			hydraKills = kills; break;
		case "ColdSnap":		coldSnapKills = kills; break;
		case "FrostBlast":		frostBlastKills = kills; break;
		case "FrostBeam":		frostBeamKills = kills; break;
		case "Blizzard":		blizzardKills = kills; break;
		case "Zap":				zapKills = kills; break;
		case "LightningFlux":	lightningFluxKills = kills; break;
		case "EnergyShield":	energyShieldKills = kills; break;
		case "Obelisk":			obeliskKills = kills; break;
		case "BlackHole":		blackHoleKills = kills; break;
		case "SpidersSwarm":	spiderSwarmKills = kills; break;
		case "CursedGrasp":		cursedGraspKills = kills; break;
		case "PoisonBarrage":	poisonBarrageKills = kills; break;
		}
	}
}
