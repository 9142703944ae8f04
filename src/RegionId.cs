/// <summary>
/// The regions the player can be in; scene names equal the member names.
/// </summary>
public enum RegionId {Home, RuinedVillage, ForeignStronghold, Thickwood, None, Undefined}
