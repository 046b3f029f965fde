public enum Alert
{
    NONE,
    GunBUY
}
