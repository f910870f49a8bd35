// Replacement for the MsgPack-CLI serializer API (the library is not served here): the context GameData sets to map mode.
namespace MsgPack.Serialization
{
    /// <summary>
    /// How a record is laid out: as a map from field name to value, or as an array of the field
    /// values in declaration order.
    /// </summary>
    public enum SerializationMethod
    {
        Array,
        Map
    }

    /// <summary>
    /// Settings handed to <see cref="MessagePackSerializer.Get{T}(SerializationContext)"/>.
    /// </summary>
    public class SerializationContext
    {
        public SerializationContext()
        {
            SerializationMethod = SerializationMethod.Array;
        }

        // The layout records are written in. Reading takes a record in either layout: a map fills
        // the fields by name, an array fills them in declaration order.
        public SerializationMethod SerializationMethod { get; set; }
    }
}
