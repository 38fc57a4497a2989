/*
 * Lists a graph's nodes and edges for reading.
 */
using System.Collections.Generic;

namespace NORLAFEN.Components.GenericGraphEditor
{
    public interface IGraphReader
    {
        IEnumerable<INode> GetNodes();
        IEnumerable<IEdge> GetEdges();
    }
}
