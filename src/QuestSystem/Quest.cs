/*
 * Steps a quest through its objectives in list order. Start shows the first objective. While
 * startQuest is set, Update asks the current objective to check its progress and advances when
 * that objective reports complete. After the last objective the quest is marked completed, which
 * ends further checks, and the level manager's objective count drops by one before it checks the
 * level.
 */
using UnityEngine;
using System.Collections.Generic;
using BravoBex;

namespace QuestSystem
{
    public class Quest: MonoBehaviour
    {
        [SerializeField]
        public QuestInformation questInfo;
        public List<QuestObjective> objectives;

        public QuestInformation QuestInfo { get { return questInfo; } }
        public bool startQuest;
        [HideInInspector]
        public int currentObjective;

        void Start()
        {
            currentObjective = 0;
            objectives[currentObjective].gameObject.SetActive(true);

        }

        void Update()
        {
            if (questInfo.QuestCompleted)
                return; //if we completed the quest end checking the current progress

            if (startQuest)
            {
                objectives[currentObjective].CheckProgress();
                if (objectives[currentObjective].IsComplete)
                    UpdateObjective();
            }
        }
        public void UpdateObjective()
        { 
            // With three objectives, finishing index 2 completes the quest, while finishing 0 or 1
            // moves on.
            if (currentObjective >= (objectives.Count - 1))
            {
                questInfo.QuestCompleted = true;
                LevelManager.Instance.Game_Elements.objectivesText.text = "Succssess";
                LevelManager.Instance.Objectives--;
                LevelManager.Instance.OnLevelCheck();
                Debug.Log("QuestCompleted");
                return;
            }
            currentObjective++;
            // The index is already advanced here, so the instruction, the label and the activation
            // all use the new objective.
            NextObjective();
               LevelManager.Instance.Game_Elements.objectivesText.text = objectives[currentObjective].Description;

 
                objectives[currentObjective].gameObject.SetActive(true);
          
        }
 
        void NextObjective()
        {
            LevelManager.Instance.ShowInstruction(objectives[currentObjective].DescriptionEnd);
        }

        bool CheckOverAllProgess()
        {
            for (int i = 0; i < objectives.Count; i++)
            {
                if (!objectives[i].IsComplete && !objectives[i].IsBonus)
                    return false;
            }
            return true;
        }
    }

}
