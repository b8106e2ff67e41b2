/*
 * Wraps a list as one serializable object. Constructing it immediately saves its JSON through
 * StorageManager under the given key, encoded or plain.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableListClass<T>
{
    public List<T> SerializableList = new List<T>();

    public SerializableListClass(string key, List<T> list, bool encode = false)
    {
        // Replaces the initializer's empty list with the caller's list before saving.
        SerializableList = list;
        Save(key, encode);
    }

    private void Save(string key, bool encode)
    {
        if(!encode)
        {
            StorageManager.Save(key, StorageManager.ToJson(this));
        }
        else
        {
            StorageManager.Encode(key, StorageManager.ToJson(this));
        }
    }
}
