// Replacement for the MsgPack-CLI serializer API (the library is not served here): hands on to the MessagePack package's reader.
using System;
using System.IO;

namespace MsgPack.Serialization
{
    /// <summary>
    /// Entry point GameData uses to get a serializer for a record type.
    /// </summary>
    public static class MessagePackSerializer
    {
        // The Prepare* calls only warm up the original library's code generation. Reading here is
        // done by reflection on first use, so there is nothing to prepare.
        public static void PrepareType<T>()
        {
        }

        public static void PrepareCollectionType<T>()
        {
        }

        public static void PrepareDictionaryType<TKey, TValue>()
        {
        }

        public static MessagePackSerializer<T> Get<T>()
        {
            return Get<T>(new SerializationContext());
        }

        public static MessagePackSerializer<T> Get<T>(SerializationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            return new MessagePackSerializer<T>();
        }
    }

    /// <summary>
    /// Reads records of type T one at a time from a stream.
    /// </summary>
    public sealed class MessagePackSerializer<T>
    {
        internal MessagePackSerializer()
        {
        }

        /// <summary>
        /// Reads one record from the stream's current position and leaves the stream just after
        /// it. A record cut short, or one that does not fit T, throws
        /// <see cref="InvalidMessagePackStreamException"/> and leaves the position where it was.
        /// </summary>
        public T Unpack(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (!stream.CanSeek)
            {
                throw new NotSupportedException("Unpack needs a stream that can seek, to stop right after the record it read.");
            }

            long start = stream.Position;
            global::MessagePack.MessagePackReader reader = new global::MessagePack.MessagePackReader(RemainingBytes(stream, start));
            T record;
            try
            {
                record = (T)RecordReader.Read(ref reader, typeof(T));
            }
            catch (EndOfStreamException e)
            {
                throw new InvalidMessagePackStreamException(string.Format("The {0} record at byte {1} is cut short.", typeof(T).Name, start), e);
            }
            catch (global::MessagePack.MessagePackSerializationException e)
            {
                throw new InvalidMessagePackStreamException(string.Format("The {0} record at byte {1} is not valid MessagePack: {2}", typeof(T).Name, start, e.Message), e);
            }
            stream.Position = start + reader.Consumed;
            return record;
        }

        // The bytes from start to the end of the stream. A MemoryStream lends its buffer; any other
        // stream is copied and put back where it was.
        private static ReadOnlyMemory<byte> RemainingBytes(Stream stream, long start)
        {
            long count = Math.Max(0, stream.Length - start);
            MemoryStream memory = stream as MemoryStream;
            ArraySegment<byte> buffer;
            if (memory != null && memory.TryGetBuffer(out buffer))
            {
                return new ReadOnlyMemory<byte>(buffer.Array, buffer.Offset + (int)Math.Min(start, buffer.Count), (int)count);
            }

            byte[] bytes = new byte[count];
            int read = 0;
            while (read < bytes.Length)
            {
                int n = stream.Read(bytes, read, bytes.Length - read);
                if (n == 0)
                {
                    break;
                }
                read += n;
            }
            stream.Position = start;
            return new ReadOnlyMemory<byte>(bytes, 0, read);
        }
    }
}
