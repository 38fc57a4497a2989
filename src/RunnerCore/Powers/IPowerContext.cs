namespace NORLAFEN.RunnerCore.Powers
{
    /// <summary>Marks the data a power's effects share through <see cref="Power.Context"/>.</summary>
    public interface IPowerContext
    {
    }
}
