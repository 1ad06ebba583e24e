/*
 * Wraps a Dictionary that Unity fills from an inspector-serialized list of key/value entries.
 * After deserialization the entries list is copied into dictionary, and the indexer then reads and
 * writes dictionary only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SerializableDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
    [Serializable]
    private class KeyValueEntry
    {
        public TKey key;

        public TValue value;
    }

    [SerializeField]
    private List<KeyValueEntry> entries;

    private List<TKey> keys = new List<TKey>();

    public Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

    public TValue this[TKey key]
    {
        get
        {
            return dictionary[key];
        }
        set
        {
            dictionary[key] = value;
        }
    }

    public void OnAfterDeserialize()
    {
        dictionary.Clear();
        for (int i = 0; i < entries.Count; i++)
        {
            // Add throws on a repeated key, so entries must have unique keys. A null entries list
            // also fails here.
            dictionary.Add(entries[i].key, entries[i].value);
        }
    }

    public void OnBeforeSerialize()
    {
        if (entries == null)
        {
            return;
        }
        // keys is rebuilt from entries, not from dictionary.
        keys.Clear();
        for (int i = 0; i < entries.Count; i++)
        {
            keys.Add(entries[i].key);
        }
        var list = (from g in keys.GroupBy(x => x)
                    where g.Count() > 1
                    select new
                    {
                        Key = g.Key,
                        Count = g.Count()
                    }).ToList();
    }
}
