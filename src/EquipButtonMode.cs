/// <summary>
/// Lists the six modes an equip button can be in.
/// </summary>
public enum EquipButtonMode
{
    EQUIP,
    EQUIPPED,
    PURCHASE,
    NOWEAPON,
    BLOCKED,
    NOT_UNLOCKED
}
