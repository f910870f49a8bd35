// Replacement for the MsgPack-CLI serializer API (the library is not served here): the error thrown when the bytes do not hold a whole record of the expected shape.
using System;

namespace MsgPack
{
    /// <summary>
    /// Thrown by <c>MessagePackSerializer&lt;T&gt;.Unpack</c> when a record is cut short, is not
    /// MessagePack, or holds a value that does not fit the field it is read into.
    /// </summary>
    public class InvalidMessagePackStreamException : Exception
    {
        public InvalidMessagePackStreamException(string message)
            : base(message)
        {
        }

        public InvalidMessagePackStreamException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
