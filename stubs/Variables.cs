// Replacement for the shared variable assets (RoboRyanTron.Unite2017.Variables): ScriptableObjects that
// each hold one value that scenes and scripts share.
using UnityEngine;

namespace RoboRyanTron.Unite2017.Variables
{
    public class FloatVariable : ScriptableObject
    {
        public float Value;

        public void SetValue(float value)
        {
            Value = value;
        }

        public void ApplyChange(float amount)
        {
            Value += amount;
        }
    }

    public class IntVariable : ScriptableObject
    {
        public int Value;

        public void SetValue(int value)
        {
            Value = value;
        }

        public void ApplyChange(int amount)
        {
            Value += amount;
        }
    }

    public class BoolVariable : ScriptableObject
    {
        public bool Value;

        public void SetValue(bool value)
        {
            Value = value;
        }
    }

    public class StringVariable : ScriptableObject
    {
        public string Value;

        public void SetValue(string value)
        {
            Value = value;
        }
    }
}
