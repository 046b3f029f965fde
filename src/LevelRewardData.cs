using System.Collections.Generic;

/// <summary>
/// What one level-up grants, as the LEVEL_UP message sends it.
/// </summary>
public class LevelRewardData
{
    public int level;
    public int coin;
    public int cartridge;
    public List<string> hero;
    public List<string> heroSkin;
    public List<string> weapon;
    public List<string> weaponSkin;
}
