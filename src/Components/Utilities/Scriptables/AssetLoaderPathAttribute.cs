using System;

namespace NORLAFEN.Components.Utilities.Scriptables
{
    /// <summary>Where an asset loader is saved: its folder and its asset's name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AssetLoaderPathAttribute : Attribute
    {
        public readonly string Folder;
        public readonly string Name;

        public AssetLoaderPathAttribute(string folder, string name)
        {
            Folder = folder;
            Name = name;
        }
    }
}
