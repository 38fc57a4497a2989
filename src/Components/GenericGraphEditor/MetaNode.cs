using NORLAFEN.Components.Json;

namespace NORLAFEN.Components.GenericGraphEditor
{
    /// <summary>What the graph editor writes beside a node: its ID and the name of its type. Readers of the graph ignore it.</summary>
    public class MetaNode
    {
        public string id;
        public string type;

        public class MetaNodeSerializer : JsonCustomSerializer
        {
            public override JsonDict Serialize(object obj, JsonContext context)
            {
                MetaNode meta = new MetaNode();
                meta.id = ((INode)obj).UniqueID;
                meta.type = obj.GetType().Name;

                JsonDict json = JsonApi.ReflectionSerializeFields(obj, context);
                json.Add("MetaNode", JsonApi.ReflectionSerializeDom(meta, context));
                return json;
            }
        }
    }
}
