// Replaces NGUI (the Unity UI plug-in): EventDelegate, the callback lists behind onClick, onChange, onSubmit and onFinished.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    MonoBehaviour mTarget;
    string mMethodName;
    bool mRawDelegate;
    Callback mCachedCallback;

    public bool oneShot = false;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            mCachedCallback = null;
            mRawDelegate = false;
        }
    }

    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            mCachedCallback = null;
            mRawDelegate = false;
        }
    }

    public bool isValid
    {
        get { return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public void Set(Callback call)
    {
        Clear();
        if (call == null)
        {
            return;
        }
        mCachedCallback = call;
        mTarget = call.Target as MonoBehaviour;
        if (mTarget == null)
        {
            mRawDelegate = true;
            mMethodName = null;
        }
        else
        {
            mMethodName = call.Method.Name;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mRawDelegate = false;
        mCachedCallback = null;
    }

    // Runs the callback, or the named method of the target; false when there is nothing to run.
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return false;
        }
        for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(Flags | BindingFlags.DeclaredOnly))
            {
                if (method.Name != mMethodName)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                var arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    // This stub has no parameter list: each argument gets the parameter's declared
                    // default, or else zero for value types and null otherwise, where NGUI's
                    // EventDelegate passes the values of its own parameters.
                    arguments[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue
                        : parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
                }
                try
                {
                    method.Invoke(mTarget, arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
                return true;
            }
        }
        Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return !isValid;
        }
        if (obj is Callback callback)
        {
            if (callback.Equals(mCachedCallback))
            {
                return true;
            }
            var mb = callback.Target as MonoBehaviour;
            return mb != null && mTarget == mb && string.Equals(mMethodName, callback.Method.Name);
        }
        if (obj is EventDelegate other)
        {
            if (mRawDelegate || other.mRawDelegate)
            {
                return mCachedCallback != null && mCachedCallback.Equals(other.mCachedCallback);
            }
            return mTarget == other.mTarget && string.Equals(mMethodName, other.mMethodName);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // This stub hashes the method name, so two delegates with different names hash
        // differently, where NGUI's EventDelegate returns one constant hash for every instance.
        return mMethodName == null ? 0 : mMethodName.GetHashCode();
    }

    // Runs every delegate of the list; a one-shot delegate is removed after it ran.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null)
        {
            foreach (EventDelegate del in list)
            {
                if (del != null && del.isValid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list != null)
        {
            list.Clear();
            list.Add(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return null;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(callback))
            {
                return existing;
            }
        }
        var del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        Add(list, ev, ev.oneShot);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (ev.mRawDelegate || ev.mCachedCallback != null)
        {
            Add(list, ev.mCachedCallback, oneShot);
            return;
        }
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(ev))
            {
                return;
            }
        }
        var copy = new EventDelegate(ev.target, ev.methodName);
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].Equals(callback))
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].Equals(ev))
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }
}
