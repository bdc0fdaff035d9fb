using UnityEngine;

/// <summary>
/// One level: where the player spawns, what it activates, how many objectives it has and its time.
/// </summary>
[System.Serializable]
public class Level_Data
{
    public GameObject LevelObject;
    public Transform SpawnPoint;
    public int Objective;
    public bool isTimeBased;
    public float LevelTime;
    public string Instruction;
}
