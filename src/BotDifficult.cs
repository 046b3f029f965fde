public enum BotDifficult
{
    EASY,
    MEDIUM,
    HARD
}
