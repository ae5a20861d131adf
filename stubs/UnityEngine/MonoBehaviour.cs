// Stand-in for Unity's engine (UnityEngine): script components with coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string method, float time) => Engine.Invoke(this, method, time);

        public void CancelInvoke() => Engine.CancelInvoke(this);

        public static void print(object message) => Debug.Log(message);
    }
}
