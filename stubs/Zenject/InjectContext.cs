// Stand-in for Zenject (dependency injection): what is being resolved, for whom, and by which container.
using System;

namespace Zenject
{
    /// <summary>
    /// Unlike Zenject's, this context has no identifier, so bindings can't be told apart by id.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType)
        {
            Container = container;
            MemberType = memberType;
        }

        public DiContainer Container { get; }
        public Type MemberType { get; }
        public Type ObjectType { get; internal set; }
        public object ObjectInstance { get; internal set; }
        public string MemberName { get; internal set; }
        public bool Optional { get; internal set; }

        internal string Where => ObjectType == null ? "" : $" while injecting '{MemberName}' into '{ObjectType}'";

        internal InjectContext WithContainer(DiContainer container) =>
            container == Container ? this : new InjectContext(container, MemberType)
            {
                ObjectType = ObjectType, ObjectInstance = ObjectInstance, MemberName = MemberName, Optional = Optional
            };
    }
}
