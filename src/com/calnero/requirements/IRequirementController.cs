namespace com.calnero.requirements
{
    /// <summary>
    /// Checks the requirements quests and unlocks ask for.
    /// </summary>
    public interface IRequirementController
    {
    }
}
