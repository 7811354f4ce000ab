// Replacement for the shared variable assets (RoboRyanTron.Unite2017.Variables): ScriptableObjects that
// each hold one value that scenes and scripts share.
using UnityEngine;

namespace RoboRyanTron.Unite2017.Variables
{
    public class Variable<T> : ScriptableObject
    {
        public T Value;

        public void SetValue(T value)
        {
            Value = value;
        }
    }

    public class FloatVariable : Variable<float>
    {
        public void ApplyChange(float amount)
        {
            Value += amount;
        }
    }

    public class IntVariable : Variable<int>
    {
        public void ApplyChange(int amount)
        {
            Value += amount;
        }
    }

    public class BoolVariable : Variable<bool> { }

    public class StringVariable : Variable<string> { }
}
