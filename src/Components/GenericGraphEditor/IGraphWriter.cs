/*
 * Creates and deletes nodes and edges; each delete reports success as a bool.
 */
namespace NORLAFEN.Components.GenericGraphEditor
{
    public interface IGraphWriter
    {
        INode CreateNode();
        bool DeleteNode(INode n);
        IEdge CreateEdge(INode from, INode to);
        bool DeleteEdge(IEdge e);
    }
}
