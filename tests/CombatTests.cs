using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// A new Bear warrior takes Hakon's challenge at home, up to the combat preview, at the level
	/// given (at 30 any hit wounds him and none of his can wound back).
	/// </summary>
	static void ToArena(int level)
	{
		Harness.Do("click Bear", "click Pagan", "click Begin", "wait 1", "tap Giver1", "wait 4", "click Knock him off it");
		Player.GetCharacterData().level = level;
	}

	[Fact]
	public void Duel_WonInTheArena_ReturnsToTheAdventure()
	{
		Harness.Start();
		ToArena(30);
		string preview = Harness.Screen();
		Assert.Contains("Hakon the Loud", preview);
		Assert.Contains("button: Step back", preview);
		Harness.Do("click Fight!", "wait 3");
		string intro = Harness.Screen();
		Assert.Contains("scene: Arena-Home", intro);
		Assert.Contains("label: Level 30", intro);
		Assert.Contains("label: Level 2", intro);
		Harness.Do("click Fight", "wait 0.5");
		Combat combat = Object.FindObjectOfType<Combat>();
		Assert.Equal(Gamestate.Play, Combat.state);
		Warrior player = combat.warriorOne, opponent = combat.warriorTwo;
		Assert.NotNull(opponent.GetComponent<AIWarrior>());
		// The camera stands on the player's side: the player on the left, as the names and panels are.
		Assert.True(Camera.main.WorldToScreenPoint(player.transform.position).x < Camera.main.WorldToScreenPoint(opponent.transform.position).x);
		// Left alone a while, the AI never swings the careful power attack that Combat switches off.
		List<Attack.Type> swings = new List<Attack.Type>();
		opponent.OnStartAttack += swings.Add;
		Harness.Do("wait 20");
		Assert.DoesNotContain(Attack.Type.CarefulPower, swings);

		// The shield button (the AI held back meanwhile): held it guards, let go it lowers; a short
		// press bashes, and the bash lands on the opponent who is not attacking.
		opponent.GetComponent<AIWarrior>().enabled = false;
		Harness.Do("wait 2");
		EngineHost.HoldKey(KeyCode.Alpha1, 0.5f);
		EngineHost.RunSeconds(0.3f);
		Assert.True(player.IsGuardUp);
		EngineHost.RunSeconds(0.4f);
		Assert.False(player.IsGuardUp);
		Harness.Do("key Alpha1 0.05", "wait 1");
		Assert.Equal((1, 1), (combat.stats.attacksBash, combat.stats.hitsBash));
		opponent.GetComponent<AIWarrior>().enabled = true;

		for (int i = 0; i < 40 && Combat.state == Gamestate.Play; i++)
			Harness.Do("key Alpha2 0.1", "wait 0.7");
		Assert.Equal(Gamestate.Over, Combat.state);
		Assert.True(player.IsAlive);
		Assert.False(opponent.IsAlive);
		Assert.Equal(0, player.characterData.wounds);
		Harness.Do("wait 1");
		string end = Harness.Screen();
		Assert.Contains("text CombatStatus: Victory!", end);
		Assert.Contains("label: Untouched +50", end);
		Assert.Contains("label: Glory +" + combat.stats.totalGlory, end);
		Assert.True(combat.stats.totalGlory > 0);
		Assert.Equal(1, Player.GetCareerData().victories);
		Assert.Equal(1, Player.Instance.totalStats.defeatedClans[(int)Clan.Bear]);

		// Paused after the fight, Continue still leaves the arena unpaused, the stat panels closed.
		Harness.Do("tap PauseButton", "click Continue", "wait 1");
		Assert.False(Game.IsPaused);
		string after = Harness.Screen();
		Assert.Contains("The Well Is Quiet", after);
		Assert.DoesNotContain("label: Hakon the Loud", after);
		Assert.DoesNotContain("Glory +", after);
		Assert.DoesNotContain("Untouched", after);
	}

	[Fact]
	public void Pause_RefusedInTheMenus_PausesTheFightAndResumesFromTheStatPanel()
	{
		List<bool> raised = new List<bool>();
		System.Action<bool> listen = raised.Add;
		Game.OnPauseGame += listen;
		try
		{
			Harness.Start();
			Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Game.Instance.SetPause(true);
			Assert.False(Game.IsPaused);
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(raised);

			ToArena(1);
			Player.GetCharacterData().AddPerk("tough");
			// Paused in the intro, Fight still starts the fight unpaused.
			Harness.Do("click Fight!", "wait 1", "tap PauseButton", "click Fight", "wait 0.5");
			Assert.False(Game.IsPaused);
			Assert.Equal(new[] { true, false }, raised);
			raised.Clear();
			Harness.Do("tap PauseButton");
			Assert.True(Game.IsPaused);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);
			Assert.Equal(new[] { true }, raised);
			float time = Object.FindObjectOfType<Combat>().combatTime;
			Harness.Do("wait 1");
			string paused = Harness.Screen();
			Assert.Contains("label: " + Player.GetCharacterData().name, paused);
			Assert.Contains("label: Hakon the Loud", paused);
			Assert.Equal(time, Object.FindObjectOfType<Combat>().combatTime);

			// Tapping pause again does not unpause; Resume on the player's panel does.
			Harness.Do("tap PauseButton");
			Assert.True(Game.IsPaused);
			Harness.Do("click Resume");
			Assert.False(Game.IsPaused);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			Assert.Equal(new[] { true, false }, raised);
			Assert.DoesNotContain("label: Hakon the Loud", Harness.Screen());

			// Switched off and on again, the hearts still follow the player's wounds.
			Combat combat = Object.FindObjectOfType<Combat>();
			Transform hearts = combat.healthDisplayOne.transform;
			int Empty() => Enumerable.Range(0, hearts.childCount).Count(i => hearts.GetChild(i).GetComponent<MeshFilter>().mesh.name == "HeartEmpty");
			int empty = Empty();
			combat.healthDisplayOne.enabled = false;
			combat.healthDisplayOne.enabled = true;
			combat.warriorOne.TakeHit(combat.warriorTwo, 100f);
			Assert.Equal(empty + 1, Empty());
		}
		finally
		{
			Game.OnPauseGame -= listen;
		}
	}

	class Fighter : IWarrior
	{
		public Attack attack { get; set; }
		public Warrior.CombatData combatData { get; set; }
		public Warrior.State state { get; set; }

		public Fighter(Warrior.State state, Attack.Type type, float dominance, bool hasHit = false)
		{
			this.state = state;
			attack = new Attack(type) { hasHit = hasHit };
			combatData = new Warrior.CombatData { dominance = dominance };
		}
	}

	static Combat.AttackResult Judge(Fighter killer, Fighter victim)
	{
		return Combat.GetHitResult(killer, victim);
	}

	[Fact]
	public void GetHitResult_FollowsTheDominationRules()
	{
		Warrior.State a = Warrior.State.Attacking;
		Fighter fast = new Fighter(a, Attack.Type.Fast, 3);
		Assert.Equal(CombatHitDisplay.HitResultType.Unopposed, Judge(fast, new Fighter(Warrior.State.Guarding, Attack.Type.Power, 9)).resultType);

		// Same type in flight: the higher dominance wins by the gap, equal ones draw, the lower gets nothing.
		Combat.AttackResult r = Judge(fast, new Fighter(a, Attack.Type.Fast, 1));
		Assert.Equal(CombatHitDisplay.HitResultType.Dominance, r.resultType);
		Assert.Equal(2f, r.dominationDifference);
		Assert.Equal(CombatHitDisplay.HitResultType.Draw, Judge(fast, new Fighter(a, Attack.Type.Fast, 3.005f)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.None, Judge(fast, new Fighter(a, Attack.Type.Fast, 4)).resultType);

		// Different types in flight: power beats fast, careful beats power, fast beats careful; not the other way.
		Assert.Equal(CombatHitDisplay.HitResultType.Beat, Judge(new Fighter(a, Attack.Type.Power, 0), new Fighter(a, Attack.Type.Fast, 9)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.Beat, Judge(new Fighter(a, Attack.Type.CarefulFast, 0), new Fighter(a, Attack.Type.Power, 0)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.Beat, Judge(fast, new Fighter(a, Attack.Type.CarefulPower, 0)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.None, Judge(fast, new Fighter(a, Attack.Type.Power, 0)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.None, Judge(new Fighter(a, Attack.Type.Bash, 9), new Fighter(a, Attack.Type.Fast, 0)).resultType);

		// A swing that already landed: same type loses with no gap, a beaten type loses, else unopposed.
		r = Judge(fast, new Fighter(a, Attack.Type.Fast, 0, true));
		Assert.Equal(CombatHitDisplay.HitResultType.Dominance, r.resultType);
		Assert.Equal(0f, r.dominationDifference);
		Assert.Equal(CombatHitDisplay.HitResultType.Beat, Judge(fast, new Fighter(a, Attack.Type.CarefulFast, 0, true)).resultType);
		Assert.Equal(CombatHitDisplay.HitResultType.Unopposed, Judge(fast, new Fighter(a, Attack.Type.Power, 0, true)).resultType);
	}

	static Warrior MakeWarrior(int level, params string[] perks)
	{
		CharacterData data = new CharacterData();
		data.name = "W" + level;
		data.level = level;
		foreach (string perk in perks)
			data.AddPerk(perk);
		Warrior w = CharacterFactory.Instance.GetCombatCharacter(data).GetComponent<Warrior>();
		w.GetComponent<CharacterMover>().enabled = false;
		w.InitEquipment(false);
		EngineHost.RunFrame();
		return w;
	}

	[Fact]
	public void Warrior_WoundsGuardAndShieldFollowTheDamageRule()
	{
		Harness.Start();
		Combat.state = Gamestate.Uninteractive;
		Warrior killer = MakeWarrior(6), victim = MakeWarrior(0);
		// Fast attack: 16 damage against 14 defence wounds, but 6 more of shield while guarding holds.
		Assert.Equal(16f, killer.combatData.damage + killer.attack.damage);
		Assert.Equal(14f, victim.combatData.defense);
		victim.Guard();
		Assert.True(victim.IsGuardUp);
		int deaths = 0;
		victim.OnWarriorDeath += w => deaths++;
		victim.TakeHit(killer, 0);
		Assert.Equal(0, victim.characterData.wounds);
		Assert.True(victim.combatData.shieldDefense < 6f);
		Assert.Equal(14f, victim.combatData.defense);

		// Blows on the guard wear the shield down until it breaks; a broken shield guards no more.
		int blows = 1;
		for (; blows < 40 && !victim.IsBroken; blows++)
		{
			Assert.True(victim.IsGuardUp);
			victim.TakeHit(killer, -10);
			EngineHost.RunSeconds(0.5f);
			victim.Guard();
		}
		Assert.True(victim.IsBroken);
		Assert.InRange(blows, 6, 12);
		Assert.Equal(0f, victim.combatData.shieldDefense);
		Assert.False(victim.IsGuardUp);
		Assert.Equal(0, victim.characterData.wounds);

		// Unguarded, 14 against 14 does not wound but wears the defence, so the next one does;
		// on a fresh defence a domination gap tips it over. The last heart's wound kills.
		Warrior tough = MakeWarrior(0, "tough");
		Warrior weak = MakeWarrior(4);
		Assert.Equal(3, tough.Hearts);
		tough.TakeHit(weak, 0);
		Assert.Equal(0, tough.characterData.wounds);
		Assert.True(tough.combatData.defense < 14f);
		tough.TakeHit(weak, 0);
		Assert.Equal(1, tough.characterData.wounds);
		Assert.True(tough.IsAlive);
		Assert.Equal(14f, victim.combatData.defense);
		victim.TakeHit(weak, 1);
		Assert.False(victim.IsAlive);
		Assert.Equal(Warrior.State.Dead, victim.state);
		Assert.Equal(1, deaths);
	}

	[Fact]
	public void Warrior_StaminaTiresExhaustsAndRecovers()
	{
		Harness.Start();
		Combat.state = Gamestate.Play;
		Warrior w = MakeWarrior(0);
		Assert.Equal(20f, w.combatData.baseStamina);
		w.combatData.stamina = 9.9f;
		Assert.True(w.IsTired);
		Assert.False(w.IsExhausted);
		w.combatData.stamina = 3.9f;
		Assert.True(w.IsExhausted);
		EngineHost.RunSeconds(1f);
		Assert.InRange(w.combatData.stamina, 7.8f, 8.1f);
		w.Guard();
		EngineHost.RunSeconds(1f);
		Assert.InRange(w.combatData.stamina, 9.8f, 10.1f);
		w.ReleaseGuard();
		w.SetAction(Warrior.Action.Power);
		Assert.Equal(Warrior.State.Attacking, w.state);
		Assert.InRange(w.combatData.stamina, 3.8f, 4.1f);
		Combat.state = Gamestate.Uninteractive;
	}

	[Fact]
	public void TimedPerks_SwitchAndRaisePerkActivationChanged()
	{
		List<string> raised = new List<string>();
		System.Action<Perk, IWarrior> listen = (p, w) => raised.Add(p.id + " " + p.isActive);
		Perk.PerkActivationChanged += listen;
		try
		{
			Harness.Start();
			Combat.state = Gamestate.Play;
			GameObject go = new GameObject("Combat");
			go.SetActive(false);
			Combat.Instance = go.AddComponent<Combat>();
			Combat.Instance.combatTime = 14.9f;
			Warrior w = MakeWarrior(0, "fresh_fury", "battle_trance");
			Assert.Equal(new[] { "fresh_fury True" }, raised);
			Assert.Equal(14f, w.combatData.damage);
			Combat.Instance.combatTime = 15f;
			EngineHost.RunFrame();
			Assert.Equal("fresh_fury False", raised[1]);
			Assert.Equal(10f, w.combatData.damage);

			// Battle trance comes within 15 seconds and lasts RandomPerkTime.
			for (int i = 0; i < 20 * 60 && raised.Count < 4; i++)
				EngineHost.RunFrame();
			Assert.Equal(new[] { "battle_trance True", "battle_trance False" }, raised.GetRange(2, 2));
		}
		finally
		{
			Perk.PerkActivationChanged -= listen;
			Combat.state = Gamestate.Uninteractive;
			Combat.Instance = null;
		}
	}
}
