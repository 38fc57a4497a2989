using UnityEngine;

/// <summary>Random numbers from Unity's global generator, for what need not be replayed from a seed.</summary>
public class UnityRandomGen : IRandomGen
{
    public static readonly NorlafenRandom DefaultRandom = new NorlafenRandom(new UnityRandomGen());

    public uint NextUint()
    {
        return ((uint)Random.Range(0, 1 << 16) << 16) | (uint)Random.Range(0, 1 << 16);
    }
}
