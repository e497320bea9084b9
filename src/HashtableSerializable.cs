/*
 * A Hashtable that Unity can serialize: before saving, every entry is copied into two parallel
 * string lists, and after loading, the table is rebuilt from them pair by pair.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

[System.Serializable]
public class HashtableSerializable : Hashtable, ISerializationCallbackReceiver
{
    [SerializeField]
    List<string> keys = new List<string>();

    [SerializeField]
    List<string> value = new List<string>();

    public HashtableSerializable()
    {

    }

    public HashtableSerializable(Hashtable hashtable)
    {
        foreach (DictionaryEntry pair in hashtable)
        {
            Add(pair.Key, pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();
        for (int i = 0; i < keys.Count; i++)
        {
            // Pairs are matched by index, so the value list must be at least as long as the key
            // list; Hashtable.Add throws on a repeated key.
            Add(keys[i], value[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        keys.Clear();
        value.Clear();

        foreach (DictionaryEntry pair in this)
        {
            // Keys and values are stored as strings, so after a round trip every entry comes back
            // as a string whatever its type was.
            keys.Add(System.Convert.ToString(pair.Key));
            value.Add(System.Convert.ToString(pair.Value));
        }
    }
}
