/*
 * Tests scene effects by building objects inside Host.Build, advancing time with Run or Host.Step,
 * and then reading transforms, materials, pools and UI state. Camera shake runs through
 * iTween.ShakeRotation, whose component restores the rotation saved at the first shake and then
 * removes itself, so rotations can be compared exactly. Vector lines are checked through
 * VectorManager's lists, where a removed line leaves null at its number. The inventory test first
 * clears the static dragged item, which outlives a single test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Camera shake, the small scene effects, the ultimate's path, vector lines and the NGUI inventory examples.</summary>
public class EffectTests : BattleTest {
	/// <summary>
	/// Thirty steps make one second, so each Run duration below maps to a whole number of steps.
	/// </summary>
	const float F = 1f / 30f;

	/// <summary>
	/// Adds T to a new object with the given name inside Host.Build and returns it.
	/// </summary>
	static T Made<T>(string s_name) where T : Component {
		T c = null;
		Host.Build(delegate { c = new GameObject(s_name).AddComponent<T>(); });
		return c;
	}

	/// <summary>
	/// Wraps a fresh object with BattleScene.Prefab so that spawning it yields a Name(Clone).
	/// </summary>
	static GameObject Prefab(string s_name) {
		return BattleScene.Prefab(new GameObject(s_name));
	}

	[Fact]
	public void TheMagesDeathShakesTheCameraForFourSeconds() {
		Build(sc => new[] { BattleScene.MakeWave(1, 1) });
		Host.Step(F);
		Transform tr_cam = s.camera.transform;
		Quaternion q_rest = tr_cam.localRotation;
		// 500 damage kills the mage; two steps later the camera carries an iTween and its rotation
		// has moved.
		s.player.OnDamage(500, Vector3.zero);
		Host.Step(F);
		Host.Step(F);
		Assert.NotNull(s.camera.GetComponent<iTween>());
		Assert.NotEqual(q_rest, tr_cam.localRotation);
		Assert.NotNull(Object.FindObjectOfType(typeof(CameraShake)));
		// At 3.8 seconds plus two steps the CameraShake still exists; 0.3 seconds later, about 4.1
		// in all, it, the iTween and the rotation offset are all gone.
		Run(3.8f, F);
		Assert.NotNull(Object.FindObjectOfType(typeof(CameraShake)));
		Run(0.3f, F);
		Assert.Null(Object.FindObjectOfType(typeof(CameraShake)));
		Assert.Null(s.camera.GetComponent<iTween>());
		Assert.Equal(q_rest, tr_cam.localRotation);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AShakeWithoutAmountOrTimeShakesItsTargetForOneSecond() {
		GameObject target = Made<Transform>("Tower").gameObject;
		// With zero amount and time, the returned object is gone after one step and the target
		// shakes for one second: it is still shaking at about 0.93 s, stopped by 1.13 s, and ends
		// back at identity.
		GameObject go_shake = CameraShake.InvokeCameraShake(0, 0, target);
		Host.Step(F);
		Assert.True(go_shake == null);
		Assert.NotNull(target.GetComponent<iTween>());
		Run(0.9f, F);
		Assert.NotNull(target.GetComponent<iTween>());
		Run(0.2f, F);
		Assert.Null(target.GetComponent<iTween>());
		Assert.Equal(Quaternion.identity, target.transform.localRotation);
	}

	[Fact]
	public void TimedEffectsActAfterTheirDelays() {
		ActivateAfterTime hide = null, show = null;
		GameObject go_child = null;
		FlickeringPause flicker = null;
		GameObject go_smoke = Prefab("Smoke");
		Host.Build(delegate {
			new GameObject("PoolManager").AddComponent<PoolManager>();
			hide = new GameObject("Hint").AddComponent<ActivateAfterTime>();
			hide.delayTime = 1;
			show = new GameObject("Burst").AddComponent<ActivateAfterTime>();
			show.delayTime = 0.5f;
			show.activate = true;
			show.affectChildren = true;
			go_child = new GameObject("Spark");
			go_child.transform.parent = show.transform;
			go_child.SetActive(false);
			flicker = new GameObject("PauseLabel").AddComponent<FlickeringPause>();
			flicker.gameObject.AddComponent<Renderer>();
		});
		// The puff is spawned from the pool with a 1.05-second life.
		GameObject go_puff = PoolManager.Spawn(go_smoke, Vector3.zero, Quaternion.identity, 1.05f);
		// At 0.1 s the pause label's renderer is off; by 0.6 s the Burst's child (delay 0.5) is
		// active, Hint is still up and the renderer is back on.
		Run(0.1f, F);
		Assert.False(flicker.renderer.enabled);
		Run(0.5f, F);
		Assert.True(go_child.active && hide.gameObject.active);
		Assert.True(flicker.renderer.enabled);
		Assert.True(go_puff.active);
		// By 1.1 s Hint (delay 1) has switched itself off, and the puff is back in its pool's free
		// instances.
		Run(0.5f, F);
		Assert.False(hide.gameObject.active);
		Assert.False(go_puff.active);
		Assert.Contains(go_puff, go_puff.GetComponent<SpawnObjectInfo>().poolOptions.freeInstances);
		// Reactivating Hint restarts its delay from that moment: it is still on 0.9 s later and
		// off by 1.1 s.
		hide.gameObject.SetActive(true);
		Run(0.9f, F);
		Assert.True(hide.gameObject.active);
		Run(0.2f, F);
		Assert.False(hide.gameObject.active);

		Run(0.1f, F);
		// A renderer switched off by hand stays off through the next step.
		flicker.renderer.enabled = false;
		Host.Step(F);
		Assert.False(flicker.renderer.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MaterialEffectsFlashScrollAndFlicker() {
		FlashyThing flashy = null;
		Scroller scroller = null;
		WeakSpot weak = null;
		tk2dSprite sprite = null;
		Host.Build(delegate {
			flashy = new GameObject("Rune").AddComponent<FlashyThing>();
			flashy.gameObject.AddComponent<Renderer>().materials = new Material[] { new Material(), new Material() };
			scroller = new GameObject("Clouds").AddComponent<Scroller>();
			scroller.gameObject.AddComponent<Renderer>();
			scroller.scrollSpeed = new Vector2(0.5f, -0.25f);
			weak = new GameObject("WeakSpot").AddComponent<WeakSpot>();
			weak.gameObject.AddComponent<Renderer>();
			sprite = new GameObject("Banner").AddComponent<tk2dSprite>();
			sprite.color = new Color(1, 0.5f, 0.25f, 1);
		});
		// The second material is the one that flashes; the first keeps alpha 1.
		Material mat = flashy.renderer.materials[1];
		Run(2f, F);
		Assert.Equal(1f, mat.GetColor("_Color").a);
		// Scroll offset is speed times time: (0.5, −0.25) × 2 s = (1, −0.5).
		Vector2 v_offset = scroller.renderer.material.mainTextureOffset;
		Assert.Equal(1f, v_offset.x, 3);
		Assert.Equal(-0.5f, v_offset.y, 3);
		// Alpha falls from 1 at 2 s, through about 0.45 at 2.2 s, to 0 at 2.5 s, and rises again
		// by 6.2 s.
		Run(0.2f, F);
		Assert.InRange(mat.GetColor("_Color").a, 0.35f, 0.55f);
		Assert.InRange(mat.mainTextureOffset.x, 0.4f, 0.6f);
		Run(0.3f, F);
		Assert.Equal(0f, mat.GetColor("_Color").a);
		Run(3.7f, F);
		Assert.InRange(mat.GetColor("_Color").a, 0.45f, 0.8f);
		Assert.Equal(1f, flashy.renderer.materials[0].GetColor("_Color").a);

		// Over 28 steps the strength stays within 0.8 to 1.2 (with 0.13 slack) and nears both
		// ends; 0.2 s later it settles on 1.
		weak.SetStrength(0.5f, 1f);
		List<float> l_seen = new List<float>();
		for (int i = 0; i < 28; i++) {
			Host.Step(F);
			l_seen.Add(weak.renderer.material.GetFloat("_Strength"));
		}
		Assert.All(l_seen, f => Assert.InRange(f, 0.8f - 0.13f, 1.2f + 0.13f));
		Assert.Contains(l_seen, f => f > 1.15f);
		Assert.Contains(l_seen, f => f < 0.85f);
		Run(0.2f, F);
		Assert.Equal(1f, weak.renderer.material.GetFloat("_Strength"));

		// Alpha tweens from 1 to 0.2 over 1 s, so at the halfway point it is 1 − 0.8 × 0.5 = 0.6;
		// the other channels keep their values, and at the end the tween disables itself.
		tk2dTweenAlpha tween = tk2dTweenAlpha.Begin(sprite.gameObject, 1f, 0.2f);
		Run(0.5f, F);
		Assert.Equal(0.6f, sprite.color.a, 3);
		Assert.Equal(0.25f, sprite.color.b);
		Run(0.6f, F);
		Assert.Equal(0.2f, sprite.color.a, 3);
		Assert.False(tween.enabled);
	}

	[Fact]
	public void SpawnersAndBagsMakeAndKeepTheirObjects() {
		Inventory bags = null;
		FXTrigger fx = null;
		RnMUI_Assign_SpellSlot assign = null;
		Host.Build(delegate {
			new GameObject("OrbMaker").AddComponent<CreateOrb>().Orb = Prefab("Orb");
			PlayerSpawnerManager psm = new GameObject("PlayerSpawner").AddComponent<PlayerSpawnerManager>();
			psm.go_player1Prefab = Prefab("Mage");
			psm.go_player2Prefab = Prefab("Ranger");
			bags = new GameObject("Inventory").AddComponent<Inventory>();
			fx = new GameObject("Impact").AddComponent<FXTrigger>();
			fx.sparkEffect = fx.gameObject.AddComponent<ParticleSystem>();
			assign = new GameObject("Slot").AddComponent<RnMUI_Assign_SpellSlot>();
		});
		// After one step the orb is made, only the first player prefab has spawned, Inventory
		// holds its instance, and the spell-slot assigner has destroyed itself.
		Host.Step(F);
		Assert.NotNull(GameObject.Find("Orb(Clone)"));
		Assert.NotNull(GameObject.Find("Mage(Clone)"));
		Assert.Null(GameObject.Find("Ranger(Clone)"));
		Assert.Same(bags, Inventory.instance);
		Assert.True(assign == null);

		GameObject go_potion = new GameObject("Potion");
		// Adding the same item twice keeps a single entry.
		bags.AddItemToBags(go_potion);
		bags.AddItemToBags(go_potion);
		Assert.Single(bags.inventoryItems);
		bags.RemoveItemFromBags(go_potion);
		Assert.Empty(bags.inventoryItems);

		fx.PlayMe();
		Assert.True(fx.sparkEffect.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FadeAlphaFadesItsRendererOnceBegun() {
		// With fadeTime 2, nothing fades before BeginFade; one second after it alpha is 0.5, then
		// it stops at 0, and a later colour reset is left alone.
		FadeAlpha fade = Made<FadeAlpha>("Ghost");
		fade.fadeTime = 2;
		Renderer r = fade.gameObject.AddComponent<Renderer>();
		Run(1f, F);
		Assert.Equal(1f, r.material.color.a);
		fade.SendMessage("BeginFade");
		Run(1f, F);
		Assert.Equal(0.5f, r.material.color.a, 3);
		Run(1.5f, F);
		Assert.Equal(0f, r.material.color.a);
		r.material.color = Color.white;
		Host.Step(F);
		Assert.Equal(1f, r.material.color.a);
	}

	[Fact]
	public void TheUltimatePathFollowsTheFingerOnlyWhileTheUltimateWaits() {
		UltimateDraw draw = null;
		Camera cam = null;
		Host.Build(delegate {
			cam = BattleScene.MainCamera();
			new GameObject("UltimateSpellManager").AddComponent<UltimateSpellManager>();
			draw = new GameObject("UltimateDraw").AddComponent<UltimateDraw>();
			draw.line = draw.gameObject.AddComponent<LineRenderer>();
		});
		Vector2[] a_path = { new Vector2(100, 100), new Vector2(300, 200), new Vector2(500, 150) };
		// While the ultimate is not waiting for input, finger moves are ignored and the line holds
		// no points.
		Finger(draw, FingerMotionPhase.Started, a_path[0]);
		Finger(draw, FingerMotionPhase.Updated, a_path[1]);
		Assert.Empty(draw.line.positions);

		UltimateSpellManager.instance.WaitingForInput = true;
		// The second Started drops the point begun at (900, 700); each kept point is the screen
		// point mapped into world space with y set to 10.
		Finger(draw, FingerMotionPhase.Started, new Vector2(900, 700));
		Finger(draw, FingerMotionPhase.Started, a_path[0]);
		Finger(draw, FingerMotionPhase.Updated, a_path[1]);
		Finger(draw, FingerMotionPhase.Updated, a_path[2]);
		Assert.Equal(3, draw.line.positions.Count);
		for (int i = 0; i < 3; i++) {
			Vector3 v = cam.ScreenToWorldPoint(a_path[i]);
			Assert.Equal(new Vector3(v.x, 10, v.z), draw.line.positions[i]);
		}
		// Ending the motion clears the path.
		Finger(draw, FingerMotionPhase.Ended, a_path[2]);
		Assert.Empty(draw.line.positions);
	}

	static void Finger(UltimateDraw draw, FingerMotionPhase phase, Vector2 v_screen) {
		draw.SendMessage("OnFingerMove", new FingerMotionEvent(phase, v_screen));
	}

	[Fact]
	public void AVectorLineIsKeptUntilItsObjectGoes() {
		// The 2D points become Vector3 values with z = 0.
		Vectrosity.VectorPoints dots = new Vectrosity.VectorPoints("Stars", new Vector2[] { new Vector2(1, 2), new Vector2(3, 4) }, Color.white, null, 2f);
		Assert.Equal(new Vector3[] { new Vector3(1, 2, 0), new Vector3(3, 4, 0) }, dots.points);
		VisibilityControlAlways vis = Made<VisibilityControlAlways>("Sky");
		// Setup adds the line to VectorManager, and its number is the index shared by lines and
		// transforms.
		vis.Setup(dots);
		Assert.Same(dots, VectorManager.lines[vis.objectNumber.i]);
		Assert.Same(vis.transform, VectorManager.transforms[vis.objectNumber.i]);
		GameObject go_line = dots.vectorObject;
		int i_number = vis.objectNumber.i;
		// Destroying the owner nulls the entry one step later, leaving the other numbers valid;
		// the line's own object is gone a step after that.
		Object.Destroy(vis.gameObject);
		Host.Step(F);
		Assert.Null(VectorManager.lines[i_number]);
		Host.Step(F);
		Assert.True(go_line == null);
	}

	static InvBaseItem Base(string s_name, InvBaseItem.Slot slot, int i_min, int i_max) {
		InvBaseItem bi = new InvBaseItem();
		bi.name = s_name;
		bi.slot = slot;
		bi.minItemLevel = i_min;
		bi.maxItemLevel = i_max;
		return bi;
	}

	static T Slot<T>(string s_name) where T : UIItemSlot {
		T slot = new GameObject(s_name).AddComponent<T>();
		slot.label = slot.gameObject.AddComponent<UILabel>();
		return slot;
	}

	static void Click(Component c) {
		c.SendMessage("OnClick");
		Host.Step(F);
	}

	[Fact]
	public void TheInventoryExampleEquipsRandomItemsAndItsSlotsSwapThem() {
		// draggedItem is static, so it is cleared first; seed 3 makes the 30 random equips repeat
		// between runs.
		UIItemSlot.draggedItem = null;
		Random.seed = 3;
		InvDatabase db = null;
		InvEquipment eq = null;
		EquipRandomItem button = null;
		UIEquipmentSlot head = null, weapon = null, loose = null;
		UIStorageSlot bag = null;
		Host.Build(delegate {
			db = new GameObject("Database").AddComponent<InvDatabase>();
			db.items.Add(Base("Cap", InvBaseItem.Slot.Head, 3, 7));
			db.items.Add(Base("Helm", InvBaseItem.Slot.Head, 10, 12));
			eq = new GameObject("Equipment").AddComponent<InvEquipment>();
			button = new GameObject("Equip Random").AddComponent<EquipRandomItem>();
			button.equipment = eq;
			head = Slot<UIEquipmentSlot>("Head");
			head.equipment = eq;
			head.slot = InvBaseItem.Slot.Head;
			weapon = Slot<UIEquipmentSlot>("Weapon");
			weapon.equipment = eq;
			weapon.slot = InvBaseItem.Slot.Weapon;
			loose = Slot<UIEquipmentSlot>("Loose");
			bag = Slot<UIStorageSlot>("Bag");
			bag.storage = bag.gameObject.AddComponent<UIItemStorage>();
			bag.slot = 2;
		});
		HashSet<InvGameItem.Quality> qualities = new HashSet<InvGameItem.Quality>();
		HashSet<string> names = new HashSet<string>();
		for (int i = 0; i < 30; i++) {
			// Each click equips a random head item from the database, with a level inside its base
			// range; across 30 clicks both names and more than five qualities appear.
			Click(button);
			InvGameItem item = eq.GetItem(InvBaseItem.Slot.Head);
			Assert.Contains(item.baseItem, db.items);
			Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
			Assert.Equal(item.baseItem.name, head.label.text);
			qualities.Add(item.quality);
			names.Add(item.baseItem.name);
		}
		Assert.True(qualities.Count > 5);
		Assert.Equal(2, names.Count);

		InvGameItem worn = eq.GetItem(InvBaseItem.Slot.Head);
		// Clicking the worn slot lifts the item into draggedItem and blanks the label. The Weapon
		// slot (a different slot kind) and Loose (no equipment) leave it held, and storage slot 2
		// takes it.
		Click(head);
		Assert.Same(worn, UIItemSlot.draggedItem);
		Assert.Equal("", head.label.text);
		Click(weapon);
		Click(loose);
		Assert.Same(worn, UIItemSlot.draggedItem);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
		Click(bag);
		Assert.Null(UIItemSlot.draggedItem);
		Assert.Same(worn, bag.storage.GetItem(2));
		Assert.Equal(worn.baseItem.name, bag.label.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AnAttachmentPointHoldsOneCopyOfTheLastPrefab() {
		InvAttachmentPoint point = Made<InvAttachmentPoint>("RightHand");
		point.transform.position = new Vector3(1, 2, 3);
		point.transform.localScale = new Vector3(2, 2, 2);
		GameObject sword = Prefab("Sword");
		sword.transform.localScale = new Vector3(5, 5, 5);
		// The copy is parented to the point at its position, with local scale 1 despite the
		// prefab's 5 and the point's 2; attaching the same prefab again returns that same copy.
		GameObject go_sword = point.Attach(sword);
		Assert.Equal("Sword(Clone)", go_sword.name);
		Assert.Same(point.transform, go_sword.transform.parent);
		Assert.Equal(new Vector3(1, 2, 3), go_sword.transform.position);
		Assert.Equal(Vector3.one, go_sword.transform.localScale);
		Assert.Same(go_sword, point.Attach(sword));

		// A different prefab replaces the copy, which is destroyed by the next step; Attach(null)
		// removes the current one.
		GameObject go_staff = point.Attach(Prefab("Staff"));
		Host.Step(F);
		Assert.True(go_sword == null);
		Assert.Same(point.transform, go_staff.transform.parent);
		point.Attach(null);
		Host.Step(F);
		Assert.True(go_staff == null);
	}
}
