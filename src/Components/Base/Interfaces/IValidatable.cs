/*
 * Lets an object report through IsValid whether it is valid.
 */
namespace NORLAFEN.Components.Base.Interfaces
{
    public interface IValidatable
    {
        bool IsValid();
    }
}
