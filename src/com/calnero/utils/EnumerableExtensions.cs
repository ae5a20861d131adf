/*
 * Gives every sequence a ForEach that runs the action on each item in turn; an empty sequence
 * never calls it.
 */
using System;
using System.Collections.Generic;

namespace com.calnero.utils
{
    /// <summary>
    /// Helpers on sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
