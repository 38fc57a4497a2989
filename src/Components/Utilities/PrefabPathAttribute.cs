using System;

namespace NORLAFEN.Components.Utilities
{
    /// <summary>The Resources path of the prefab (or asset) a singleton is created from.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrefabPathAttribute : Attribute
    {
        public PrefabPathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
