using System;
using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// The task classes registered by their type names.
    /// </summary>
    public static class TaskFactory
    {
        private static readonly Dictionary<string, Type> TaskTypes = new Dictionary<string, Type>();

        public static void RegisterTaskType(string typeName, Type type)
        {
            TaskTypes[typeName] = type;
        }
    }
}
