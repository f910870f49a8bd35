// Replacement for the LuaInterface table (the library is not served here): hands on to the NLua package's LuaTable.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LuaInterface
{
    /// <summary>
    /// A Lua table read through NLua.
    /// </summary>
    public class LuaTable
    {
        private readonly NLua.LuaTable _table;

        internal LuaTable(NLua.LuaTable table)
        {
            _table = table;
        }

        // The values of the table: first the sequence t[1], t[2], ... in order, then the other
        // entries in Lua's own order. Numbers come back as double, inner tables as LuaTable.
        public ICollection Values
        {
            get
            {
                List<KeyValuePair<object, object>> entries = new List<KeyValuePair<object, object>>();
                Dictionary<long, object> sequence = new Dictionary<long, object>();
                foreach (KeyValuePair<object, object> entry in _table)
                {
                    entries.Add(entry);
                    long index;
                    if (TryGetIndex(entry.Key, out index))
                    {
                        sequence[index] = entry.Value;
                    }
                }

                List<object> values = new List<object>(entries.Count);
                long length = 0;
                object value;
                while (sequence.TryGetValue(length + 1, out value))
                {
                    values.Add(FromLua(value));
                    length++;
                }
                foreach (KeyValuePair<object, object> entry in entries)
                {
                    long index;
                    if (TryGetIndex(entry.Key, out index) && index >= 1 && index <= length)
                    {
                        continue;
                    }
                    values.Add(FromLua(entry.Value));
                }
                return values;
            }
        }

        // NLua gives Lua integers as long and floats as double; callers here get every number as a
        // double, and tables wrapped.
        internal static object FromLua(object value)
        {
            if (value is long)
            {
                return (double)(long)value;
            }
            NLua.LuaTable table = value as NLua.LuaTable;
            if (table != null)
            {
                return new LuaTable(table);
            }
            return value;
        }

        private static bool TryGetIndex(object key, out long index)
        {
            if (key is long)
            {
                index = (long)key;
                return true;
            }
            if (key is double)
            {
                double number = (double)key;
                if (Math.Floor(number) == number && Math.Abs(number) < 9007199254740992.0)
                {
                    index = (long)number;
                    return true;
                }
            }
            index = 0;
            return false;
        }
    }
}
