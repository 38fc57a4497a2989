/*
 * Identifies a directed edge by a unique ID and its From and To nodes.
 */
namespace NORLAFEN.Components.GenericGraphEditor
{
    public interface IEdge
    {
        string UniqueID { get; }
        INode From { get; }
        INode To { get; }
    }
}
