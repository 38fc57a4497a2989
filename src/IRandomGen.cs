/// <summary>
/// Produces random numbers as one unsigned 32-bit value per call.
/// </summary>
public interface IRandomGen
{
    uint NextUint();
}
