namespace com.calnero.quests
{
    /// <summary>
    /// Where a quest the player has taken stands.
    /// </summary>
    public enum QuestStateType
    {
        Active,
        Completed
    }
}
