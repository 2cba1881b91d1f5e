using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// The start: plays one battle as the engine and a player would. It builds the battle scene,
/// steps frames at 30 per game second and, now and then, presses the pointer on the nearest enemy
/// (leading it a little) so that the mage casts through InputManager, PCManager and Spells. It
/// taps loot that drops. Everything else (waves, flight, hits, kills, XP, level-ups, loot, dust)
/// is the game's own code; this program only watches the state and prints what changed.
/// Usage: Play [seed]. Exit code 0, or 1 if a script logged an error or threw.
/// </summary>
public static class Program {

	const float f_frame = 1f / 30f;
	const float f_maxGameTime = 300f;
	const float f_castInterval = 0.6f;
	const float f_tapInterval = 0.5f;
	// Rough mean speed of a spell in flight, to lead moving enemies.
	const float f_spellSpeed = 20f;

	public static int Main(string[] args) {
		int i_seed = (args.Length > 0) ? int.Parse(args[0]) : 12345;
		Stopwatch watch = Stopwatch.StartNew();

		Host.Reset();
		UnityEngine.Random.seed = i_seed;
		BattleScene scene = BattleScene.Build();
		PCManager pc = scene.player;
		WaveManager wm = scene.waveManager;
		Console.WriteLine("Battle, seed " + i_seed + ": " + wm.waves.Length + " waves");

		Dictionary<NpcStats, bool> d_alive = new Dictionary<NpcStats, bool>();
		Dictionary<NpcStats, Vector3> d_lastPos = new Dictionary<NpcStats, Vector3>();
		Dictionary<NpcStats, Vector3> d_velocity = new Dictionary<NpcStats, Vector3>();
		CoolDownBar[] a_bars = { scene.primarySpell, scene.secondarySpell, scene.tertiarySpell };
		Spells[] a_slots = { pc.activeSlot, pc.activeSlot2, pc.activeSlot3 };
		bool[] a_wasCooling = new bool[3];
		WaveManager.Wave lastWave = null;
		int i_lastLevel = -1;
		int i_kills = 0, i_casts = 0, i_presses = 0, i_loot = 0;
		float f_nextCast = 1f, f_nextTap = 0f;
		bool b_released = true;
		string s_end = "time limit";

		while (Time.time < f_maxGameTime) {
			if (watch.Elapsed.TotalSeconds > 50) {
				s_end = "real-time limit";
				break;
			}
			// The pointer goes back up the frame after a press.
			if (!b_released) {
				Host.SetMouseButton(false);
				b_released = true;
			}
			// Press on the nearest living enemy, aiming where it will be when the spell arrives.
			NpcStats target = null;
			if (Time.time >= f_nextCast && pc.health > 0) {
				float f_best = float.MaxValue;
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy")) {
					NpcStats npc = go.GetComponent<NpcStats>();
					float f_dist = go.transform.position.x - BattleScene.f_playerX;
					if (npc.isAlive && go.transform.position.x < 17f && f_dist < f_best) {
						f_best = f_dist;
						target = npc;
					}
				}
			}
			if (target != null) {
				Vector3 v_aim = target.transform.position;
				Vector3 v_vel;
				d_velocity.TryGetValue(target, out v_vel);
				for (int i = 0; i < 2; i++) {
					float f_flight = Vector3.Distance(pc.transform.position, v_aim) / f_spellSpeed;
					v_aim = target.transform.position + v_vel * f_flight;
				}
				Host.SetPointer(scene.camera.WorldToScreenPoint(v_aim));
				Host.SetMouseButton(true);
				b_released = false;
				i_presses++;
				f_nextCast = Time.time + f_castInterval;
			}
			// Tap one piece of loot lying on the field, as a player would.
			if (Time.time >= f_nextTap) {
				f_nextTap = Time.time + f_tapInterval;
				Loot loot = UnityEngine.Object.FindObjectOfType(typeof(Loot)) as Loot;
				if (loot != null) {
					TapLoot(scene, loot);
					i_loot++;
				}
			}

			float f_manaBefore = pc.mana;
			Host.Step(f_frame);

			// What the frame changed.
			if (wm.nextWave != lastWave) {
				lastWave = wm.nextWave;
				Console.WriteLine(Stamp() + "wave " + (wm.WaveIndex + 1) + " starts: " + Names(lastWave.enemies)
					+ (lastWave.lootNpc ? " + loot NPC" : "") + " (gear level " + lastWave.gearLevelMin + "-" + lastWave.gearLevelMax + ")");
			}
			for (int i = 0; i < 3; i++) {
				bool b_cooling = a_bars[i].IsOnCooldown;
				if (b_cooling && !a_wasCooling[i]) {
					i_casts++;
					Console.WriteLine(Stamp() + "cast " + a_slots[i].prefabSpell.GetComponent<PlayerProjectile>().spellName
						+ " at (" + Input.mousePosition.x.ToString("0") + ", " + Input.mousePosition.y.ToString("0") + ") px, mana "
						+ f_manaBefore.ToString("0") + " -> " + pc.mana.ToString("0"));
				}
				a_wasCooling[i] = b_cooling;
			}
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy")) {
				NpcStats npc = go.GetComponent<NpcStats>();
				if (!d_alive.ContainsKey(npc)) {
					d_alive[npc] = false;
				}
			}
			foreach (NpcStats npc in new List<NpcStats>(d_alive.Keys)) {
				if (d_alive[npc] && !npc.isAlive) {
					i_kills++;
					Console.WriteLine(Stamp() + "kill " + npc.npcName + " at x " + npc.transform.position.x.ToString("0.0")
						+ " (kills " + i_kills + ", XP " + pc.currentXP + "/" + pc.requiredXP + ")");
				}
				if (npc.isAlive && npc.gameObject.active) {
					Vector3 v_last;
					if (d_lastPos.TryGetValue(npc, out v_last) && d_alive[npc]) {
						d_velocity[npc] = (npc.transform.position - v_last) / f_frame;
					}
					d_lastPos[npc] = npc.transform.position;
				}
				d_alive[npc] = npc.isAlive && npc.gameObject.active;
			}
			if (i_lastLevel != pc.Level) {
				if (i_lastLevel != -1) {
					Console.WriteLine(Stamp() + "level up: level " + pc.Level + ", health " + pc.health + ", next level at " + pc.requiredXP + " XP");
				}
				i_lastLevel = pc.Level;
			}

			// The game's own game over: PCManager shows it and pauses the frame after health runs out.
			if (pc.health <= 0 && scene.gameManager.paused) {
				s_end = "the mage fell";
				break;
			}
			if (wm.WaveIndex == wm.waves.Length - 1 && wm.WaveProgress >= 1f) {
				s_end = "all waves cleared";
				break;
			}
		}

		Console.WriteLine("--- " + s_end + " after " + Time.time.ToString("0.0") + " s of game time ("
			+ watch.Elapsed.TotalSeconds.ToString("0.0") + " s real)");
		Console.WriteLine("waves: " + (wm.WaveIndex + 1) + " of " + wm.waves.Length + " reached, last at "
			+ (wm.WaveProgress * 100).ToString("0") + "%");
		Console.WriteLine("kills: " + i_kills + " (saved total " + PlayerPrefs.GetInt("totalNPCKilled") + ")");
		Console.WriteLine("casts: " + i_casts + " from " + i_presses + " presses; loot picked: " + i_loot);
		Console.WriteLine("level: " + pc.Level + ", XP " + pc.currentXP + "/" + pc.requiredXP);
		Console.WriteLine("arcane dust: " + scene.arcaneDustManager.Arcane);
		Console.WriteLine("player health: " + pc.health.ToString("0") + "/" + pc.MaxHealth() + ", mana " + pc.mana.ToString("0"));
		Console.WriteLine("errors: " + Host.Errors.Count);
		foreach (string s_error in Host.Errors) {
			Console.WriteLine("  " + s_error);
		}
		return (Host.Errors.Count == 0) ? 0 : 1;
	}

	static void TapLoot(BattleScene scene, Loot loot) {
		string s_what = loot.objectType.ToString();
		int i_dust = scene.arcaneDustManager.Arcane;
		float f_health = scene.player.health;
		float f_mana = scene.player.mana;
		EquipmentObject equipment = loot.GetComponent<EquipmentObject>();
		EasyTouch.Tap(loot.gameObject);
		if (equipment != null && equipment.data != null) {
			s_what = equipment.gearName + " (" + equipment.data.slotType + ", " + equipment.data.stats.Count + " stats, into the backpack)";
		}
		else if (scene.arcaneDustManager.Arcane != i_dust) {
			s_what += " +" + (scene.arcaneDustManager.Arcane - i_dust) + " arcane dust";
		}
		else if (loot.objectType == TreasureManager.Loot.TreasureLootObject.LifePotion) {
			s_what += " (health " + f_health.ToString("0") + " -> " + scene.player.health.ToString("0") + ")";
		}
		else if (loot.objectType == TreasureManager.Loot.TreasureLootObject.ManaPotion) {
			s_what += " (mana " + f_mana.ToString("0") + " -> " + scene.player.mana.ToString("0") + ")";
		}
		Console.WriteLine(Stamp() + "loot picked: " + s_what);
	}

	static string Names(GameObject[] a_prefabs) {
		List<string> l_names = new List<string>();
		foreach (GameObject go in a_prefabs) {
			l_names.Add(go.name);
		}
		return string.Join(", ", l_names.ToArray());
	}

	static string Stamp() {
		return "[" + Time.time.ToString("000.0") + "s] ";
	}
}
