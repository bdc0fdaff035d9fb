using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's UI elements that LevelManager and the quests drive.
/// </summary>
[System.Serializable]
public class Game_Dialogues
{
    public GameObject Timer;
    public Text Timer_txt;
    public GameObject Instruction_Panel;
    public Text InstructionText;
    public GameObject LevelComplete;
    public GameObject FinalComplete;
    public GameObject LevelFailed;
    public GameObject LoadingScreen;
    public Text objectivesText;
    public Text PragressText;
    public Slider pumpSlider;
    public Button fireButton;
    public Canvas[] UIs;
    public GameObject[] cameras;
    public GameObject cinematics;
}
