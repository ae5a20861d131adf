// Stand-in for Zenject 5 signals: a declared signal object that listeners subscribe to and anyone can fire.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class Signal<TDerived> where TDerived : Signal<TDerived>
    {
        readonly List<Action> _listeners = new List<Action>();

        public void Listen(Action listener)
        {
            if (_listeners.Contains(listener)) throw new ZenjectException($"'{listener.Method.Name}' already listens to {GetType().Name}");
            _listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            if (!_listeners.Remove(listener)) throw new ZenjectException($"'{listener.Method.Name}' was not listening to {GetType().Name}");
        }

        public void Fire()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TDerived, TParam1> where TDerived : Signal<TDerived, TParam1>
    {
        readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            if (_listeners.Contains(listener)) throw new ZenjectException($"'{listener.Method.Name}' already listens to {GetType().Name}");
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            if (!_listeners.Remove(listener)) throw new ZenjectException($"'{listener.Method.Name}' was not listening to {GetType().Name}");
        }

        public void Fire(TParam1 p1)
        {
            foreach (var listener in _listeners.ToArray()) listener(p1);
        }

        public static TDerived operator +(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TDerived, TParam1, TParam2> where TDerived : Signal<TDerived, TParam1, TParam2>
    {
        readonly List<Action<TParam1, TParam2>> _listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener)
        {
            if (_listeners.Contains(listener)) throw new ZenjectException($"'{listener.Method.Name}' already listens to {GetType().Name}");
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            if (!_listeners.Remove(listener)) throw new ZenjectException($"'{listener.Method.Name}' was not listening to {GetType().Name}");
        }

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in _listeners.ToArray()) listener(p1, p2);
        }
    }
}
