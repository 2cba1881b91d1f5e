/*
 * Runs the program with the argument "1" and discards console output, restoring it even if Main
 * throws. It then expects exit code 0, kills, a later wave and a higher level.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
	[Fact]
	public void TheStartPlaysABattleToItsEnd() {
		TextWriter tw_out = Console.Out;
		Console.SetOut(TextWriter.Null);
		int i_exit;
		try {
			i_exit = Program.Main(new string[] { "1" });
		}
		finally {
			Console.SetOut(tw_out);
		}
		Assert.Equal(0, i_exit);
		Assert.True(PlayerPrefs.GetInt("totalNPCKilled") > 0);
		Assert.True(WaveManager.waveManager.WaveIndex > 0);
		Assert.True(PlayerPrefs.GetInt("stat_playerLevel") > 1);
	}
}
