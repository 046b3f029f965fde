public enum BuffType
{
    BUFF,
    DEBUFF
}
