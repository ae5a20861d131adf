/// <summary>
/// The parameter names of the character commands.
/// </summary>
public class CharacterCreate
{
    public enum Params
    {
        CharacterName
    }
}
