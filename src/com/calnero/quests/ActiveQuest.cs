namespace com.calnero.quests
{
    /// <summary>
    /// A quest the player has taken, with its state.
    /// </summary>
    public class ActiveQuest
    {
        public Quest quest;
        public QuestStateType state;

        public ActiveQuest(Quest quest)
        {
            this.quest = quest;
            state = quest.isCompleted ? QuestStateType.Completed : QuestStateType.Active;
        }
    }
}
