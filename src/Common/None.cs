namespace NORLAFEN.Common
{
    /// <summary>The type of a promise that carries no value or no error.</summary>
    public sealed class None
    {
        private None()
        {
        }
    }
}
