// Stand-in for Zenject (dependency injection): the error thrown when a binding can't be resolved or made.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }

        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }
}
