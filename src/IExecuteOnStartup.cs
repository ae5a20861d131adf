/// <summary>
/// A cutscene command that can also apply its result at once, without waiting or UI.
/// </summary>
public interface IExecuteOnStartup
{
    void ExecuteInstant();
}
