/// <summary>
/// The clans a character can belong to, shown by name on its sheet.
/// </summary>
public enum Clan {Elk, Eagle, Darkness, Bear, Clanless, Foreigner}
