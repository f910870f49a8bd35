// Replacement for the MsgPack-CLI serializer API (the library is not served here): turns what the MessagePack package's reader reads into records, lists and dictionaries.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MsgPack.Serialization
{
    /// <summary>
    /// Reads one value of a given type. A record (any other class or struct) is a map from public
    /// field name to value, or an array of the field values in declaration order. Unknown keys are
    /// skipped, missing ones leave the field as constructed, nil gives null or the default.
    /// </summary>
    internal static class RecordReader
    {
        private class RecordShape
        {
            public FieldInfo[] ordered;
            public Dictionary<string, FieldInfo> byName;
        }

        private static readonly ConcurrentDictionary<Type, RecordShape> _shapes = new ConcurrentDictionary<Type, RecordShape>();

        public static object Read(ref global::MessagePack.MessagePackReader reader, Type type)
        {
            if (reader.TryReadNil())
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return Read(ref reader, underlying);
            }
            if (type == typeof(string))
            {
                Expect(ref reader, global::MessagePack.MessagePackType.String, type);
                return reader.ReadString();
            }
            if (type == typeof(bool))
            {
                Expect(ref reader, global::MessagePack.MessagePackType.Boolean, type);
                return reader.ReadBoolean();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, ReadNumber(ref reader, Enum.GetUnderlyingType(type)));
            }
            if (IsNumber(type))
            {
                return ReadNumber(ref reader, type);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return ReadList(ref reader, type);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return ReadDictionary(ref reader, type);
            }
            // Arrays, object and interface types such as IList<T> are refused in this stub, unlike
            // MsgPack-CLI, which reads arrays and fills common collection interfaces with a
            // concrete collection.
            if (type == typeof(object) || type.IsArray || type.IsInterface || type.IsAbstract || type.IsPrimitive)
            {
                throw new NotSupportedException(string.Format("Reading a {0} is not supported.", type));
            }
            return ReadRecord(ref reader, type);
        }

        private static object ReadRecord(ref global::MessagePack.MessagePackReader reader, Type type)
        {
            RecordShape shape = _shapes.GetOrAdd(type, MakeShape);
            object record = Activator.CreateInstance(type, true);
            global::MessagePack.MessagePackType kind = reader.NextMessagePackType;
            if (kind == global::MessagePack.MessagePackType.Map)
            {
                int count = reader.ReadMapHeader();
                for (int i = 0; i < count; i++)
                {
                    FieldInfo field = null;
                    if (reader.NextMessagePackType == global::MessagePack.MessagePackType.String)
                    {
                        shape.byName.TryGetValue(reader.ReadString(), out field);
                    }
                    else
                    {
                        reader.Skip();
                    }
                    if (field == null)
                    {
                        reader.Skip();
                        continue;
                    }
                    field.SetValue(record, ReadField(ref reader, type, field));
                }
            }
            else if (kind == global::MessagePack.MessagePackType.Array)
            {
                int count = reader.ReadArrayHeader();
                for (int i = 0; i < count; i++)
                {
                    if (i >= shape.ordered.Length)
                    {
                        reader.Skip();
                        continue;
                    }
                    FieldInfo field = shape.ordered[i];
                    field.SetValue(record, ReadField(ref reader, type, field));
                }
            }
            else
            {
                throw Mismatch(type, "a map or an array", kind);
            }
            return record;
        }

        private static object ReadField(ref global::MessagePack.MessagePackReader reader, Type recordType, FieldInfo field)
        {
            try
            {
                return Read(ref reader, field.FieldType);
            }
            catch (InvalidMessagePackStreamException e)
            {
                throw new InvalidMessagePackStreamException(string.Format("{0}.{1}: {2}", recordType.Name, field.Name, e.Message), e);
            }
        }

        private static RecordShape MakeShape(Type type)
        {
            // Only public instance fields make up a record in this stub, and properties are left
            // as constructed, unlike MsgPack-CLI, which also fills public settable properties.
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .OrderBy(f => f.MetadataToken)
                .ToArray();
            RecordShape shape = new RecordShape();
            shape.ordered = fields;
            shape.byName = new Dictionary<string, FieldInfo>(StringComparer.Ordinal);
            foreach (FieldInfo field in fields)
            {
                shape.byName[field.Name] = field;
            }
            return shape;
        }

        private static object ReadList(ref global::MessagePack.MessagePackReader reader, Type type)
        {
            Expect(ref reader, global::MessagePack.MessagePackType.Array, type);
            Type elementType = type.GetGenericArguments()[0];
            int count = reader.ReadArrayHeader();
            IList list = (IList)Activator.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                list.Add(Read(ref reader, elementType));
            }
            return list;
        }

        private static object ReadDictionary(ref global::MessagePack.MessagePackReader reader, Type type)
        {
            Expect(ref reader, global::MessagePack.MessagePackType.Map, type);
            Type[] arguments = type.GetGenericArguments();
            int count = reader.ReadMapHeader();
            IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                object key = Read(ref reader, arguments[0]);
                if (key == null)
                {
                    throw new InvalidMessagePackStreamException(string.Format("A key of a {0} is nil.", Describe(type)));
                }
                // A key given twice keeps its last value.
                dictionary[key] = Read(ref reader, arguments[1]);
            }
            return dictionary;
        }

        private static bool IsNumber(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        // Integers and floats both fill any number field: an integer goes into a float as it is, a
        // float goes into an integer only when it has no fraction. Out of range throws.
        private static object ReadNumber(ref global::MessagePack.MessagePackReader reader, Type type)
        {
            global::MessagePack.MessagePackType kind = reader.NextMessagePackType;
            bool floating = type == typeof(float) || type == typeof(double) || type == typeof(decimal);
            object value;
            if (kind == global::MessagePack.MessagePackType.Integer)
            {
                if (reader.NextCode == global::MessagePack.MessagePackCode.UInt64)
                {
                    value = reader.ReadUInt64();
                }
                else
                {
                    value = reader.ReadInt64();
                }
            }
            else if (kind == global::MessagePack.MessagePackType.Float)
            {
                double number = reader.NextCode == global::MessagePack.MessagePackCode.Float32 ? reader.ReadSingle() : reader.ReadDouble();
                if (!floating && (Math.Floor(number) != number || double.IsInfinity(number)))
                {
                    throw new InvalidMessagePackStreamException(string.Format("{0} does not fit a {1}.", number.ToString("R", CultureInfo.InvariantCulture), Describe(type)));
                }
                if (type == typeof(float))
                {
                    return (float)number;
                }
                value = number;
            }
            else
            {
                throw Mismatch(type, "a number", kind);
            }

            try
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (OverflowException e)
            {
                throw new InvalidMessagePackStreamException(string.Format("{0} does not fit a {1}.", Convert.ToString(value, CultureInfo.InvariantCulture), Describe(type)), e);
            }
        }

        private static void Expect(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackType expected, Type type)
        {
            global::MessagePack.MessagePackType kind = reader.NextMessagePackType;
            if (kind != expected)
            {
                throw Mismatch(type, expected.ToString().ToLowerInvariant(), kind);
            }
        }

        private static InvalidMessagePackStreamException Mismatch(Type type, string expected, global::MessagePack.MessagePackType found)
        {
            return new InvalidMessagePackStreamException(string.Format("A {0} is read from {1}, but the data holds {2}.", Describe(type), expected, found));
        }

        private static string Describe(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.Name;
            }
            string name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return name + "<" + string.Join(",", type.GetGenericArguments().Select(Describe)) + ">";
        }
    }
}
