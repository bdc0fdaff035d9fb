/*
 * Exposes three integer IDs (source, quest and chain quest) through read-only properties over
 * private fields.
 */
using UnityEngine;

namespace QuestSystem
{
    public class QuestIdenifier : IQuestIdentifier
    {
        int sourceID;
        int questID;
        int chainQuestID;

        public int SourceID
        {
            get
            {
                return sourceID;
            }
        }
        public int QuestID
        {
            get
            {
                return questID;
            }
        }
        public int ChainQuestID
        {
            get
            {
                return chainQuestID;
            }
        }
    }
}
