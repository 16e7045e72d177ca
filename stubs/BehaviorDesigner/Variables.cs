// Stand-in for Behavior Designer's shared variables (SharedVariable, SharedVariable<T>, SharedBool, SharedInt,
// GlobalVariables; plug-in not available). The global variables asset is not in the code: a global variable set by
// name that does not exist yet is created with the type of its value.
using System;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        protected T mValue;

        public T Value { get { return mValue; } set { mValue = value; } }

        public override object GetValue() { return mValue; }
        public override void SetValue(object value) { mValue = (T)value; }
        public override string ToString() { return mValue == null ? "(null)" : mValue.ToString(); }
    }

    [Serializable]
    public class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value) { return new SharedBool { mValue = value }; }
    }

    [Serializable]
    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value) { return new SharedInt { mValue = value }; }
    }

    public class GlobalVariables
    {
        static GlobalVariables instance;

        static GlobalVariables()
        {
            UnityEngine.StubEngine.Resetting += () => instance = null;
        }
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        public static GlobalVariables Instance
        {
            get
            {
                if (instance == null) instance = new GlobalVariables();
                return instance;
            }
        }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable v;
            return name != null && variables.TryGetValue(name, out v) ? v : null;
        }

        public void SetVariable(string name, SharedVariable sharedVariable)
        {
            sharedVariable.Name = name;
            variables[name] = sharedVariable;
        }

        public void SetVariableValue(string name, object value)
        {
            SharedVariable v = GetVariable(name);
            if (v == null)
            {
                v = Create(value);
                if (v == null) return;
                SetVariable(name, v);
            }
            v.SetValue(value);
        }

        static SharedVariable Create(object value)
        {
            if (value is bool) return new SharedBool();
            if (value is int) return new SharedInt();
            return null;
        }
    }
}
