// Stand-in for the Unity engine: finds and calls the lifecycle and SendMessage methods of behaviours by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out MethodInfo[] methods))
            {
                var found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && method.GetParameters().Length <= 1 && !found.Exists(m => m.GetBaseDefinition() == method.GetBaseDefinition()))
                        {
                            found.Add(method);
                        }
                    }
                }
                methods = found.ToArray();
                cache[(type, name)] = methods;
            }
            return methods;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        // Calls a parameterless message; an IEnumerator result (Start as a coroutine) is started.
        internal static void Call(Behaviour target, string name)
        {
            foreach (MethodInfo method in Find(target.GetType(), name))
            {
                if (method.GetParameters().Length == 0)
                {
                    object result = Run(target, method, null);
                    if (result is IEnumerator routine && target is MonoBehaviour mono)
                    {
                        mono.StartCoroutine(routine);
                    }
                    return;
                }
            }
        }

        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            foreach (MethodInfo method in Find(target.GetType(), name))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    Run(target, method, null);
                    return true;
                }
                if (value == null || parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    Run(target, method, new[] { value });
                    return true;
                }
            }
            return false;
        }

        internal static object Invoke(MonoBehaviour target, string name, object value)
        {
            foreach (MethodInfo method in Find(target.GetType(), name))
            {
                return Run(target, method, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
            return null;
        }

        static object Run(Object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    // Copies the serialized state of one component onto its clone, pointing references inside the copied hierarchy at the copies.
    static class FieldCopier
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Copy(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sourceBehaviour)
            {
                ((Behaviour)target).enabledValue = sourceBehaviour.enabledValue;
            }
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Flags))
                {
                    // Unity copies only serialized fields (public or marked SerializeField); here
                    // every instance field that is not readonly or const is copied, private ones
                    // included, so a clone keeps values Unity would reset.
                    if (field.IsInitOnly || field.IsLiteral)
                    {
                        continue;
                    }
                    field.SetValue(target, Remap(field.GetValue(source), map, 0));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map, depth));
                }
                return copy;
            }
            // A null field stays null here, while Unity's serializer, which does not keep null for
            // plain serializable classes, gives the clone a new instance.
            Type type = value == null ? null : value.GetType();
            if (type != null && depth < 10 && type.IsClass && type.IsSerializable && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                // Like Unity's serializer (ten levels deep), a plain serializable object is copied, with the references inside it remapped.
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Flags))
                    {
                        field.SetValue(copy, Remap(field.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
