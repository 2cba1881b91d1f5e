using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A battle scene as the start builds it; the sound flag and the level loader's statics (they
/// outlive Host.Reset) are put back after each test.
/// </summary>
public abstract class BattleTest : GameTest, IDisposable {
	protected BattleScene s;

	/// <summary>Builds the scene; waves may also adjust the prefabs before anything spawns.</summary>
	protected void Build(Func<BattleScene, WaveManager.Wave[]> waves, int i_seed = 1) {
		UnityEngine.Random.seed = i_seed;
		s = BattleScene.Build(waves, timeBetweenWaves: 2f);
	}

	/// <summary>One wave of enemies that stand where they spawn, health set (0: as built).</summary>
	protected void BuildStanding(float f_health, params Func<BattleScene, GameObject>[] enemies) {
		Build(delegate (BattleScene sc) {
			List<GameObject> l = new List<GameObject>();
			foreach (Func<BattleScene, GameObject> e in enemies) {
				NpcStats npc = e(sc).GetComponent<NpcStats>();
				npc.minSpeed = npc.maxSpeed = 0;
				if (f_health > 0) {
					npc.health = f_health;
				}
				l.Add(npc.gameObject);
			}
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, l.ToArray()) };
		});
		Run(0.1f);
	}

	protected static void Run(float f_seconds, float f_dt = 0.05f) {
		for (float t = 0; t < f_seconds - 0.001f; t += f_dt) {
			Host.Step(f_dt);
		}
	}

	/// <summary>The living spawned enemies.</summary>
	protected static List<NpcStats> Alive() {
		List<NpcStats> l = new List<NpcStats>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy")) {
			NpcStats npc = go.GetComponent<NpcStats>();
			if (npc.isAlive) {
				l.Add(npc);
			}
		}
		return l;
	}

	/// <summary>Presses the pointer on a world point for a frame, as the player taps.</summary>
	protected void Tap(Vector3 v_world) {
		Host.SetPointer(s.camera.WorldToScreenPoint(v_world));
		Host.SetMouseButton(true);
		Host.Step(1f / 30f);
		Host.SetMouseButton(false);
		Host.Step(1f / 30f);
	}

	/// <summary>The SoundManager's pooled sound sources.</summary>
	protected static List<GameObject> Pool() {
		FieldInfo fi = typeof(SoundManager).GetField("soundPool", BindingFlags.NonPublic | BindingFlags.Instance);
		return (List<GameObject>)fi.GetValue(SoundManager.GetInstance());
	}

	/// <summary>True while a pooled sound source plays clip.</summary>
	protected static bool Playing(AudioClip clip) {
		foreach (GameObject go in Pool()) {
			if (go.active && go.GetComponent<AudioSource>().clip == clip) {
				return true;
			}
		}
		return false;
	}

	protected static AudioClip Clip(string s_name) {
		return AudioClip.Create(s_name, 44100, 1, 44100, false);
	}

	public void Dispose() {
		Global.b_sound = true;
		LevelLoader.crowsLevelToLoad = 0;
		LevelLoader.crowsLastCheckpoint = 0;
	}
}

/// <summary>Waves and the loot carrier, run in the battle scene.</summary>
public class WaveTests : BattleTest {

	static void KillAll() {
		foreach (NpcStats npc in Alive()) {
			npc.OnDamage(1000, npc.transform.position);
		}
	}

	[Fact]
	public void WavesSpawnCountDownRecordTheCheckpointAndUnlockTheRegion() {
		Build(sc => {
			WaveManager.Wave w2 = BattleScene.MakeWave(1, 2, sc.goblinPrefab);
			w2.checkpoint = true;
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab, sc.goblinPrefab), w2 };
		});
		Run(0.2f, 0.1f);
		List<NpcStats> l_wave1 = Alive();
		Assert.Equal(2, l_wave1.Count);
		Assert.Equal("Wave 1", s.waveStatusBar.waveNumber.text);
		foreach (NpcStats npc in l_wave1) {
			Assert.True(s.spawnZone.bounds.Contains(npc.transform.position));
			Assert.Equal(27.5f, npc.health, 3);
			Assert.Same(s.waveManager, npc.waveManager);
		}
		Assert.Same(s.poolManager.transform, l_wave1[0].GetComponent<SpawnObjectInfo>().poolRoot);
		ParticleSystem sparks = GameObject.Find("SparkGauge").GetComponent<ParticleSystem>();
		Assert.False(sparks.enableEmission);

		l_wave1[0].OnDamage(1000, Vector3.zero);
		Host.Step(0.1f);
		Assert.Equal(0.5f, s.waveStatusBar.waveProgressBar.value, 3);
		Assert.True(sparks.enableEmission);
		Assert.Equal(string.Empty, s.waveStatusBar.countdownLabel.text ?? string.Empty);

		l_wave1[1].OnDamage(1000, Vector3.zero);
		Host.Step(0.1f);
		Assert.Equal("2", s.waveStatusBar.countdownLabel.text);
		Assert.Same(s.waveManager.waves[0], s.waveManager.nextWave);
		Run(1.5f);
		Assert.Equal("1", s.waveStatusBar.countdownLabel.text);
		Assert.False(PlayerPrefs.HasKey("CrowsCheckpointReached"));
		Run(0.5f);

		// Wave 2 (index 1): a goblin from the pool with health 25 * (1 + 0.1 + 0.1); its checkpoint is recorded.
		Assert.Equal(string.Empty, s.waveStatusBar.countdownLabel.text);
		Assert.Equal("Wave 2", s.waveStatusBar.waveNumber.text);
		List<NpcStats> l_wave2 = Alive();
		Assert.Single(l_wave2);
		Assert.Contains(l_wave2[0], l_wave1);
		Assert.True(s.spawnZone.bounds.Contains(l_wave2[0].transform.position));
		Assert.Equal(30f, l_wave2[0].health, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("CrowsCheckpointReached"));
		Assert.Equal(1, LevelLoader.crowsLastCheckpoint);
		Assert.False(PlayerPrefs.HasKey("BurningSands"));

		l_wave2[0].OnDamage(1000, Vector3.zero);
		Run(3f);
		Assert.Equal(1, PlayerPrefs.GetInt("BurningSands"));
		Assert.Equal("Wave 2", s.waveStatusBar.waveNumber.text);
		Assert.Empty(Host.Errors);

		// Retry from the checkpoint: the reloaded level starts at wave 2.
		s.uiManager.SendMessage("RetryCheckpoint");
		Host.Reset();
		Build(sc => new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab), BattleScene.MakeWave(1, 2, sc.wolfPrefab) });
		Host.Step(0.1f);
		Assert.Equal("Wave 2", s.waveStatusBar.waveNumber.text);
		Assert.Equal("Wolf", Alive()[0].npcName);
	}

	[Fact]
	public void PausedGameHoldsTheCountdownAndSparksFollowProgress() {
		Build(sc => new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab), BattleScene.MakeWave(1, 2, sc.goblinPrefab) });
		Run(0.2f, 0.1f);
		ParticleSystem sparks = GameObject.Find("SparkGauge").GetComponent<ParticleSystem>();
		KillAll();
		Host.Step(0.1f);
		s.gameManager.paused = true;
		Run(5f, 0.1f);
		Assert.Equal("2", s.waveStatusBar.countdownLabel.text);
		Assert.Equal("Wave 1", s.waveStatusBar.waveNumber.text);
		s.gameManager.paused = false;
		Run(2f, 0.1f);
		Assert.Equal("Wave 2", s.waveStatusBar.waveNumber.text);
		// A new wave starts at no progress: sparks off; progress past 1 fills the bar and lights them.
		Assert.Equal(0.0001f, s.waveStatusBar.waveProgressBar.value, 5);
		Assert.False(sparks.enableEmission);
		s.waveStatusBar.SetWaveProgress(1.5f);
		Assert.Equal(1f, s.waveStatusBar.waveProgressBar.value);
		Assert.True(sparks.enableEmission);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LootCarrierCrossesItsZoneWithWaveHealthAndLeavesIt() {
		Build(sc => {
			sc.lootNpcPrefab.GetComponent<LootNpc>().waveHealthModifier = 0.5f;
			WaveManager.Wave w2 = BattleScene.MakeWave(1, 2, sc.goblinPrefab);
			w2.lootNpc = sc.lootNpcPrefab;
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab), w2 };
		});
		Run(0.2f, 0.1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(LootNpc)));
		KillAll();
		LootNpc loot = null;
		for (int i = 0; i < 30 && loot == null; i++) {
			Host.Step(0.1f);
			loot = (LootNpc)UnityEngine.Object.FindObjectOfType(typeof(LootNpc));
		}
		// Wave index 1: 100 * (1 + 0.5 + 0.1).
		Assert.True(loot.isAlive);
		Assert.Equal(160f, loot.health, 3);
		Assert.Same(s.waveManager, loot.waveManager);
		Assert.Equal("Run", loot.transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>().clipName);
		// It starts 0.1 inside a z edge of the zone widened by 5 a side, and runs straight across.
		Vector3 v_start = loot.transform.position;
		Assert.InRange(v_start.x, -5f, 13f);
		Assert.Equal(11.9f, Mathf.Abs(v_start.z), 3);
		float f_dir = -System.Math.Sign(v_start.z);
		Run(1f, 1f / 30f);
		// Speed 2 or 3, times 0.03 a call of its repeating step (about once a frame here).
		Vector3 v_step = loot.transform.position - v_start;
		Assert.Equal(0f, v_step.x, 4);
		Assert.InRange(v_step.z * f_dir, 1.7f, 3.1f);
		s.gameManager.paused = true;
		Vector3 v_paused = loot.transform.position;
		Run(1f);
		Assert.Equal(v_paused, loot.transform.position);
		s.gameManager.paused = false;
		Run(20f, 1f / 30f);
		Assert.False(loot.gameObject.active);
		Assert.Contains(loot.gameObject, loot.GetComponent<SpawnObjectInfo>().poolOptions.freeInstances);
		Vector3 v_end = loot.transform.position;
		Run(1f);
		Assert.Equal(v_end, loot.transform.position);
		Assert.Empty(Host.Errors);
	}
}
