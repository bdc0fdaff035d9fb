using UnityEngine;

/// <summary>
/// Game-wide state, kept across scene loads.
/// </summary>
public class GameManager : BravoBex.SingletonPattern<GameManager>
{
    public string GameStatus;
    public int CurrentLevel = 1;
    public int SessionStatus;
    public string leaderBoardID;

    new void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
