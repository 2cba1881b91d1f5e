using UnityEngine;

/// <summary>
/// Writes statistics straight into PlayerPrefs, so readers such as ChallengeManager see a new
/// value as soon as UpdateStat returns.
/// </summary>
public class StatisticsTracker {

	private static StatisticsTracker m_instance;
	/// <summary>
	/// Made on first use.
	/// </summary>
	public static StatisticsTracker Instance {
		get {
			if (m_instance == null) {
				m_instance = new StatisticsTracker();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// PlayerLevel stores value as the level; each kill stat adds value to its counter.
	/// </summary>
	public void UpdateStat(StatType stat, int value) {
		string key = GetKey(stat);
		if (stat == StatType.PlayerLevel) {
			PlayerPrefs.SetInt(key, value);
		} else {
			PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
		}
	}

	private static string GetKey(StatType stat) {
		switch (stat) {
		case StatType.PlayerLevel:		return "stat_playerLevel";
		case StatType.KilledGoblin:		return "stat_goblinKilled";
		case StatType.KilledRat:		return "stat_ratKilled";
		case StatType.KilledWorm:		return "stat_wormKilled";
		case StatType.KilledWolf:		return "stat_wolfKilled";
		case StatType.KilledSpider:		return "stat_spiderKilled";
		case StatType.KilledScorpion:	return "stat_scorpionKilled";
		case StatType.KilledSkeleton:	return "stat_skeletonKilled";
		case StatType.KilledMinotaur:	return "stat_minoKilled";
		case StatType.KilledGiant:		return "stat_giantKilled";
		case StatType.KilledRatkin:		return "stat_ratkinKilled";
		case StatType.KilledImp:		return "stat_impKilled";
		case StatType.KilledLizardMan:	return "stat_lizardKilled";
		case StatType.KilledHuman:		return "stat_humanKilled";
		case StatType.KilledVampire:	return "stat_vampireKilled";
		case StatType.KilledCrab:		return "stat_crabKilled";
		case StatType.KilledBeholder:	return "stat_beholderKilled";
		case StatType.KilledKerberus:	return "stat_kerberusKilled";
		case StatType.KilledStyx:		return "stat_styxKilled";
		case StatType.KilledScorn:		return "stat_scornKilled";
		case StatType.KilledSylkar:		return "stat_sylkarKilled";
		case StatType.KilledDrax:		return "stat_draxKilled";
		case StatType.KilledSmok:		return "stat_smokKilled";
		}
		return "stat_" + stat.ToString();
	}
}
