/// <summary>
/// A cutscene command that changes the map, with its transition or, when executeInstantly, at once.
/// </summary>
public class TransitionState : CutsceneCommand
{
    public bool executeInstantly;
}
