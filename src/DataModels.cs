/// <summary>
/// Holds one shared instance of each data model, created when the class is first used.
/// </summary>
public static class DataModels {
    public static GeneralData GeneralData = new GeneralData();
    public static DailyQuestsData DailyQuests = new DailyQuestsData();
    public static MatchData MatchData = new MatchData();
}
