using System.Linq;
using NORLAFEN.Components.Json;

namespace NORLAFEN.Components.GenericGraphEditor
{
    /// <summary>What the graph editor writes beside a graph: the IDs of its nodes and edges. Readers of the graph ignore it.</summary>
    public class MetaGraph
    {
        public string[] nodes;
        public string[] edges;

        public class MetaGraphSerializer<T> : JsonCustomSerializer where T : IGraphReader
        {
            public override JsonDict Serialize(object obj, JsonContext context)
            {
                T graph = (T)obj;
                MetaGraph meta = new MetaGraph();
                meta.nodes = graph.GetNodes().Select(n => n.UniqueID).ToArray();
                meta.edges = graph.GetEdges().Select(e => e.UniqueID).ToArray();

                JsonDict json = JsonApi.ReflectionSerializeFields(graph, context);
                json.Add("MetaGraph", JsonApi.ReflectionSerializeDom(meta, context));
                return json;
            }
        }
    }
}
