/*
 * Keeps a static pool of callback-and-argument records, one pool per type argument, and hands out
 * integer indices so a callback can be referred to by a plain int. CreateInstance reuses the first
 * inactive slot before appending a new one, GetInstance reads a slot, and DestroyInstance only
 * marks a slot reusable.
 */
using System;
using System.Collections.Generic;

public class Caller<T>
{
    public Action<T> func;
    public T param;
    public Boolean active;

    public Caller(Action<T> callback, T param)
    {
        this.func = callback;
        this.param = param;
        this.active = true;
    }
}

public class CallerFactory<T>
{
    private static List<Caller<T>> _instances = new List<Caller<T>>();

    public static int CreateInstance(Action<T> callback, T param)
    {
        for (int i = 0; i < _instances.Count; i++)
        { 
            if(!_instances[i].active)
            {
                _instances[i].func = callback;
                _instances[i].param = param;
                _instances[i].active = true;
                return i;
            }
        }
        Caller<T> caller = new Caller<T>(callback, param);
        _instances.Add(caller);
        return _instances.Count - 1;
    }

    public static Caller<T> GetInstance(int i)
    {
        return _instances[i];
    }

    public static void DestroyInstance(int i)
    {
        // The record stays in the list, so its index stays valid and a later CreateInstance may
        // hand the same index out again.
        _instances[i].active = false;
    }
}
