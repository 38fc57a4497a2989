/*
 * Attribute data for an inspector help box: the message text, plus a severity that defaults to
 * None.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
    public class InspectorHelpBoxAttribute : PropertyAttribute
    {
        public string Text;
        public MessageTypes MessageType;

        public enum MessageTypes
        {
            None,
            Info,
            Warning,
            Error
        }

        public InspectorHelpBoxAttribute(string text, MessageTypes messageType = MessageTypes.None)
        {
            Text = text;
            MessageType = messageType;
        }
    }
}
