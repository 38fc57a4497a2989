using System;
using System.Reflection;

namespace NORLAFEN.Components.Utilities
{
    public static class AssemblyHelper
    {
        /// <summary>The loaded type of that full name, from the named assembly if it has it, else from any loaded assembly:
        /// data written by Unity names its assemblies (Assembly-CSharp, ...) otherwise than this build. Null if none has it.</summary>
        public static Type GetTypeOrNull(string fullName, string assemblyName)
        {
            Type found = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName, false);
                if (type != null && (found == null || assembly.GetName().Name == assemblyName))
                {
                    found = type;
                }
            }
            return found;
        }
    }
}
