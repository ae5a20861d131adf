/// <summary>
/// Owner of TimeManager entries; told when one of its entries ends.
/// </summary>
public interface ITimeRegister
{
    /// <summary>
    /// callTimes is how many whole periods passed; always 1 for an entry that does not repeat.
    /// </summary>
    void onTimeFinish(string subscribeKey, int callTimes = 1);
}
