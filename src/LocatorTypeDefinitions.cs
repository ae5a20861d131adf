/// <summary>
/// Wraps the enum of locator group kinds, where None is -1 and the others count up from 0.
/// </summary>
public class LocatorTypeDefinitions
{
    public enum LocatorGroupTypes
    {
        None = -1,
        AIMegWalkLocators,
        AIBrunoWalkLocators,
        AISpawnLocators,
    }
}
