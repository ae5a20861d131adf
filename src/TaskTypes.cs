/// <summary>
/// The task classes quests can hold, by class name; Preloader registers each with TaskFactory.
/// </summary>
public enum TaskTypes
{
}
