using System;
using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Makes tasks by their type name from the classes registered for those names.
    /// </summary>
    public static class TaskFactory
    {
        private static readonly Dictionary<string, Type> TaskTypes = new Dictionary<string, Type>();

        public static void RegisterTaskType(string typeName, Type type)
        {
            TaskTypes[typeName] = type;
        }

        public static object CreateTask(string typeName)
        {
            return Activator.CreateInstance(TaskTypes[typeName]);
        }
    }
}
