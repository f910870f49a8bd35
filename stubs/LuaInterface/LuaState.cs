// Replacement for the LuaInterface Lua state (the library is not served here): hands on to the NLua package's Lua.
using System;

namespace LuaInterface
{
    /// <summary>
    /// One Lua interpreter. Numbers come back as double, tables as <see cref="LuaTable"/>.
    /// </summary>
    public class LuaState
    {
        private readonly NLua.Lua _lua;

        public LuaState()
        {
            _lua = new NLua.Lua();
        }

        // Runs a chunk of Lua and returns what it returns. A syntax or run-time error throws
        // NLua's LuaException.
        public object[] DoString(string chunk)
        {
            object[] results = _lua.DoString(chunk);
            if (results == null)
            {
                return new object[0];
            }
            object[] values = new object[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                values[i] = LuaTable.FromLua(results[i]);
            }
            return values;
        }

        // Closes the interpreter.
        public void Dispose()
        {
            _lua.Dispose();
        }

        // The global of that name, or a dotted path such as "a.b"; null when it is not set.
        public object this[string fullPath]
        {
            get
            {
                return LuaTable.FromLua(_lua[fullPath]);
            }
        }
    }
}
