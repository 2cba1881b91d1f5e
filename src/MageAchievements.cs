#if UNITY_ANDROID

    using GooglePlayGames;
    using GooglePlayGames.BasicApi;

#endif

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class MageAchievements : MonoBehaviour {

	public bool initialized = false;

    public static MageAchievements aID;

    private static MageAchievements o_instance;
	public static MageAchievements Instance { get { return o_instance; } }

	public static string gameCenterName = "A Warrior";

    void Awake () { o_instance = this; }

    public void Initialize () {
		if (initialized) {
			return;
		}

        initialized = true;
        aID = this;

        #if UNITY_ANDROID
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        #endif

		Social.localUser.Authenticate (
            (bool success) => {});
    }

    public void UpdateLeaderboards(int score, int distance, int kills, int timeSurvived)
    {
    }

    /// <summary>
    /// Boss and area achievements
    /// </summary>
    public void WelcomeMage     ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_WELCOME_MAGE>",          100.00, (bool s) => {}); }
    public void BurningSandsReward () { Social.ReportProgress ("<ACHIEVEMENT_ID_BURNING_SANDS_REWARD>",    100.00, (bool s) => {}); }
    public void FrostWindReward     () { Social.ReportProgress ("<ACHIEVEMENT_ID_FROST_WIND_REWARD>",      100.00, (bool s) => {}); }
    public void BlackWoodsReward    () { Social.ReportProgress ("<ACHIEVEMENT_ID_BLACK_WOODS_REWARD>",     100.00, (bool s) => {}); }
    public void KrakenReachReward    () { Social.ReportProgress ("<ACHIEVEMENT_ID_KRAKEN_REACH_REWARD>",   100.00, (bool s) => {}); }
    public void DragonHoldReward    () { Social.ReportProgress ("<ACHIEVEMENT_ID_DRAGON_HOLD_REWARD>",     100.00, (bool s) => {}); }

    /// <summary>
    /// Power achievements
    /// </summary>
    public void FireBlaster         ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_FIRE_BLASTER>", 100.00, (bool s) => {}); }
    public void OutOfThisWorld      ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_OUT_OF_THIS_WORLD>", 100.00, (bool s) => {}); }
    public void ParallelUniverse    ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_PARALLEL_UNIVERSE>", 100.00, (bool s) => {}); }
    public void FireMage            ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_FIRE_MAGE>", 100.00, (bool s) => {}); }
    public void FrostMage           ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_FROST_MAGE>", 100.00, (bool s) => {}); }
    public void ArcaneMage           ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_ARCANE_MAGE>", 100.00, (bool s) => {}); }
	public void Necromancer         ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_NECROMANCER>", 		100.00, (bool s) => {}); }
    public void ArchMage            ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_ARCH_MAGE>", 100.00, (bool s) => {}); }
    public void CatchingFire        ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_CATCHING_FIRE>", 100.00, (bool s) => {}); }
	public void WinterIsComing 		()		{ Social.ReportProgress ("<ACHIEVEMENT_ID_WINTER_IS_COMING>",	100.00, (bool s) => {}); }
    public void Electro             ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_ELECTRO>",           100.00, (bool s) => {}); }
	public void Shielded 			()		{ Social.ReportProgress ("<ACHIEVEMENT_ID_SHIELDED>", 			100.00, (bool s) => {}); }

    /// <summary>
    /// Monsters achievements
    /// </summary>
	public void KilledGoblin        ()      {
		int count = PlayerPrefs.GetInt("stat_goblinKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GOBLIN_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GOBLIN_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GOBLIN_500>", 100.00, (bool s) => {}); }
	}
	public void KilledRat           ()      {
		int count = PlayerPrefs.GetInt("stat_ratKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RAT_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RAT_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RAT_500>", 100.00, (bool s) => {}); }
	}
	public void KilledWorm          ()      {
		int count = PlayerPrefs.GetInt("stat_wormKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WORM_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WORM_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WORM_500>", 100.00, (bool s) => {}); }
	}
    public void KilledWolf          ()      {
		int count = PlayerPrefs.GetInt("stat_wolfKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WOLF_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WOLF_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_WOLF_500>", 100.00, (bool s) => {}); }
	}
    public void KilledSpider        ()      {
		int count = PlayerPrefs.GetInt("stat_spiderKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SPIDER_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SPIDER_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SPIDER_500>", 100.00, (bool s) => {}); }
	}
    public void KilledScorpion      ()      {
		int count = PlayerPrefs.GetInt("stat_scorpionKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SCORPION_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SCORPION_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SCORPION_500>", 100.00, (bool s) => {}); }
	}
    public void KilledSkeleton      ()      {
		int count = PlayerPrefs.GetInt("stat_skeletonKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SKELETON_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SKELETON_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_SKELETON_500>", 100.00, (bool s) => {}); }
	}
    public void KilledMinotaur      ()      {
		int count = PlayerPrefs.GetInt("stat_minoKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_MINOTAUR_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_MINOTAUR_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_MINOTAUR_500>", 100.00, (bool s) => {}); }
	}
	public void KilledGiant         ()      {
		int count = PlayerPrefs.GetInt("stat_giantKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GIANT_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GIANT_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_GIANT_500>", 100.00, (bool s) => {}); }
	}
    public void KilledRatkin        ()      {
		int count = PlayerPrefs.GetInt("stat_ratkinKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RATKIN_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RATKIN_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_RATKIN_500>", 100.00, (bool s) => {}); }
	}
    public void KilledImp           ()      {
		int count = PlayerPrefs.GetInt("stat_impKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_IMP_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_IMP_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_IMP_500>", 100.00, (bool s) => {}); }
	}
	public void KilledLizard        ()      {
		int count = PlayerPrefs.GetInt("stat_lizardKilled");
		if (count == 10) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_LIZARD_10>", 100.00, (bool s) => {}); }
		if (count == 50) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_LIZARD_50>", 100.00, (bool s) => {}); }
		if (count == 500) 	{ Social.ReportProgress("<ACHIEVEMENT_ID_LIZARD_500>", 100.00, (bool s) => {}); }
	}
	public void KilledKerberus      ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_KERBERUS>", 100.00, (bool s) => {}); }
	public void KilledStyx          ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_STYX>", 100.00, (bool s) => {}); }
	public void KilledSylkar        ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_SYLKAR>", 100.00, (bool s) => {}); }
	public void KilledScorn         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_SCORN>", 100.00, (bool s) => {}); }
	public void KilledDrax          ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_DRAX>", 100.00, (bool s) => {}); }
	public void KilledSmok          ()      { Social.ReportProgress("<ACHIEVEMENT_ID_KILLED_SMOK>", 100.00, (bool s) => {}); }


    /// <summary>
    /// Coins achievements
    /// </summary>
    public void Shiny           ()      { Social.ReportProgress ("<ACHIEVEMENT_ID_SHINY>",             100.00, (bool s) => {}); }
    public void TreasurePick    ()      { Social.ReportProgress("<ACHIEVEMENT_ID_TREASURE_PICK>",          100.00, (bool s) => {}); }
    public void DrinkMe         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_DRINK_ME>",          100.00, (bool s) => {}); }
    public void Cheater         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_CHEATER>",          100.00, (bool s) => {}); }
    public void Died            ()      { Social.ReportProgress("<ACHIEVEMENT_ID_DIED>",               100.00, (bool s) => {}); }
    public void Rich            ()      { Social.ReportProgress("<ACHIEVEMENT_ID_RICH>",               100.00, (bool s) => {}); }
    public void Wealthy         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_WEALTHY>",            100.00, (bool s) => {}); }
    public void Erudite         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_ERUDITE>",          100.00, (bool s) => {}); }


    /// <summary>
    /// Experience achievements
    /// </summary>
    public void Level10         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_LEVEL_10>",           100.00, (bool s) => {}); }
    public void Level20         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_LEVEL_20>",           100.00, (bool s) => {}); }
    public void Level30         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_LEVEL_30>",           100.00, (bool s) => {}); }
    public void Level40         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_LEVEL_40>",           100.00, (bool s) => {}); }
    public void Murderer        ()      { Social.ReportProgress("<ACHIEVEMENT_ID_MURDERER>",           100.00, (bool s) => {}); }
    public void Massacre        ()      { Social.ReportProgress("<ACHIEVEMENT_ID_MASSACRE>",           100.00, (bool s) => {}); }
    public void Butcher         ()      { Social.ReportProgress("<ACHIEVEMENT_ID_BUTCHER>",            100.00, (bool s) => {}); }
    public void Savior          ()      { Social.ReportProgress("<ACHIEVEMENT_ID_SAVIOR>",             100.00, (bool s) => {}); }
}
