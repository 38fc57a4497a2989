using System;

namespace NORLAFEN.Components.Json
{
    /// <summary>Writes and reads a type, and the types assignable to it, in its own way instead of by reflection.
    /// Registered for an array type, its list methods write and read the whole array.</summary>
    public abstract class JsonCustomSerializer
    {
        public virtual JsonDict Serialize(object obj, JsonContext context)
        {
            throw new NotSupportedException(GetType().Name + " does not write objects.");
        }

        public virtual object Deserialize(JsonDict json, JsonContext context)
        {
            throw new NotSupportedException(GetType().Name + " does not read objects.");
        }

        public virtual JsonList SerializeList(object obj, JsonContext context)
        {
            throw new NotSupportedException(GetType().Name + " does not write lists.");
        }

        public virtual object DeserializeList(JsonList json, JsonContext context)
        {
            throw new NotSupportedException(GetType().Name + " does not read lists.");
        }
    }
}
