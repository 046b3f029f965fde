/// <summary>
/// What a hero's controller and HUD drive on a firearm: hold the trigger, release it, reload.
/// </summary>
public interface IWeapon
{
    void ShootWeapon();
    void StopShooting();
    void Reload();
}
