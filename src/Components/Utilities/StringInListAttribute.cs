using System;
using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
    /// <summary>
    /// Offers a string field's values in the inspector as a list: the strings a static method of a helper type
    /// returns.
    /// </summary>
    public class StringInListAttribute : PropertyAttribute
    {
        private readonly Type _helperType;
        private readonly string _methodName;

        public StringInListAttribute(Type helperType, string methodName)
        {
            _helperType = helperType;
            _methodName = methodName;
        }

        public string[] List => (string[])_helperType.GetMethod(_methodName).Invoke(null, null);
    }
}
