using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the way a fight was fought into glory: first blood, an untouched win, dominating hits,
/// a broken shield, a quick kill, fighting on while exhausted, a glorious death. A death also
/// names the life (lifeTitle). Sits beside Combat, which reads the glory and shows the rewards.
/// </summary>
public class StyleRewardManager : MonoBehaviour {
	public const int firstBloodGlory = 25;
	public const int untouchedGlory = 50;
	public const int dominationGlory = 20;		// each dominating hit
	public const int shieldBreakerGlory = 30;
	public const int quickKillGlory = 40;
	public const float quickKillTime = 10f;
	public const int exhaustedGlory = 15;
	public const int gloriousDeathGlory = 100;

	private struct Reward {
		public string name;
		public int glory;

		public Reward (string name, int glory) {
			this.name = name;
			this.glory = glory;
		}
	}

	private LifeTitle madeTitle = new LifeTitle ("", 0);

	/// <summary>
	/// The title the career is remembered by once the death is recorded, else the one made with
	/// the rewards.
	/// </summary>
	public LifeTitle lifeTitle {
		get {
			CareerData career = Player.GetCareerData ();
			if (career != null && !string.IsNullOrEmpty (career.title.title)) {
				return career.title;
			}
			return madeTitle;
		}
	}

	private List<Reward> rewards = new List<Reward> ();
	private bool showing;
	private bool shownAlive;

	/// <summary>
	/// Works the rewards out from the finished fight of this scene's Combat.
	/// </summary>
	public void MakeRewards (bool alive) {
		rewards.Clear ();
		Combat combat = GetComponent<Combat> ();
		CombatStats stats = combat.stats;

		if (stats.wasFirstBlood == 1) {
			rewards.Add (new Reward ("First Blood", firstBloodGlory));
		}
		if (alive && stats.wounds == 0) {
			rewards.Add (new Reward ("Untouched", untouchedGlory));
		}
		if (stats.hitCountDomination > 0) {
			rewards.Add (new Reward ("Domination x" + stats.hitCountDomination, dominationGlory * stats.hitCountDomination));
		}
		if (combat.warriorTwo && combat.warriorTwo.IsBroken) {
			rewards.Add (new Reward ("Shield Breaker", shieldBreakerGlory));
		}
		if (alive && combat.combatTime < quickKillTime) {
			rewards.Add (new Reward ("Quick Kill", quickKillGlory));
		}
		if (stats.wasExhaustedPlayer == 1) {
			rewards.Add (new Reward ("Fought to Exhaustion", exhaustedGlory));
		}
		if (!alive && AdventureManager.Instance != null && AdventureManager.Instance.LastChoice != null && AdventureManager.Instance.LastChoice.isGlorious) {
			rewards.Add (new Reward ("Glorious Death", gloriousDeathGlory));
		}

		if (!alive) {
			CareerData career = Player.GetCareerData ();
			if (career != null) {
				madeTitle = new LifeTitleFactory ().GetTitle (career, Player.GetCharacterData ());
			}
		}
	}

	public int GetRewardGlory () {
		int glory = 0;
		for (int i = 0; i < rewards.Count; i++) {
			glory += rewards[i].glory;
		}
		return glory;
	}

	public void ShowRewards (bool alive) {
		showing = true;
		shownAlive = alive;
	}

	private void OnGUI () {
		Combat combat = GetComponent<Combat> ();
		// Combat switches itself off when the player continues; the rewards go with it.
		if (!showing || !ScreenManager.RenderOnGUI || !combat || !combat.enabled) {
			return;
		}
		float lineHeight = Screen.height * 0.05f;
		Rect rect = new Rect (Screen.width * 0.3f, Screen.height * 0.3f, Screen.width * 0.4f, lineHeight);
		for (int i = 0; i < rewards.Count; i++) {
			GUI.Label (rect, rewards[i].name + " +" + rewards[i].glory);
			rect.y += lineHeight;
		}
		if (combat.stats != null) {
			GUI.Label (rect, "Glory +" + combat.stats.totalGlory);
			rect.y += lineHeight;
		}
		if (!shownAlive && !string.IsNullOrEmpty (lifeTitle.title)) {
			CharacterData character = Player.GetCharacterData ();
			GUI.Label (rect, "Remembered as " + (character != null ? character.name + " " : "") + lifeTitle.title);
		}
	}
}
