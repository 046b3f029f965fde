/// <summary>
/// How many weapons a survival shop cycle draws from.
/// </summary>
public enum WEAPONCHANGE
{
    ONEWEAPON,
    TREEWEAPONS,
    FOURWEAPONS
}
