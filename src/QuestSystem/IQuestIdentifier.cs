/*
 * Gives three read-only integer ids: SourceID, QuestID and ChainQuestID.
 */
namespace QuestSystem
{
    public interface IQuestIdentifier
    {
        int SourceID { get; }
        int QuestID { get; }
        int ChainQuestID { get; }
    }
}
