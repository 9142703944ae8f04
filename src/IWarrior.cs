/// <summary>
/// What the hit rules and the perk events read of a fighter.
/// </summary>
public interface IWarrior {
	Attack attack { get; }
	Warrior.CombatData combatData { get; }
	Warrior.State state { get; }
}
