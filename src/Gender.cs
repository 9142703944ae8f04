/// <summary>
/// Saved as an integer: 0 is Male, 1 is Female (legacy saves wrote 2 for Female).
/// </summary>
public enum Gender {Male, Female}
