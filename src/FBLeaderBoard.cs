/// <summary>
/// Serializable record holding one player's two ranks, total score, user id and Facebook id.
/// </summary>
[System.Serializable]
public class FBLeaderBoard
{
    public int normal_Rank;
    public int smart_Rank;
    public int userId;
    public int totalScore;
    public string fbID;
}
