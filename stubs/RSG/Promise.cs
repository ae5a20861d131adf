// Stand-in for RSG promises (RSG): resolve/reject, Then chaining, Done and Catch, callbacks run synchronously.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Catch(Action<Exception> onRejected);
        void Done();
        void Done(Action onResolved);
        void Done(Action onResolved, Action<Exception> onRejected);
    }

    public class Promise : IPromise
    {
        readonly List<Action> _resolved = new List<Action>();
        readonly List<Action<Exception>> _rejected = new List<Action<Exception>>();
        Exception _error;

        public PromiseState CurState { get; private set; }

        public static IPromise Resolved() { var p = new Promise(); p.Resolve(); return p; }

        public static IPromise Rejected(Exception e) { var p = new Promise(); p.Reject(e); return p; }

        public void Resolve()
        {
            // A second resolve or reject throws InvalidOperationException here, while RSG throws
            // its own PromiseStateException with this message.
            if (CurState != PromiseState.Pending) throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + CurState);
            CurState = PromiseState.Resolved;
            var handlers = _resolved.ToList();
            _resolved.Clear(); _rejected.Clear();
            foreach (var h in handlers) h();
        }

        public void Reject(Exception e)
        {
            if (CurState != PromiseState.Pending) throw new InvalidOperationException("Attempt to reject a promise that is already in state: " + CurState);
            CurState = PromiseState.Rejected;
            _error = e;
            var handlers = _rejected.ToList();
            _resolved.Clear(); _rejected.Clear();
            foreach (var h in handlers) h(e);
        }

        void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved) onResolved();
            else if (CurState == PromiseState.Rejected) onRejected(_error);
            else { _resolved.Add(onResolved); _rejected.Add(onRejected); }
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            Subscribe(() =>
            {
                IPromise inner;
                try { inner = onResolved(); }
                catch (Exception e) { next.Reject(e); return; }
                if (inner == null) next.Resolve();
                else inner.Then(next.Resolve, next.Reject);
            }, next.Reject);
            return next;
        }

        public IPromise Then(Action onResolved) => Then(onResolved, null);

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            Subscribe(() =>
            {
                try { onResolved?.Invoke(); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve();
            }, e =>
            {
                if (onRejected == null) { next.Reject(e); return; }
                try { onRejected(e); next.Resolve(); }
                catch (Exception ex) { next.Reject(ex); }
            });
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected) => Then(null, onRejected);

        public void Done() => Done(null, null);

        public void Done(Action onResolved) => Done(onResolved, null);

        /// <summary>
        /// An exception thrown in onResolved, or a rejection with no onRejected, is logged to the
        /// Unity console here, while RSG hands it to the Promise.UnhandledException event.
        /// </summary>
        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            Subscribe(() =>
            {
                try { onResolved?.Invoke(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }, e =>
            {
                if (onRejected != null) onRejected(e);
                else UnityEngine.Debug.LogException(e);
            });
        }

        public static IPromise All(params IPromise[] promises) => All((IEnumerable<IPromise>)promises);

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            if (list.Count == 0) { result.Resolve(); return result; }
            var left = list.Count;
            foreach (var p in list)
                p.Then(() => { if (--left == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
                    e => { if (result.CurState == PromiseState.Pending) result.Reject(e); });
            return result;
        }
    }
}
