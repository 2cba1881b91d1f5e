/*
 * Grants achievements and XP rewards by reading progress counters and flags stored in PlayerPrefs,
 * and records each grant back into PlayerPrefs. Update polls every frame: it checks the per-school
 * flag sets, then the four school markers for the combined reward, then the total kill count
 * against four tiers. Each grant first writes a marker key, so later frames skip it. The
 * per-creature methods read their own counter and act only when it equals exactly 1, 10, 50 or
 * 500. Every reward takes the same route: toggle a popup, set its label, add XP through PCManager
 * and play a sound.
 */
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and returned by Instance; it stays null until an Awake has run, and a later
	/// instance overwrites an earlier one.
	/// </summary>
	private static ChallengeManager o_instance;

	/// <summary>
	/// Toggled only on a creature's first recorded kill, with loreText naming the new entry.
	/// </summary>
	public TweenAlpha lorePopup;
	/// <summary>
	/// Shared by all XP rewards in this class; rewardText is rewritten before or after each toggle
	/// to show the amount.
	/// </summary>
	public TweenAlpha achievementPopup;

	public UILabel loreText;
	public UILabel rewardText;

	/// <summary>
	/// scribeSound goes with lore popups and rewardSound with XP rewards; both play at this
	/// object's position.
	/// </summary>
	public AudioClip scribeSound;
	public AudioClip rewardSound;

	/// <summary>
	/// Hidden in Awake; nothing in this class makes it active again.
	/// </summary>
	public GameObject gameCenterIcon;

	public static ChallengeManager Instance
	{
	get
	{
	    return o_instance;
	}
	}

	/// <summary>
	/// Registers the singleton before any other script's Start can read Instance, and hides the
	/// icon as the scene loads.
	/// </summary>
	void Awake()
	{
		o_instance = this;
		gameCenterIcon.SetActive(false);
	}

	/// <summary>
	/// Runs each frame, so every check must be idempotent. Each block tests HasKey on its own
	/// marker and writes that marker before rewarding. The stored value 0 is never read; only the
	/// key's existence matters.
	/// </summary>
	void Update()
	{


	// The fire set needs five flag keys, FireMage1 through FireMage5. A missing one keeps the
	// whole block idle, whatever the other keys hold.
	if (PlayerPrefs.HasKey("FireMage1") && PlayerPrefs.HasKey("FireMage2") && PlayerPrefs.HasKey("FireMage3") && PlayerPrefs.HasKey("FireMage4") && PlayerPrefs.HasKey("FireMage5"))
	{
		if (!PlayerPrefs.HasKey("FireMageComplete"))
		{
		// The marker is written before the rewards, so the next frame's HasKey check stops a
		// second 500 XP grant.
		PlayerPrefs.SetInt("FireMageComplete", 0);
	    MageAchievements.aID.FireMage();
		    achievementPopup.Toggle();
		    rewardText.text = "500 XP";
		    PCManager.GetInstance().AddXP(500);
		    SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

	}

		// The frost set needs only four flag keys, unlike the five for fire and arcane.
		if (PlayerPrefs.HasKey("FrostMage1") && PlayerPrefs.HasKey("FrostMage2") && PlayerPrefs.HasKey("FrostMage3") && PlayerPrefs.HasKey("FrostMage4"))
		{
			if (!PlayerPrefs.HasKey("FrostMageComplete"))
			{
				PlayerPrefs.SetInt("FrostMageComplete", 0);
				MageAchievements.aID.FrostMage();
				achievementPopup.Toggle();
				rewardText.text = "500 XP";
				PCManager.GetInstance().AddXP(500);
				SoundManager.PlayAudioClip(rewardSound, transform.position);
			}
		}

	if (PlayerPrefs.HasKey("ArcaneMage1") && PlayerPrefs.HasKey("ArcaneMage2") && PlayerPrefs.HasKey("ArcaneMage3") && PlayerPrefs.HasKey("ArcaneMage4") && PlayerPrefs.HasKey("ArcaneMage5"))
		{
			if (!PlayerPrefs.HasKey("ArcaneMageComplete"))
			{
				PlayerPrefs.SetInt("ArcaneMageComplete", 0);
				MageAchievements.aID.ArcaneMage();
				achievementPopup.Toggle();
				rewardText.text = "500 XP";
				PCManager.GetInstance().AddXP(500);
				SoundManager.PlayAudioClip(rewardSound, transform.position);
			}
		}

	// The necromancer set needs three flag keys.
	if (PlayerPrefs.HasKey("NecroMancer1") && PlayerPrefs.HasKey("NecroMancer2") && PlayerPrefs.HasKey("NecroMancer3"))
		{
			if (!PlayerPrefs.HasKey("NecroMancerComplete"))
			{
				PlayerPrefs.SetInt("NecroMancerComplete", 0);
				MageAchievements.aID.Necromancer();
				achievementPopup.Toggle();
				rewardText.text = "500 XP";
				PCManager.GetInstance().AddXP(500);
				SoundManager.PlayAudioClip(rewardSound, transform.position);
			}
		}

	// This depends on the four marker keys the blocks above write. Because those run earlier in
	// the same Update, the frame that completes the last school also grants this 2500 XP reward.
	if (PlayerPrefs.HasKey("NecroMancerComplete") && PlayerPrefs.HasKey("ArcaneMageComplete") && PlayerPrefs.HasKey("FrostMageComplete") && PlayerPrefs.HasKey("FireMageComplete"))
		{
			if (!PlayerPrefs.HasKey("ArchMage"))
			{
				PlayerPrefs.SetInt("ArchMage", 0);
				MageAchievements.aID.ArchMage();
				achievementPopup.Toggle();
				rewardText.text = "2500 XP";
				PCManager.GetInstance().AddXP(2500);
				SoundManager.PlayAudioClip(rewardSound, transform.position);
			}
		}

		// GetInt returns 0 for a missing key, so no tier below fires until the total has been
		// stored. For example, a total of 120 passes the 10 and 100 checks, but not 500 or 1000.
		int killCount = PlayerPrefs.GetInt("totalNPCKilled");

	// A total at or past 10 grants it, even when several kills land in one frame. The saved flag
	// stops it from repeating.
	if (killCount >= 10)
		{
			// Kill tiers show no popup and add no XP. They only store their marker and call the
			// matching MageAchievements method.
			if (!PlayerPrefs.HasKey("Murderer"))
			{
				PlayerPrefs.SetInt("Murderer", 0);
				Debug.Log("You killed 10");
				MageAchievements.aID.Murderer();
			}
		}
	// Each kill tier has its own saved marker, so a total that jumps past several tiers grants
	// each of them once.
	if (killCount >= 100)
		{
			if (!PlayerPrefs.HasKey("Massacre"))
			{
				PlayerPrefs.SetInt("Massacre", 0);
				Debug.Log("You killed 100");
				MageAchievements.aID.Massacre();
			}
		}
	// At 500 the Butcher marker is written. Any lower tier not yet stored is granted in the same
	// frame by the checks above.
	if (killCount >= 500)
		{
			if (!PlayerPrefs.HasKey("Butcher"))
			{
				PlayerPrefs.SetInt("Butcher", 0);
				Debug.Log("You killed 500");
				MageAchievements.aID.Butcher();
			}
		}
		// This is the highest tier. Past it, the kill-count part of Update only re-reads markers
		// that already exist.
		if (killCount >= 1000)
		{
			if (!PlayerPrefs.HasKey("Savior"))
			{
				PlayerPrefs.SetInt("Savior", 0);
				Debug.Log("You killed 1000");
				MageAchievements.aID.Savior();
			}
		}
	}

	public void GameCenterButton()
	{

	}

	/// <summary>
	/// Each check re-reads stat_goblinKilled and compares with ==, not &gt;=. A tier fires only if
	/// this method is called while the counter sits exactly on 1, 10, 50 or 500. A jump from 9 to
	/// 11 skips the 10 reward. A second call at the same count grants that reward again, since no
	/// marker is stored. At count 1 only the lore popup appears, with no XP.
	/// </summary>
	public void KilledGoblin()
	{

		if (PlayerPrefs.GetInt("stat_goblinKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Goblin";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_goblinKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "25 XP";
			PCManager.GetInstance().AddXP(25);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
			// This name is logged only in the editor; builds show just the XP popup.
			if(Application.isEditor == true) {
				Debug.Log("achievement: Goblin's Nightmare"); 
			}
		}

		if (PlayerPrefs.GetInt("stat_goblinKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_goblinKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			// Only the 500 tier adds arcane dust (250) on top of the XP. The same pairing appears
			// in every creature method.
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the goblin pattern on stat_ratKilled, with the same 25, 250 and 1000 XP tiers.
	/// </summary>
	public void KilledRat()
	{
		if (PlayerPrefs.GetInt("stat_ratKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Vermin";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "25 XP";
			PCManager.GetInstance().AddXP(25);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the goblin pattern on stat_wormKilled, with the same 25, 250 and 1000 XP tiers.
	/// </summary>
	public void KilledWorm()
	{
		if (PlayerPrefs.GetInt("stat_wormKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Worm";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wormKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "25 XP";
			PCManager.GetInstance().AddXP(25);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wormKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wormKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the same pattern on stat_wolfKilled, but the 10-kill tier pays 50 XP instead of
	/// 25.
	/// </summary>
	public void KilledWolf()
	{
		if (PlayerPrefs.GetInt("stat_wolfKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Dire Wolf";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wolfKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "50 XP";
			PCManager.GetInstance().AddXP(50);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wolfKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_wolfKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the wolf pattern on stat_spiderKilled, with 50 XP at 10 kills.
	/// </summary>
	public void KilledSpider()
	{
		if (PlayerPrefs.GetInt("stat_spiderKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Arachnea";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_spiderKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "50 XP";
			PCManager.GetInstance().AddXP(50);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_spiderKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_spiderKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// From here on, creature methods pay 100 XP at the 10-kill tier. The 50 and 500 tiers stay at
	/// 250 and 1000 XP.
	/// </summary>
	public void KilledScorpion()
	{
		if (PlayerPrefs.GetInt("stat_scorpionKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Scorpion";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_scorpionKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_scorpionKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_scorpionKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the scorpion pattern on stat_skeletonKilled; the lore label names a different
	/// entry from the counter.
	/// </summary>
	public void KilledSkeleton()
	{
		if (PlayerPrefs.GetInt("stat_skeletonKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Undead";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_skeletonKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_skeletonKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_skeletonKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This reads stat_minoKilled, a shortened key, and uses the 100, 250 and 1000 XP tiers.
	/// </summary>
	public void KilledMinotaur()
	{
		if (PlayerPrefs.GetInt("stat_minoKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Minotaur";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_minoKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_minoKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_minoKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the scorpion pattern on stat_giantKilled.
	/// </summary>
	public void KilledGiant()
	{
		if (PlayerPrefs.GetInt("stat_giantKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Colossus";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_giantKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_giantKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_giantKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the scorpion pattern on stat_ratkinKilled. Its key is separate from
	/// stat_ratKilled, so the two counters advance independently.
	/// </summary>
	public void KilledRatkin()
	{
		if (PlayerPrefs.GetInt("stat_ratkinKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Ratkin";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratkinKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratkinKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_ratkinKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the scorpion pattern on stat_impKilled. Its lore label names a broader entry
	/// than the counter.
	/// </summary>
	public void KilledImp()
	{
		if (PlayerPrefs.GetInt("stat_impKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: Elemental";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_impKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_impKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_impKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This follows the scorpion pattern on stat_lizardKilled.
	/// </summary>
	public void KilledLizard()
	{
		if (PlayerPrefs.GetInt("stat_lizardKilled") == 1)
		{
			lorePopup.Toggle();
			loreText.text = "New Lore: LizardMan";
			SoundManager.PlayAudioClip(scribeSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_lizardKilled") == 10)
		{
			achievementPopup.Toggle();
			rewardText.text = "100 XP";
			PCManager.GetInstance().AddXP(100);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_lizardKilled") == 50)
		{
			achievementPopup.Toggle();
			rewardText.text = "250 XP";
			PCManager.GetInstance().AddXP(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}

		if (PlayerPrefs.GetInt("stat_lizardKilled") == 500)
		{
			achievementPopup.Toggle();
			rewardText.text = "1000 XP";
			PCManager.GetInstance().AddXP(1000);
			ArcaneDustManager.Instance.AddArcane(250);
			SoundManager.PlayAudioClip(rewardSound, transform.position);
		}
	}

	/// <summary>
	/// This grants 10 XP on every call, with no counter or marker check, so repeated calls keep
	/// adding XP.
	/// </summary>
	public void Shiny()
	{
		achievementPopup.Toggle();
		rewardText.text = "10 XP";
		PCManager.GetInstance().AddXP(10);
		SoundManager.PlayAudioClip(rewardSound, transform.position);
	}

	/// <summary>
	/// Identical in effect to Shiny: an unconditional 10 XP with the achievement popup and reward
	/// sound.
	/// </summary>
	public void TreasurePick()
	{
		achievementPopup.Toggle();
		rewardText.text = "10 XP";
		PCManager.GetInstance().AddXP(10);
		SoundManager.PlayAudioClip(rewardSound, transform.position);
	}

	/// <summary>
	/// Identical in effect to Shiny and TreasurePick. Each call stands alone, so a repeated call
	/// grants another 10 XP.
	/// </summary>
	public void DrinkMe()
	{
		achievementPopup.Toggle();
		rewardText.text = "10 XP";
		PCManager.GetInstance().AddXP(10);
		SoundManager.PlayAudioClip(rewardSound, transform.position);
	}


}
