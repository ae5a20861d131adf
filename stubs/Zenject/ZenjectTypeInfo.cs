// Stand-in for Zenject (dependency injection): the reflected injection points of a type, as TypeAnalyzer caches them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zenject
{
    public class ZenjectTypeInfo
    {
        public ZenjectTypeInfo(Type type, ConstructorInfo injectConstructor, List<InjectableInfo> constructorInjectables,
            List<InjectableInfo> fieldInjectables, List<InjectableInfo> propertyInjectables, List<PostInjectableInfo> postInjectMethods)
        {
            Type = type;
            InjectConstructor = injectConstructor;
            ConstructorInjectables = constructorInjectables;
            FieldInjectables = fieldInjectables;
            PropertyInjectables = propertyInjectables;
            PostInjectMethods = postInjectMethods;
        }

        public Type Type { get; }
        public ConstructorInfo InjectConstructor { get; }
        public List<InjectableInfo> ConstructorInjectables { get; }
        public List<InjectableInfo> FieldInjectables { get; }
        public List<InjectableInfo> PropertyInjectables { get; }
        public List<PostInjectableInfo> PostInjectMethods { get; }
    }

    public class InjectableInfo
    {
        internal readonly Action<object, object> Setter;

        internal InjectableInfo(Type memberType, string memberName, bool optional, object defaultValue, Action<object, object> setter)
        {
            MemberType = memberType;
            MemberName = memberName;
            Optional = optional;
            DefaultValue = defaultValue;
            Setter = setter;
        }

        public Type MemberType { get; }
        public string MemberName { get; }
        public bool Optional { get; }
        public object DefaultValue { get; }
    }

    public class PostInjectableInfo
    {
        internal PostInjectableInfo(MethodInfo method, List<InjectableInfo> injectables)
        {
            Method = method;
            InjectableInfo = injectables;
        }

        public MethodInfo Method { get; }
        public List<InjectableInfo> InjectableInfo { get; }
    }
}
