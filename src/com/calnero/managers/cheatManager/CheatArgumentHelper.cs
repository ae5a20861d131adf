/*
 * Lets a cheat's Prepare and ApplyCheat work with its Arguments list by key and kind. Each setter
 * goes through Argument, which finds or adds the entry. Each getter goes through Find, which never
 * adds, so reading an argument never changes what the popup shows.
 */
using System;
using System.Linq;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// Reads and writes a cheat's arguments by key; a value set under a key the cheat lacks adds the
    /// argument, and one read under a missing key is none.
    /// </summary>
    public static class CheatArgumentHelper
    {
        /// <summary>
        /// Matches on kind as well as key, so setting a string under a key that only an int
        /// argument has adds a second entry; with duplicates the first match is used.
        /// </summary>
        private static T Argument<T>(BaseCheat cheat, string key) where T : CheatArgumentBase, new()
        {
            var argument = cheat.Arguments.OfType<T>().FirstOrDefault(a => a.Key == key);
            if (argument == null)
            {
                argument = new T { Key = key };
                // Appended at the end, so the popup lays arguments out in the order they were
                // first set.
                cheat.Arguments.Add(argument);
            }

            return argument;
        }

        private static T Find<T>(BaseCheat cheat, string key) where T : CheatArgumentBase
        {
            return cheat.Arguments.OfType<T>().FirstOrDefault(a => a.Key == key);
        }

        public static void SetIntArgument(BaseCheat cheat, string key, int value)
        {
            Argument<CheatArgumentInt>(cheat, key).Value = value;
        }

        /// <summary>
        /// Null when no int argument has the key or its value is empty.
        /// </summary>
        public static int? GetIntArgument(BaseCheat cheat, string key)
        {
            return Find<CheatArgumentInt>(cheat, key)?.Value;
        }

        public static void SetStringArgument(BaseCheat cheat, string key, string value)
        {
            Argument<CheatArgumentString>(cheat, key).Value = value;
        }

        public static string GetStringArgument(BaseCheat cheat, string key)
        {
            return Find<CheatArgumentString>(cheat, key)?.Value;
        }

        public static void SetBoolArgument(BaseCheat cheat, string key, bool value)
        {
            Argument<CheatArgumentBool>(cheat, key).Value = value;
        }

        public static bool? GetBoolArgument(BaseCheat cheat, string key)
        {
            return Find<CheatArgumentBool>(cheat, key)?.Value;
        }

        public static void SetButtonArgument(BaseCheat cheat, string key, Action callback)
        {
            Argument<CheatArgumentButton>(cheat, key).Callback = callback;
        }
    }
}
