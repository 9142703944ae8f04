/*
 * Drives single game components through the scripted harness and engine host. Each test starts a
 * fresh game with Harness.Start, then steps frames or seconds so that timers, triggers and
 * coroutines advance before it asserts. The arena test reaches a fight through a scripted click
 * path. The other tests build bare GameObjects, add one component with its fields set, and check
 * its visible effect: spawned objects, playing clips, list layout, outline colour or a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// Outline colour given to the test material; the pulse test compares against it to see whether
	/// the material was restored or left alone.
	/// </summary>
	static readonly Color Outline = new Color(0, 0, 1, 1);

	[Fact]
	public void ArenaTutorialTopBarAndEdgeZones()
	{
		Harness.Start();
		// Click path from a new game to the arena intro. The waits give scene loads and the
		// giver's dialogue time, so shortening them can leave the next click with nothing to hit.
		Harness.Do("click Bear", "click Pagan", "click Begin", "wait 1", "tap Giver1", "wait 4", "click Knock him off it", "click Fight!", "wait 1");
		Combat combat = Object.FindObjectOfType<Combat>();
		Transform bar = GameObject.Find("TopBar").transform;
		// Recorded before Fight so the last assertion can check that the bar moved by exactly its
		// xOffset once play begins.
		Vector3 barAtIntro = bar.localPosition;

		// The Help slides (blank art here) go on one a tap, and the fourth tap ends them.
		Harness.Do("click Help");
		CombatTutorial tutorial = Object.FindObjectOfType<CombatTutorial>();
		// Each pass is one full tap: press, one frame so the press is seen, release, then 0.3 s
		// for the slide to change. After four taps the tutorial object is destroyed, which
		// Assert.False checks through the engine's object truth test.
		for (int i = 0; i < 4; i++)
		{
			Assert.True(tutorial);
			EngineHost.PointerDown(Vector3.zero);
			EngineHost.RunFrame();
			EngineHost.PointerUp();
			EngineHost.RunSeconds(0.3f);
		}
		Assert.False(tutorial);
		Assert.Contains("button: Fight", Harness.Screen());

		Warrior player = combat.warriorOne;
		Vector3 start = player.transform.position;
		// Moving the warrior onto the EdgeLeft marker and waiting 0.1 s lets IsAtEdge update;
		// moving it back must clear the flag again.
		player.transform.position = GameObject.Find("EdgeLeft").transform.position;
		Harness.Do("wait 0.1");
		Assert.True(player.IsAtEdge);
		player.transform.position = start;
		Harness.Do("wait 0.1");
		Assert.False(player.IsAtEdge);

		Harness.Do("click Fight");
		Assert.Equal(Gamestate.Play, Combat.state);
		// Compared to four decimal places.
		Assert.Equal(barAtIntro.x + bar.GetComponent<TopBarPositionManager>().xOffset, bar.localPosition.x, 4);
	}

	/// <summary>
	/// Builds a spawner around the given prefab with a 0.5 s interval. Callers set the remaining
	/// fields before the first frame runs.
	/// </summary>
	static GenericSpawner Spawner(GameObject prefab)
	{
		GenericSpawner spawner = new GameObject("Spawner").AddComponent<GenericSpawner>();
		spawner.objectToSpawn = prefab;
		spawner.spawnInterval = 0.5f;
		return spawner;
	}

	[Fact]
	public void GenericSpawnerPoolsJobsForceAndLimits()
	{
		Harness.Start();
		GameObject stone = new GameObject("Stone");
		stone.AddComponent<Rigidbody>();
		// Kept inactive so the prefab itself is never simulated or found; the spawned copies are
		// the active ones.
		stone.SetActive(false);

		GenericSpawner spawner = Spawner(stone);
		spawner.objectsAtStart = 2;
		spawner.maxAmount = 3;
		spawner.spawnAtStart = true;
		spawner.destroyWhenEmpty = true;
		spawner.addForceAtSpawn = true;
		spawner.forceAmount = new Vector3(0, 0, 2);
		List<GameObject> spawned = new List<GameObject>();
		int stops = 0;
		spawner.OnSpawnObject += spawned.Add;
		spawner.OnStopSpawning += () => stops++;
		// After 0.2 s only the start spawn has happened. By 2.2 s the 0.5 s interval has added
		// more, capped at maxAmount 3, after which the stop event fires once and destroyWhenEmpty
		// removes the spawner.
		EngineHost.RunSeconds(0.2f);
		Assert.Single(spawned);
		EngineHost.RunSeconds(2f);
		Assert.Equal(3, spawned.Count);
		Assert.Equal(1, stops);
		Assert.False(spawner);
		Assert.Equal(new Vector3(0, 0, 2), spawned[2].GetComponent<Rigidbody>().velocity);
		// Three bodies: the inactive prefab is not found, so these are the three copies.
		Assert.Equal(3, Object.FindObjectsOfType<Rigidbody>().Length);

		// A copy given back is handed out again; a new one is made when all are in use.
		GenericSpawner pool = Spawner(stone);
		pool.useJobManager = false;
		pool.maxAmount = 5;
		// With the job manager off, Spawn hands out a copy at once. Deactivating that copy returns
		// it to the pool, so the next Spawn reuses it, and the one after makes a second copy
		// because the first is in use again.
		GameObject first = pool.Spawn();
		first.SetActive(false);
		Assert.Same(first, pool.Spawn());
		Assert.NotSame(first, pool.Spawn());
		// maxAmount 5 minus the two copies made leaves 2. SpawnAmount(10) asks for more than
		// remain, so over 3 s the count stops at zero and the stop event fires once.
		Assert.Equal(2, pool.GetSpawnsLeft());
		stops = 0;
		pool.OnStopSpawning += () => stops++;
		pool.SpawnAmount(10);
		EngineHost.RunSeconds(3f);
		Assert.Equal(0, pool.GetSpawnsLeft());
		Assert.Equal(1, stops);
	}

	[Fact]
	public void AnimTesterPlaysTheNumberKeysClips()
	{
		Harness.Start();
		GameObject go = new GameObject("Tester");
		Animation animation = go.AddComponent<Animation>();
		AnimationClip swing = new AnimationClip { name = "swing" }, block = new AnimationClip { name = "block" };
		animation.AddClip(swing, "swing");
		animation.AddClip(block, "block");
		AnimTester tester = go.AddComponent<AnimTester>();
		// The null at index 1 makes Alpha2 do nothing, so swing keeps playing. The negative
		// animSpeed shows up as 0.01 on the clip.
		tester.animations = new[] { swing, null, block };
		tester.animSpeed = -2f;
		Harness.Do("key Alpha1", "key Alpha2");
		Assert.True(animation.IsPlaying("swing"));
		Assert.Equal(0.01f, animation["swing"].speed);
		// With blend on, Alpha3 starts block without stopping swing.
		tester.blend = true;
		Harness.Do("key Alpha3");
		Assert.True(animation.IsPlaying("block"));
		Assert.True(animation.IsPlaying("swing"));
	}

	[Fact]
	public void VerticalListStacksItsChildren()
	{
		Harness.Start();
		GameObject list = new GameObject("List");
		// Kept inactive until both rows and the controller exist, so the layout first runs on
		// enable with all children present.
		list.SetActive(false);
		RectTransform rect = list.AddComponent<RectTransform>();
		foreach (float height in new[] { 50f, 30f })
		{
			RectTransform child = new GameObject("Row").AddComponent<RectTransform>();
			child.parent = rect;
			child.sizeDelta = new Vector2(100, height);
		}
		list.AddComponent<VerticalListController>();
		list.SetActive(true);
		// Rows stack downwards: the second row sits at minus the first row's height of 50, and the
		// list's height is 50 + 30 = 80.
		Assert.Equal(-50f, rect.GetChild(1).localPosition.y);
		Assert.Equal(80f, rect.sizeDelta.y);
		((RectTransform)rect.GetChild(0)).sizeDelta = new Vector2(100, 20);
		// Show is called on a details panel before the list is checked again. The expected layout
		// follows the first row shrinking to 20: the second row sits at -20 and the total is 20 +
		// 30 = 50.
		new CharacterMenuDetailsPanel().Show(Perk.Get("weak_hearted"));
		Assert.Equal(-20f, rect.GetChild(1).localPosition.y);
		Assert.Equal(50f, rect.sizeDelta.y);
	}

	[Fact]
	public void EquipmentOutlinePulsesAndRestores()
	{
		Harness.Start();
		GameObject go = new GameObject("Helmet");
		// Inactive while the renderer, colour, id and renderer field are set, so Equipment starts
		// with all of them in place.
		go.SetActive(false);
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material((Shader)null);
		renderer.material.SetColor("_OutlineColor", Outline);
		Equipment equipment = go.AddComponent<Equipment>();
		equipment.id = "beard_red";
		equipment.objectRenderer = renderer;
		go.SetActive(true);

		// At quality 3 the pulse has changed the outline after half a second, and StopPulsate puts
		// back the colour the material had.
		QualityMenu.SetQuality(3);
		equipment.PulsateOutline(1f, Color.black, Color.white);
		EngineHost.RunSeconds(0.5f);
		Assert.NotEqual(Outline, renderer.material.GetColor("_OutlineColor"));
		equipment.StopPulsate();
		Assert.Equal(Outline, renderer.material.GetColor("_OutlineColor"));

		// Low quality leaves the outline alone.
		QualityMenu.SetQuality(1);
		equipment.PulsateOutline(1f, Color.black, Color.white);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Outline, renderer.material.GetColor("_OutlineColor"));
	}

	[Fact]
	public void FootStepPlaysOneStepForTouchesWithinHalfASecond()
	{
		Harness.Start();
		SoundManager sounds = Object.FindObjectOfType<SoundManager>();
		// A 0.1 s clip (4410 samples at 44100 Hz) goes in the Step slot so the sound manager's
		// source has something to play.
		sounds.clips[(int)SoundManager.SoundEffect.Step] = AudioClip.Create("step", 4410, 1, 44100, false);
		AudioSource source = sounds.GetComponent<AudioSource>();
		GameObject foot = new GameObject("Foot");
		foot.AddComponent<BoxCollider>().isTrigger = true;
		foot.AddComponent<FootStep>();
		GameObject ground = new GameObject("Ground");
		// The ground starts 10 units up, clear of the foot's trigger.
		ground.transform.position = new Vector3(0, 10, 0);
		ground.AddComponent<BoxCollider>();

		// Touches the ground, lifts off and touches again: the second step within 0.5 s is silent.
		foreach (bool plays in new[] { true, false, true })
		{
			ground.transform.position = Vector3.zero;
			EngineHost.RunFrame();
			Assert.Equal(plays, source.isPlaying);
			ground.transform.position = new Vector3(0, 10, 0);
			EngineHost.RunSeconds(0.3f);
		}
	}
}
