/*
 * Defines named Unity layers as static Layer values. Each one looks up its layer index from its
 * name when needed and also gives a bit mask with only that layer's bit set.
 */
using UnityEngine;

public static class Layers
{
    public static readonly Layer Character = new Layer("Character");

    public static readonly Layer CharacterTrigger = new Layer("CharacterTrigger");

    public static readonly Layer Environment = new Layer("Environment");
    
    public static readonly Layer EnvironmentTrigger = new Layer("EnvironmentTrigger");

    public static readonly Layer Entity = new Layer("Entity");

    public static readonly Layer EntityTrigger = new Layer("EntityTrigger");

    public static readonly Layer LanePushTrigger = new Layer("LanePushTrigger");

    public static readonly Layer Default = new Layer("Default");

    public static readonly Layer UI = new Layer("UI");
    
    public static readonly Layer UI3D = new Layer("UI3D");

    public struct Layer
    {
        /// <summary>
        /// The constructor sets the stored index to -1. A negative stored index triggers a
        /// LayerMask.NameToLayer lookup, and the result is assigned to _layer before it is
        /// returned.
        /// </summary>
        public int Value => _layer < 0 ? (_layer = LayerMask.NameToLayer(_layerName)) : _layer;

        /// <summary>
        /// The mask has a single bit set for use in layer checks. For example, index 8 gives 1
        /// &lt;&lt; 8 = 256.
        /// </summary>
        public int Mask => 1 << Value;

        public Layer(string name)
        {
            _layerName = name;
            _layer = -1;
        }

        private int _layer;
        private readonly string _layerName;
    }
}
