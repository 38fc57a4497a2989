/*
 * Adds to IGraphWriter a check for each create or delete that says whether it is allowed.
 */
namespace NORLAFEN.Components.GenericGraphEditor
{
    public interface IRestrictedGraphWriter : IGraphWriter
    {
        bool CanCreateNode();
        bool CanCreateEdge(INode from, INode to);
        bool CanDeleteNode(INode node);
        bool CanDeleteEdge(IEdge edge);
    }
}
