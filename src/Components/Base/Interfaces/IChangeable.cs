/*
 * Lets an object be told through OnChanged that it has changed.
 */
namespace NORLAFEN.Components.Base.Interfaces
{
    public interface IChangeable
    {
        void OnChanged();
    }
}
