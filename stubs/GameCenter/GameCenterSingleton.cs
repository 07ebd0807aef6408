// Stands in for the Game Center (iOS) leaderboard service. The game only initialises it; that is
// logged.
using UnityEngine;

public class GameCenterSingleton
{
    static readonly GameCenterSingleton instance = new GameCenterSingleton();

    public static GameCenterSingleton Instance
    {
        get { return instance; }
    }

    public void Initialize()
    {
        Debug.Log("[GameCenter] initialize");
    }
}
