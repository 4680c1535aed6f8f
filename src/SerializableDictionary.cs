/*
 * Wraps a Dictionary so Unity can serialize it. Before serialization the entries are copied into
 * parallel key and value arrays; after deserialization those arrays are loaded back into the
 * dictionary and released. The inner dictionary is created lazily, so each member handles a null
 * _dict. Writes, Keys, Values and the public enumerator create it, while reads and removals answer
 * as if it were empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// The live store; it is not serialized itself and is rebuilt from _keys and _values.
    /// </summary>
    [System.NonSerialized]
    Dictionary<TKey, TValue> _dict;
    /// <summary>
    /// Parallel arrays that hold the entries only around serialization and are null otherwise.
    /// </summary>
    [SerializeField]
    TKey[] _keys;
    [SerializeField]
    TValue[] _values;

    #region IDictionary
    public int Count
    {
        get { return _dict != null ? _dict.Count : 0; }
    }

    public void Add(TKey key, TValue value)
    {
        if (_dict == null)
        {
            _dict = new Dictionary<TKey, TValue>();
        }
        // Dictionary.Add throws on a duplicate key, unlike the indexer setter.
        _dict.Add(key, value);
    }

    public bool ContainsKey(TKey key)
    {
        if (_dict == null)
        {
            return false;
        }
        return _dict.ContainsKey(key);
    }

    public ICollection<TKey> Keys
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            return _dict.Keys;
        }
    }

    public bool Remove(TKey key)
    {
        if (_dict == null)
        {
            return false;
        }
        return _dict.Remove(key);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        if (_dict == null)
        {
            value = default(TValue);
            return false;
        }
        return _dict.TryGetValue(key, out value);
    }

    public ICollection<TValue> Values
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            return _dict.Values;
        }
    }

    public TValue this[TKey key]
    {
        get
        {
            if (_dict == null)
            {
                // With nothing stored yet, a lookup throws the same exception the inner dictionary
                // throws for a missing key.
                throw new KeyNotFoundException();
            }
            return _dict[key];
        }
        set
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>();
            }
            _dict[key] = value;
        }
    }

    public void Clear()
    {
        if (_dict != null)
        {
            _dict.Clear();
        }
    }
    #endregion

    #region ICollection
    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            _dict = new Dictionary<TKey, TValue>();
        }
        ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Add(item);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            return false;
        }
        return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Contains(item);
    }

    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        if (_dict == null)
        {
            return;
        }
        ((ICollection<KeyValuePair<TKey, TValue>>)_dict).CopyTo(array, arrayIndex);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
    {
        if (_dict == null)
        {
            return false;
        }
        return ((ICollection<KeyValuePair<TKey, TValue>>)_dict).Remove(item);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
    {
        get { return false; }
    }
    #endregion

    #region IEnumerable
    /// <summary>
    /// Returns the struct enumerator so that foreach over this type avoids boxing; creating an
    /// empty dictionary gives it a valid enumerator to return.
    /// </summary>
    public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
    {
        if (_dict == null)
        {
            _dict = new Dictionary<TKey, TValue>();
        }
        return _dict.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        if (_dict == null)
        {
            // The interface enumerators return an empty sequence instead, without creating _dict.
            return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
        }
        return _dict.GetEnumerator();
    }

    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
    {
        if (_dict == null)
        {
            return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
        }
        return _dict.GetEnumerator();
    }
    #endregion

    #region ISerializationCallbackReceiver
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        // If either array is missing, the dictionary is left as is and both arrays are still
        // cleared.
        if (_keys != null && _values != null)
        {
            if (_dict == null)
            {
                _dict = new Dictionary<TKey, TValue>(_keys.Length);
            }
            else
            {
                _dict.Clear();
            }

            for (int i = 0; i < _keys.Length; ++i)
            {
                // A key without a matching value gets the default, and the indexer lets a repeated
                // key keep its last value instead of throwing. Keys [a, b, a] with values [1, 2]
                // yield a→default and b→2.
                TValue value = i < _values.Length ? _values[i] : default(TValue);
                _dict[_keys[i]] = value;
            }
        }

        // Dropping the arrays leaves _dict as the only copy between serializations.
        _keys = null;
        _values = null;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
        // An empty or absent dictionary serializes as null arrays, which OnAfterDeserialize then
        // skips.
        if (_dict == null || _dict.Count == 0)
        {
            _keys = null;
            _values = null;
            return;
        }

        int count = _dict.Count;
        _keys = new TKey[count];
        _values = new TValue[count];
        int index = 0;
        // Keys and values are written in the same enumeration pass, so their indices stay paired.
        foreach (KeyValuePair<TKey, TValue> pair in _dict)
        {
            _keys[index] = pair.Key;
            _values[index] = pair.Value;
            ++index;
        }
    }
    #endregion
}
