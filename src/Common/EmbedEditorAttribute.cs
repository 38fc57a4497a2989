/*
 * An empty marker PropertyAttribute that carries no data or behavior of its own.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
    public class EmbedEditorAttribute : PropertyAttribute
    {
    }
}
