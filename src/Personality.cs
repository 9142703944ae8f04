/// <summary>
/// A personality, one of ten values whose names come in contrasting pairs.
/// </summary>
public enum Personality {OpenMinded, Conservative, Organized, Impulsive, Social, Loner, Friendly, Selfish, Stable, Moody}
