/// <summary>
/// From most to least frequent: MapRegion casts its chance index to this.
/// </summary>
public enum ZoneRarity
{
    COMMON,
    UNCOMMON,
    RARE,
    EPIC
}
