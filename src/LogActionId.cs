/// <summary>
/// Log action ids of the game's own actions.
/// </summary>
public enum LogActionId
{
    ADD_LIFE = 100020
}
