// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker): each variable, found by name, keeps its value.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

        public FsmVariables()
        {
        }

        public FsmVariables(FsmVariables source)
        {
            foreach (KeyValuePair<string, NamedVariable> pair in source.variables)
            {
                variables[pair.Key] = pair.Value.Clone();
            }
        }

        public FsmBool GetFsmBool(string name)
        {
            return Get<FsmBool>(name);
        }

        public FsmFloat GetFsmFloat(string name)
        {
            return Get<FsmFloat>(name);
        }

        public FsmInt GetFsmInt(string name)
        {
            return Get<FsmInt>(name);
        }

        public FsmString GetFsmString(string name)
        {
            return Get<FsmString>(name);
        }

        public FsmVector3 GetFsmVector3(string name)
        {
            return Get<FsmVector3>(name);
        }

        public FsmGameObject GetFsmGameObject(string name)
        {
            return Get<FsmGameObject>(name);
        }

        private T Get<T>(string name) where T : NamedVariable, new()
        {
            NamedVariable variable;
            if (!variables.TryGetValue(name, out variable) || !(variable is T))
            {
                variable = new T { Name = name };
                variables[name] = variable;
            }
            return (T)variable;
        }
    }

    public abstract class NamedVariable
    {
        public string Name { get; set; }

        internal NamedVariable Clone()
        {
            return (NamedVariable)MemberwiseClone();
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }
    }

    public class FsmString : NamedVariable
    {
        public FsmString()
        {
            Value = string.Empty;
        }

        public string Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }
}
