/// <summary>
/// Base for named cheat parameters; Key identifies the argument within its cheat.
/// </summary>
public abstract class CheatArgumentBase {

    public string Key;

}
