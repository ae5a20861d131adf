using com.calnero.managers;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Service of the quest task types; it has nothing to load and is ready at once.
    /// </summary>
    public class TaskTypeService : BaseManager<TaskTypeService>
    {
        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }
    }
}
