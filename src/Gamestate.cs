/// <summary>
/// The phases of a fight; exhaustion is reported in the combat log only during Play.
/// </summary>
public enum Gamestate {Intro, Play, Over, Uninteractive}
