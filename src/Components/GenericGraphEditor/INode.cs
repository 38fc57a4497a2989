/*
 * Identifies a graph node by a unique string ID.
 */
namespace NORLAFEN.Components.GenericGraphEditor
{
    public interface INode
    {
        string UniqueID { get; }
    }
}
