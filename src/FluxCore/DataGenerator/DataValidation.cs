namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Player data validation service; bound for the project, nothing asks it yet.
    /// </summary>
    public class DataValidation
    {
    }
}
