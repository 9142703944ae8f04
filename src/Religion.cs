/// <summary>
/// The three religions; CharacterMenu's religions and religionPerks arrays follow this same order.
/// </summary>
public enum Religion {Christian, Pagan, Worldly}
