/*
 * Read-only texts and flags, plus UpdateProgress and CheckProgress, both left wholly to
 * implementers.
 */
namespace QuestSystem
{
    public interface IQuestObjective
    {
        string Name { get; }
        string Description { get; }
        string DescriptionEnd { get; }
        bool IsComplete { get; }
        bool IsBonus { get; }
        void UpdateProgress();
        void CheckProgress();
    }
}
