/// <summary>
/// A friend or a pending request, as the friend list answer sends it.
/// </summary>
[System.Serializable]
public class Friend
{
    public string displayName;
    public string userID;
    public string playerID;
    public string photonID;
    public string status;
    public int fameLevel;
}
