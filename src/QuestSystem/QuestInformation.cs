/*
 * Holds a quest's name, summary, hint and dialogue in serialized private fields, so they are set
 * in the Unity inspector and read through get-only properties. Only the completion flag has a
 * setter. Quest sets it when the last objective finishes, and that stops its progress checks.
 */
using UnityEngine;

namespace QuestSystem
{
    [System.Serializable]
    public class QuestInformation : IQuestInformation
    {
        [SerializeField]
        bool questCompleted;
        /// <summary>
        /// The text fields start empty rather than null.
        /// </summary>
        [SerializeField]
        string name = string.Empty;
        [SerializeField]
        string summary = string.Empty;
        [SerializeField]
        string hint = string.Empty;
        [SerializeField]
        string dialogue = string.Empty;



        public string Name
        {
            get
            {
                return name;
            }
        }
        public string Summary
        {
            get
            {
                return summary;
            }
        }
        public string Hint
        {
            get
            {
                return hint;
            }
        }
        public string Dialogue
        {
            get
            {
                return dialogue;
            }
        }
        public bool QuestCompleted
        {
            get
            {
                return questCompleted;
            }
            set
            {
                questCompleted = value;
            }
        }

    }
}
