using System;

namespace NORLAFEN.Components.Utilities
{
    public static class ReflectionWrapper
    {
        public static bool IsDerivedOrEqual(Type type, Type baseType)
        {
            return type == baseType || type.IsSubclassOf(baseType);
        }
    }
}
