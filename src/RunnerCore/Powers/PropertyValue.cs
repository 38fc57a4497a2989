/*
 * Defines property kinds as assets, plus a serializable pair that gives one kind a float amount.
 * PropertyValues identifies each kind by its asset's instance id.
 */
using System;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Powers
{
    [CreateAssetMenu(menuName = "Venus/PropertyType")]
    public class PropertyType : ScriptableObject
    {
        public enum ValueType
        {
            Float
        }

        public ValueType Type;
    }

    [Serializable]
    public class PropertyValue
    {
        public PropertyType Name;
        public float Value;
    }

}
