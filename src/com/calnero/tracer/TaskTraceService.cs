using com.calnero.managers;

namespace com.calnero.tracer
{
    /// <summary>
    /// Service tracing quest task progress; it has nothing to load and is ready at once.
    /// </summary>
    public class TaskTraceService : BaseManager<TaskTraceService>
    {
        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }
    }
}
