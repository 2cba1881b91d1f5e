/*
 * Checks the static helpers in Global, Timer, InvStat and VectorExtensions against fixed inputs
 * and exact results. Only the random-point test seeds Unity's Random, so that its fifty draws
 * repeat.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The number, time, stat and vector helpers that the menus and the game rest on.</summary>
public class MenuHelperTests : GameTest {
	[Fact]
	public void BigNumbersGetACommaEveryThreeDigitsAndTimesArePadded() {
		Assert.Equal("0", Global.BigNumber(0));
		Assert.Equal("123", Global.BigNumber(123));
		Assert.Equal("1,234,567", Global.BigNumber(1234567));
		Assert.Equal("-1,234", Global.BigNumber(-1234));
		Assert.Equal("1,000", Global.BigNumber(999.6f));
		Assert.Equal("0:02:05", Global.GetTimeAsString(125));
		Assert.Equal("0:00:59", Global.GetTimeAsString(59));
	}

	[Fact]
	public void SecondsToTimeShowsMinutesAndTwoDigitSeconds() {
		// Minutes are not folded into hours: 66666 s = 1111 × 60 + 6 gives 1111:06.
		int[] a_seconds = { 0, 5, 45, 60, 120, 125, 150, 66666 };
		string[] a_texts = { "0:00", "0:05", "0:45", "1:00", "2:00", "2:05", "2:30", "1111:06" };
		for (int i = 0; i < a_seconds.Length; i++) {
			Assert.Equal(a_texts[i], Timer.SecondsToTime(a_seconds[i]));
		}
	}

	static InvStat Stat(InvStat.Identifier id, int i_amount, InvStat.Modifier mod) {
		InvStat s = new InvStat();
		s.id = id;
		s.amount = i_amount;
		s.modifier = mod;
		return s;
	}

	[Fact]
	public void StatsAreDescribedAndSortedArmourOrWeaponFirst() {
		// Every identifier but Other must have a description starting with its name; Other has
		// none. The id is the failure message.
		foreach (InvStat.Identifier id in System.Enum.GetValues(typeof(InvStat.Identifier))) {
			string s = InvStat.GetDescription(id);
			Assert.True(id == InvStat.Identifier.Other ? s == null : s.StartsWith(InvStat.GetName(id)), id.ToString());
		}
		InvStat speed = Stat(InvStat.Identifier.Speed, 5, InvStat.Modifier.Added);
		InvStat health = Stat(InvStat.Identifier.Health, 5, InvStat.Modifier.Added);
		InvStat damage = Stat(InvStat.Identifier.Damage, 5, InvStat.Modifier.Added);
		InvStat armor = Stat(InvStat.Identifier.Armor, 5, InvStat.Modifier.Added);
		InvStat armorPercent = Stat(InvStat.Identifier.Armor, 5, InvStat.Modifier.Percent);
		InvStat armorLoss = Stat(InvStat.Identifier.Armor, -5, InvStat.Modifier.Added);
		// The input order is shuffled so the sort has to place each stat.
		List<InvStat> l_stats = new List<InvStat> { health, speed, armorLoss, damage, armorPercent, armor };
		l_stats.Sort(InvStat.CompareArmor);
		// CompareArmor puts Armor first, in the order +5 added, +5 percent, −5 added, then Damage,
		// Speed and Health. CompareWeapon moves Damage ahead of the armour group.
		Assert.Equal(new[] { armor, armorPercent, armorLoss, damage, speed, health }, l_stats);
		l_stats.Sort(InvStat.CompareWeapon);
		Assert.Equal(new[] { damage, armor, armorPercent, armorLoss, speed, health }, l_stats);
		// Two Speed stats with amounts 5 and 9 compare equal.
		Assert.Equal(0, InvStat.CompareArmor(speed, Stat(InvStat.Identifier.Speed, 9, InvStat.Modifier.Added)));
	}

	[Fact]
	public void VectorsClampScaleAndMeasurePerAxis() {
		Vector3 v = new Vector3(-5, 5, 1);
		// Each axis is clamped on its own: (−5, 5, 1) into (−1..1, −2..2, −3..3) gives (−1, 2, 1).
		// With min above max, as on x in the second case (min 2, max −2), the result is the max.
		Assert.Equal(new Vector3(-1, 2, 1), v.ClampRange(new Vector3(-1, -2, -3), new Vector3(1, 2, 3)));
		Assert.Equal(new Vector3(-2, 0, 1), new Vector3(-1, 0, 1).ClampRange(new Vector3(2, 0, 0), new Vector3(-2, 0, 3)));
		Vector3 w = new Vector3(-2, 1, 3);
		// v − w = (−3, 4, −2), so the squares are 9, 16 and 4; XY leaves out z and XZ leaves out
		// y.
		Assert.Equal(9 + 16 + 4, v.SquaredDistance(w));
		Assert.Equal(9 + 16, v.SquaredDistanceXY(w));
		Assert.Equal(9 + 4, v.SquaredDistanceXZ(w));
		// Scale returns a new vector, and v keeps its values.
		Assert.Equal(new Vector3(-10, 10, 2), v.Scale(2));
		Assert.Equal(new Vector3(-5, 5, 1), v);
		Assert.True(v.Approximately(new Vector3(-5, 5, 1)) && !v.Approximately(new Vector3(-5, 5, 1.01f)));
		// The Vector2 comparison ignores the Vector3's z of 9.
		Assert.True(new Vector2(1, 2).Approximately(new Vector3(1, 2, 9)));
		Vector3 n = new Vector3(0, 3, 4);
		// (0, 3, 4) has length 5 and becomes (0, 0.6, 0.8); a length as tiny as 1e-46 gives 0 and
		// the zero vector.
		Assert.Equal(5f, VectorExtensions.NormalizeWithLength(ref n));
		Assert.Equal(new Vector3(0, 0.6f, 0.8f), n);
		Vector3 z = new Vector3(0, 1e-46f, 0);
		Assert.Equal(0f, VectorExtensions.NormalizeWithLength(ref z));
		Assert.Equal(Vector3.zero, z);
	}

	[Fact]
	public void RandomPointsStayInTheirRangeAndBoundsContainTheirFaces() {
		// A fixed seed makes the fifty random draws the same on every run.
		Random.seed = 3;
		// Zero size on z makes the box flat, yet its min and max corners count as inside, while
		// 0.01 beyond does not.
		Bounds b = new Bounds(new Vector3(1, 2, 3), new Vector3(2, 4, 0));
		Assert.True(VectorExtensions.Contains(b, b.max) && VectorExtensions.Contains(b, b.min));
		Assert.False(VectorExtensions.Contains(b, b.max + new Vector3(0, 0, 0.01f)));
		for (int i = 0; i < 50; i++) {
			Assert.True(VectorExtensions.Contains(b, b.RandomPos()));
			// RandomRange keeps x within 10 ± 2, half the range of 4 either side; y with range 0
			// and z with −1 stay as they are.
			Vector3 p = new Vector3(10, 20, 30).RandomRange(4, 0, -1);
			Assert.True(p.x >= 8 && p.x <= 12 && p.y == 20 && p.z == 30);
		}
	}
}
