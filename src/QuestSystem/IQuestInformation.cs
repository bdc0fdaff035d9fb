/*
 * Four read-only strings plus a QuestCompleted flag that callers may also set.
 */
namespace QuestSystem
{
    public interface IQuestInformation
    {
        string Name { get; }
        string Summary { get; }
        string Hint { get; }
        string Dialogue { get; }
        bool QuestCompleted { get; set; }
    }
}
