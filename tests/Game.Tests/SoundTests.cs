/*
 * Exercises the static SoundManager.PlayAudioClip pool, the SoundSlot and SoundPlayer components
 * and BattleMusic. Objects are built with Host.Build and time is advanced with Run and Host.Step
 * in 30 fps frames. PlayAudioClip returns null when no manager exists, the clip is null or sound
 * is off. Otherwise it takes a free pooled source and grows the pool when none is free. One-shot
 * sources return to the pool after their clip's length, while looped ones stay active.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Pooled sound effects, sound slots, the sound players and the battle music.</summary>
public class SoundTests : BattleTest {
	const float F = 1f / 30f;

	/// <summary>
	/// Builds a SoundManager whose preInitCount sets how many pooled sources exist before the first
	/// play. The count is set inside the Build delegate, so it is in place when the manager starts.
	/// </summary>
	static SoundManager Manager(int i_count) {
		SoundManager sm = null;
		Host.Build(delegate {
			sm = new GameObject("SoundManager").AddComponent<SoundManager>();
			sm.preInitCount = i_count;
		});
		return sm;
	}

	[Fact]
	public void AClipPlaysOnAFreePooledSourceThatComesBackAfterItsLength() {
		SoundManager sm = Manager(2);
		Assert.Equal(2, Pool().Count);
		Assert.All(Pool(), go => Assert.False(go.active));
		Assert.All(Pool(), go => Assert.Same(sm.transform, go.transform.parent));

		// 66150 samples at 44100 Hz make a 1.5 s clip.
		AudioClip clip = AudioClip.Create("hit", 66150, 1, 44100, false);
		GameObject go_hit = SoundManager.PlayAudioClip(clip, new Vector3(1, 2, 3), 0.5f, 1.2f);
		AudioSource source = go_hit.GetComponent<AudioSource>();
		Assert.True(go_hit.active && source.isPlaying && !source.loop);
		Assert.Same(clip, source.clip);
		Assert.Equal(new Vector3(1, 2, 3), go_hit.transform.position);
		Assert.Equal(0.5f, source.volume);
		// The hit source is busy, so the looped hum takes the other preloaded source.
		GameObject go_loop = SoundManager.PlayAudioClip(Clip("hum"), Vector3.zero, 1, 1, true);
		Assert.NotSame(go_hit, go_loop);
		// Both preloaded sources are busy, so a third is created and joins the pool.
		GameObject go_third = SoundManager.PlayAudioClip(Clip("zap"), Vector3.zero);
		Assert.Equal(3, Pool().Count);
		Assert.Contains(go_third, Pool());

		// At 1.4 s the 1.5 s hit is still active. By 1.6 s its source is inactive again, while the
		// looped source stays.
		Run(1.4f, F);
		Assert.True(go_hit.active);
		Run(0.2f, F);
		Assert.False(go_hit.active);
		Assert.True(go_loop.active);
		// The freed hit source is the one reused, so the pool stays at three.
		Assert.Same(go_hit, SoundManager.PlayAudioClip(clip, Vector3.zero));
		Assert.Equal(3, Pool().Count);
		Run(3f, F);
		Assert.True(go_loop.active && go_loop.GetComponent<AudioSource>().isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NothingPlaysWithoutAManagerOrClipOrWithSoundOff() {
		AudioClip clip = Clip("hit");
		// No SoundManager exists yet, so nothing plays.
		Assert.Null(SoundManager.PlayAudioClip(clip, Vector3.zero));
		Manager(0);
		// Even a preInitCount of 0 leaves one pooled source.
		Assert.Single(Pool());
		Assert.Null(SoundManager.PlayAudioClip(null, Vector3.zero));
		// The SoundEnabled pref and Global.b_sound each mute on their own. b_sound is static, so
		// it is restored in finally to keep it from carrying into later tests.
		PlayerPrefs.SetInt("SoundEnabled", 0);
		Assert.Null(SoundManager.PlayAudioClip(clip, Vector3.zero));
		PlayerPrefs.SetInt("SoundEnabled", 1);
		Global.b_sound = false;
		try {
			Assert.Null(SoundManager.PlayAudioClip(clip, Vector3.zero));
		}
		finally {
			Global.b_sound = true;
		}
		Assert.NotNull(SoundManager.PlayAudioClip(clip, Vector3.zero));
	}

	[Fact]
	public void WithTheSoundOffABoostEndsAndEveryBossOfTheWaveSpawns() {
		// A saved sound pref of 0 turns Global.b_sound off at load.
		PlayerPrefs.SetInt("sound", 0);
		PlayerPrefs.SetInt("FireBoostCharges", 1);
		PlayerPrefs.SetString("utilitySlot1", "FireBoost");
		Build(sc => {
			// Both goblins of the wave are bosses with a boss clip. With sound off both must still
			// spawn, each expected at 27.5 health.
			NpcStats boss = sc.goblinPrefab.GetComponent<NpcStats>();
			boss.isBossNPC = true;
			boss.bossSound = Clip("BossLoop");
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab, sc.goblinPrefab) };
		});
		// FireBoost lasts one second at every rank, so after 1.2 s it has ended and both its
		// effects have stopped.
		s.utilitySpell.fireBoostDuration = new float[] { 1, 1, 1, 1, 1 };
		UtilitySpellButton[] slots = SpellBookTests.UtilityButtons(s);
		Run(0.1f);
		Assert.False(Global.b_sound);
		List<NpcStats> l_bosses = Alive();
		Assert.Equal(2, l_bosses.Count);
		Assert.All(l_bosses, npc => Assert.Equal(27.5f, npc.health, 3));

		slots[1].TriggerUtilitySpell();
		Assert.True(s.uiManager.fireBoostUiFx.isPlaying);
		Run(1.2f);
		Assert.False(s.uiManager.fireBoostUiFx.isPlaying || s.player.fireBoostFX.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundSlotsPlayOnAwakeOrOnSpawnButNotWhileThePoolPreloads() {
		AudioClip awake = Clip("awake");
		AudioClip spawn = Clip("spawn");
		GameObject prefab = null;
		Host.Build(delegate {
			// The Spark prefab has both PlayOnAwake and PlayOnSpawn set, and its pool preloads one
			// copy, which must stay silent. The loose Torch plays on awake.
			new GameObject("SoundManager").AddComponent<SoundManager>().preInitCount = 2;
			prefab = new GameObject("Spark");
			SoundSlot slot = prefab.AddComponent<SoundSlot>();
			slot.soundClip = spawn;
			slot.PlayOnSpawn = true;
			slot.PlayOnAwake = true;
			Host.MakePrefab(prefab);
			PoolOptions options = new PoolOptions();
			options.prefab = prefab;
			options.preloadCount = 1;
			new GameObject("PoolManager").AddComponent<PoolManager>().pools = new PoolOptions[] { options };
			SoundSlot loose = new GameObject("Torch").AddComponent<SoundSlot>();
			loose.soundClip = awake;
			loose.PlayOnAwake = true;
		});
		Assert.True(Playing(awake));
		Assert.False(Playing(spawn));
		// Spawning from the pool is what plays the spawn clip.
		PoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Assert.True(Playing(spawn));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundPlayersPlayOnceRepeatOrLoop() {
		SoundPlayer once = null, repeat = null, loop = null;
		Host.Build(delegate {
			// "once" waits 0.4 s, "repeat" replays every 2 s, and "loop" plays from the first
			// frame with looping on.
			once = Player("once", 0.4f, 0, false);
			repeat = Player("repeat", 0, 2, false);
			loop = Player("loop", 0, 0, true);
		});
		Host.Step(F);
		Assert.False(once.audio.isPlaying);
		Assert.True(repeat.audio.isPlaying && loop.audio.isPlaying && loop.audio.loop);
		// By 0.5 s "once" has started. By 1.7 s it and the first "repeat" have finished, "repeat"
		// restarts by 2.1 s, and "once" does not play again.
		Run(0.5f, F);
		Assert.True(once.audio.isPlaying);
		Run(1.2f, F);
		Assert.False(once.audio.isPlaying || repeat.audio.isPlaying);
		Run(0.4f, F);
		Assert.True(repeat.audio.isPlaying);
		Assert.False(once.audio.isPlaying);
		Run(3f, F);
		Assert.False(once.audio.isPlaying);
		Assert.True(loop.audio.isPlaying);
		// The looped source keeps the player's f_volume of 0.7.
		Assert.Equal(0.7f, loop.audio.volume);
	}

	/// <summary>
	/// Each player's object carries an AudioSource, which the tests read back through
	/// SoundPlayer.audio.
	/// </summary>
	static SoundPlayer Player(string s_name, float f_delay, float f_repeat, bool b_looped) {
		GameObject go = new GameObject(s_name);
		go.AddComponent<AudioSource>();
		SoundPlayer sp = go.AddComponent<SoundPlayer>();
		sp.ac_sound = Clip(s_name);
		sp.b_play = true;
		sp.f_delay = f_delay;
		sp.f_repeat = f_repeat;
		sp.b_looped = b_looped;
		sp.f_volume = 0.7f;
		return sp;
	}

	/// <summary>The battle with its music: a 2 s intro, a 10 s battle loop and the boss theme.</summary>
	BattleMusic Music() {
		Build(sc => new[] { BattleScene.MakeWave(1, 1) });
		BattleMusic music = null;
		Host.Build(delegate {
			GameObject go = new GameObject("BattleMusic");
			go.AddComponent<AudioSource>();
			music = go.AddComponent<BattleMusic>();
			music.battleStart = AudioClip.Create("intro", 88200, 1, 44100, false);
			music.battleLoop = AudioClip.Create("battle", 441000, 1, 44100, false);
			music.bossTheme = Clip("boss");
			music.fadeSpeed = 0.5f;
			music.fadeInSpeed = 0.5f;
		});
		// One frame lets the intro start before the tests inspect the source.
		Host.Step(F);
		return music;
	}

	[Fact]
	public void BattleMusicLoopsAfterTheIntroAndDropsWhilePaused() {
		BattleMusic music = Music();
		Assert.Same(BattleMusic.music, music);
		Assert.Same(music.battleStart, music.audio.clip);
		// The intro is still the clip at 1.8 s. By 2.1 s the looping battle clip has replaced it,
		// and it is still playing 12 s later.
		Run(1.8f, F);
		Assert.Same(music.battleStart, music.audio.clip);
		Run(0.3f, F);
		Assert.Same(music.battleLoop, music.audio.clip);
		Assert.True(music.audio.loop && music.audio.isPlaying);
		Run(12f, F);
		Assert.True(music.audio.isPlaying);

		// While paused the volume drops to about 0.1 within a second. After unpausing it climbs
		// back and reaches 1 within three seconds.
		s.gameManager.paused = true;
		Run(1f, F);
		Assert.InRange(music.audio.volume, 0.1f, 0.12f);
		s.gameManager.paused = false;
		Run(1f, F);
		Assert.InRange(music.audio.volume, 0.45f, 0.55f);
		Run(2f, F);
		Assert.Equal(1f, music.audio.volume);
	}

	[Fact]
	public void BattleMusicFadesOutWhenTheMageDies() {
		BattleMusic music = Music();
		// 500 damage kills the mage. 2.5 s later the game is paused and the music is about half
		// faded, and it is silent 3 s after that.
		s.player.OnDamage(500, Vector3.zero);
		Run(2.5f, F);
		Assert.True(s.gameManager.paused);
		Assert.InRange(music.audio.volume, 0.45f, 0.55f);
		Run(3f, F);
		Assert.Equal(0f, music.audio.volume);
	}

	[Fact]
	public void TheBossThemeFadesInOnceTheCutHasFaded() {
		BattleMusic music = Music();
		// CutMusic fades at fadeSpeed 0.5 per second: about half after 1 s and near silent after 2
		// s.
		music.CutMusic();
		Run(1f, F);
		Assert.InRange(music.audio.volume, 0.45f, 0.55f);
		Run(1f, F);
		Assert.True(music.audio.volume <= 0.01f);

		// FadeToBoss swaps in the boss theme at zero volume and fades it in at fadeInSpeed 0.5 per
		// second, reaching full volume after about 2 s.
		music.FadeToBoss();
		Assert.Same(music.bossTheme, music.audio.clip);
		Assert.Equal(0f, music.audio.volume);
		Run(1f, F);
		Assert.InRange(music.audio.volume, 0.45f, 0.55f);
		Run(1.2f, F);
		Assert.Equal(1f, music.audio.volume);
		Assert.True(music.audio.isPlaying);
	}
}
