/*
 * Tracks which animations are running as a set of string keys: callers register a key when an
 * animation starts, unregister it when it ends, and ask IsAnyPlaying whether anything is still
 * animating. Each Awake publishes that component through the static Instance, and maxCount records
 * the most keys ever held at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class AnimationTracker : MonoBehaviour
    {
        public static AnimationTracker Instance;

        public HashSet<string> registeredAnimations = new HashSet<string>();

        /// <summary>
        /// High-water mark of registered keys. Reset clears the set but leaves this value
        /// unchanged.
        /// </summary>
        private int maxCount;
        private static readonly string space = " ";

        void Awake()
        {
            Instance = this;
        }


        public void Reset()
        {
            registeredAnimations.Clear();
        }

        public string RegisterAnimation(string key)
        {
            if (!registeredAnimations.Contains(key))
            {
                registeredAnimations.Add(key);
            }

            if (GetRegisteredAnimaitonCount() > maxCount)
                maxCount = GetRegisteredAnimaitonCount();

            return key;
        }

        public string RegisterAnimation(GameObject animationObj, string label)
        {
            // An instance ID of 12345 and label "fall" give the key "12345 fall", so one object
            // can hold several labelled animations at once.
            string key = (animationObj.GetInstanceID() + space + label);
            return RegisterAnimation(key);
        }

        public void UnregisterAnimation(string key)
        {
            if (registeredAnimations.Contains(key))
            {
                registeredAnimations.Remove(key);
            }
        }

        public bool IsAnyPlaying()
        {
            return registeredAnimations.Count > 0;
        }

        public int GetRegisteredAnimaitonCount()
        {
            return registeredAnimations.Count;
        }

        public int GetMaxCount()
        {
            return maxCount;
        }


        public string PrintAnimations()
        {
            string st = string.Empty;
            foreach (var item in registeredAnimations)
            {
                Debug.Log(item);
                st += item + System.Environment.NewLine;
            }
            return st;
        }
    }
}
