/// <summary>
/// Serializable key and value pair used to store dictionary entries as a list.
/// </summary>
[System.Serializable]
public class DictListEntry<K, V>
{
    public K key;
    public V value;

    public DictListEntry(K k, V v)
    {
        key = k;
        value = v;
    }
}
