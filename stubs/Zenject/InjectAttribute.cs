// Stand-in for Zenject (dependency injection): [Inject] marks fields, properties, methods and constructors to fill.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
    }
}
