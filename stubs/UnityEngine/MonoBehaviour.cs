// Stand-in for Unity's engine (UnityEngine): script components with coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string method) =>
            StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), method)?.Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine, null);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, null, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string method, float time) => Engine.Invoke(this, method, time, -1);

        public void InvokeRepeating(string method, float time, float repeatRate) => Engine.Invoke(this, method, time, repeatRate);

        public void CancelInvoke() => Engine.CancelInvoke(this, null);

        public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);

        public bool IsInvoking(string method) => Engine.IsInvoking(this, method);

        public static void print(object message) => Debug.Log(message);
    }
}
