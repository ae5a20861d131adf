namespace com.calnero.requirements
{
    /// <summary>
    /// The game's requirement controller.
    /// </summary>
    public class RequirementController : IRequirementController
    {
    }
}
