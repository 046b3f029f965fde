/// <summary>
/// Where an item's data comes from: the player's equipped item, the script's own values, or the metadata entry of its id.
/// </summary>
public enum WeaponLoadType
{
    EQUIPPED,
    SCRIPT,
    METADATA
}
