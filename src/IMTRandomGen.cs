/// <summary>
/// Adds a read-only seed and seed increment to IRandomGen.
/// </summary>
public interface IMTRandomGen: IRandomGen
{
    uint Seed { get; }
    int SeedIncrement { get; }
}
